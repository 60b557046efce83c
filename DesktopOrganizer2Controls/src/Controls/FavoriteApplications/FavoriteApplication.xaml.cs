/*
 * Handles files dropped onto the favorites list and clicks on its items, with an
 * ApplicationsViewModel expected as the data context. Each dropped path becomes a new Application
 * with a fresh Guid, a name taken from the last path segment and Guid.Empty as its last argument.
 * A .lnk file has its extension cut from the name, and its path is replaced by the shortcut target
 * when the parser returns one that exists. Clicking an item passes that item's ExecutionPath to
 * the process starter resolved from the container.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model.Tabs;

namespace DesktopOrganizer2.Controls.FavoriteApplications
{
    /// <summary>
    /// Interaction logic for FavoriteApplication.xaml
    /// </summary>
    public partial class FavoriteApplication : ControlBase
    {
        public FavoriteApplication()
        {
            this.InitializeComponent();
        }

        private void ListApp_Drop(object sender, DragEventArgs e)
        {
            // Returning early when an inner element has already handled the drop keeps the same
            // files from being added twice.
            if (e.Handled)
            {
                return;
            }
            // If the data context is not an ApplicationsViewModel, vm is null, so no file is added
            // but the drop is still marked handled below.
            ApplicationsViewModel vm = this.DataContext as ApplicationsViewModel;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files != null)
                {
                    foreach (string file in files)
                    {
                        if (vm != null)
                        {
                            string fullFile = file;
                            string pureName = PathHelper.GetDirectoryLastName(file);
                            // The check is case-sensitive. For example, "Notepad.lnk" has 11
                            // characters, so Substring(0, 7) leaves "Notepad".
                            if (pureName.EndsWith(".lnk"))
                            {
                                pureName = pureName.Substring(0, pureName.Length - 4);
                                fullFile = this.UnwrapShortcut(file);
                            }
                            vm.AddToListedApplications(new DataModels.Business.Application(Guid.NewGuid(), pureName, fullFile, Guid.Empty));
                        }
                    }
                }
            }
            // The drop is marked handled even when nothing was added, so outer elements never
            // process it.
            e.Handled = true;
        }

        /// <summary>
        /// Returns the parsed shortcut target only when it is non-empty and names an existing file.
        /// Otherwise it returns the .lnk path unchanged, so the entry still launches through the
        /// shortcut.
        /// </summary>
        private string UnwrapShortcut(string file)
        {
            IShortcutParser shortcutParser = Ioc.resolver.GetInstance<IShortcutParser>();
            string parsedShortcut = shortcutParser.ParseShortcut(file);
            if (!string.IsNullOrEmpty(parsedShortcut) && File.Exists(parsedShortcut))
            {
                return parsedShortcut;
            }
            return file;
        }

        private void ItemsControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the element actually clicked, and its DataContext is the list item
            // it renders. A click on anything without an Application context starts nothing.
            DataModels.Business.Application application = (e.OriginalSource as FrameworkElement).DataContext as DataModels.Business.Application;
            if (application != null)
            {
                IProcessStarter processStarter = Ioc.resolver.GetInstance<IProcessStarter>();
                processStarter.Start(application.ExecutionPath);
            }
        }
    }
}
