/*
 * Base view model giving each instance a text provider and a fresh Guid Id. Outside the designer
 * it uses the given language, and the parameterless constructor passes
 * LanguageProvider.CurrentLanguage; in design mode it uses Dutch. Dispose runs Dispose(true),
 * which announces Id to Domain once and then sets disposed.
 */
using System;
using System.Windows;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;

namespace DesktopOrganizer2.ViewModels.Base
{
    using Microsoft.VisualBasic;
    using I18N.Languages;
    using I18N.Provider;
    using log4net;

    public class DesktopOrganizerViewModelBase : ViewModelBase, IDisposable
    {
        protected bool disposed { get; set; }
        public readonly ILanguage TextProvider;
        public readonly Guid Id;

        public DesktopOrganizerViewModelBase() : this(LanguageProvider.CurrentLanguage) { }
        public DesktopOrganizerViewModelBase(ILanguage language)
        {
            if (!IsInDesignModeStatic)             
                TextProvider = language;            
                                                                           
            else            
                TextProvider = new Dutch();
            // Id is the key passed to Domain.AnnounceDeath, so it stays fixed for the instance's
            // life.
            Id = Guid.NewGuid();
        }
       

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so Domain.AnnounceDeath never runs on the finalizer thread,
        /// beside the threads that use Domain's handler lists.
        /// </summary>
        ~DesktopOrganizerViewModelBase()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so AnnounceDeath runs at most once per instance.
            if (disposed)
                return;
            
            if (disposing)
                Domain.AnnounceDeath(Id);
          
         
            disposed = true;
        }

        #endregion
    }
}
