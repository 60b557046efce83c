/*
 * Holds a directory path and turns it into dropdown parts through an IPathTransformer on each read
 * of PathParts. The path starts as the user's Personal folder; ChDir replaces it and Clear empties
 * it, each notifying PathParts so bindings recompute. At design time the transformer is an
 * NSubstitute mock that returns an empty list instead of the IoC-resolved service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;
using NSubstitute;

namespace DesktopOrganizer2.ViewModels.Model
{
    public class WindowsDropdownTextboxViewModel : DesktopOrganizerViewModelBase
    {
        private readonly IPathTransformer _transformPath;
        private string _path = string.Empty;

        public WindowsDropdownTextboxViewModel()
        {
            _path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (! IsInDesignModeStatic)
            {
                _transformPath = Ioc.resolver.GetInstance<IPathTransformer>();
            }
            else
            {
                _transformPath = Substitute.For<IPathTransformer>();
                _transformPath.ConvertDirectoryPathToUIListAsync(Arg.Any<string>()).Returns(new List<IDropdownTextboxPart>());
            }
        }

        /// <summary>
        /// Null or empty input throws ArgumentNullException, so Clear is the only way to empty the
        /// path.
        /// </summary>
        public void ChDir(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            _path = path;
            RaisePropertyChanged("PathParts");
            RaisePropertyChanged("Path"); 
        }

        public string Path
        {
            get { return _path; }
        }

        public ObservableCollection<IDropdownTextboxPart> PathParts
        {
            // Runs the async conversion on the thread pool and blocks on Result, building a new
            // collection on every read.
            get { return Task.Run(
                async () => 
                    new ObservableCollection<IDropdownTextboxPart>(
                        await _transformPath.ConvertDirectoryPathToUIListAsync(_path))).Result;}
        }

        public void Clear()
        {
            _path = string.Empty;
            RaisePropertyChanged("PathParts");
        }
    }
}
