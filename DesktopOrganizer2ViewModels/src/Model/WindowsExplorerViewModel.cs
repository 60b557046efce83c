/*
 * Tracks which toolbar actions (sync, move up, cut, copy, paste, delete, home, rename) are enabled
 * for the explorer view. SetButtonState resets all eight flags to false, enables a set chosen by
 * the selection state, then raises a change notification for each flag. It also carries nullable
 * cut and copy queue counts and a focus state that stays Undefined, because its field is readonly
 * and set only at declaration.
 */
using System;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.ViewModels.Base;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using log4net;

namespace DesktopOrganizer2.ViewModels.Model
{
    public  class WindowsExplorerViewModel : DesktopOrganizerViewModelBase
    {
        private static readonly ILog logger = 
            LogManager.GetLogger(typeof (WindowsExplorerViewModel).FullName);

        private readonly FocusState _focusState = FocusState.Undefined;
        

        public WindowsExplorerViewModel()
        {

        }

        /// <summary>
        /// Flags are cleared first, so any state no case matches leaves all disabled; Selected
        /// enables all eight, Unselected only Home, and Section enables Paste, Sync, MoveUp and
        /// Home.
        /// </summary>
        public void SetButtonState(SelectedState state)
        {
            SyncEnabled = false;
            MoveUpEnabled = false;
            CutEnabled = false;
            CopyEnabled = false;
            PasteEnabled = false;
            DeleteEnabled = false;
            HomeEnabled = false;
            RenameEnabled = false;

            switch (state)
            {
                case SelectedState.Selected:
                    SyncEnabled = true;
                    MoveUpEnabled = true;
                    CutEnabled = true;
                    CopyEnabled = true;
                    PasteEnabled = true;
                    DeleteEnabled = true;
                    HomeEnabled = true;
                    RenameEnabled = true;
                    break;
                case SelectedState.Unselected:
                    HomeEnabled = true;
                    break;
                case SelectedState.Section:
                    PasteEnabled = true;
                    SyncEnabled = true;
                    MoveUpEnabled = true;
                    HomeEnabled = true;
                    break;
            }

            // The auto-properties raise nothing on set, so these calls are how bindings learn the
            // new values; setting a flag directly elsewhere will not update the view.
            RaisePropertyChanged("SyncEnabled");
            RaisePropertyChanged("MoveUpEnabled");
            RaisePropertyChanged("CutEnabled");
            RaisePropertyChanged("CopyEnabled");
            RaisePropertyChanged("PasteEnabled");
            RaisePropertyChanged("DeleteEnabled");
            RaisePropertyChanged("HomeEnabled");
            RaisePropertyChanged("RenameEnabled");
        }

        public Boolean SyncEnabled { get; set; }
        public Boolean MoveUpEnabled { get; set; }
        public Boolean CutEnabled { get; set; }
        public Boolean CopyEnabled { get; set; }
        public Boolean PasteEnabled { get; set; }
        public Boolean DeleteEnabled { get; set; }
        public Boolean HomeEnabled { get; set; }
        public Boolean RenameEnabled { get; set; }

        public int? NumberCutQueued { get; set; }
        public int? NumberCopyQueued { get; set; }

        public FocusState CurrentFocusState
        {
            get { return _focusState; }
        }
    }
}
