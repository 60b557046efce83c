/*
 * Code-behind for a WPF resource dictionary whose templates display Windows drives, directories,
 * files, applications and remote POSIX entries. Most handlers read the clicked element's
 * DataContext and test it against one model type after another. On the first match they raise a
 * domain event through Domain.Raise, and the handlers of those events do the actual work. Mouse
 * and drop events are instead passed up to the nearest matching ancestor found with
 * Lookup.FindParentOfType. The two remote create commands call the view model's connection
 * directly and then re-enter its working directory.
 */
using DesktopOrganizer2.Controls.Shell;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.DataModels.Registry;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Application;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Events.StartUp;
using DesktopOrganizer2.DDD.Events.Transfer;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Model;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = DesktopOrganizer2.DataModels.Business.Application;

namespace DesktopOrganizer2
{
    public partial class FilesystemStyling : ResourceDictionary
    {
        /// <summary>
        /// Static, so shared by every instance; only the async remote handlers use it, because
        /// their errors cannot reach a caller.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(FilesystemStyling).FullName);

        #region MouseDown

        /// <summary>
        /// Forwards a left click on an item's panel to its owner, checking a POSIX list view, then
        /// a Windows list view, then any ListView, then any ItemsControl. The first match wins and
        /// later types are not checked. The two shell list views get DoLeftMouseDown called
        /// directly, while the generic ones get the same event args raised again on them.
        /// </summary>
        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as DependencyObject;
            var posixListView = Lookup.FindParentOfType<ShellListViewPosixDirectory>(element);
            if (posixListView != null)
            {
                posixListView.DoLeftMouseDown();
                return;
            }
            var windowsListView = Lookup.FindParentOfType<ShellListViewWindowsDirectory>(element);
            if (windowsListView != null)
            {
                windowsListView.DoLeftMouseDown();
                return;
            }
            var listView = Lookup.FindParentOfType<ListView>(element);
            if (listView != null)
            {
                listView.RaiseEvent(e);
                return;
            }
            var itemsControl = Lookup.FindParentOfType<ItemsControl>(element);
            // With no ItemsControl ancestor either, the click is simply dropped.
            itemsControl?.RaiseEvent(e);
        }
        #endregion

        #region Drag And Drop

        /// <summary>
        /// Re-raises a drop on the nearest DockPanel ancestor of the sender, then marks it handled
        /// so the original event is not processed again by later listeners.
        /// </summary>
        private void DockPanel_Drop(object sender, DragEventArgs e)
        {
            // A drop that is already handled is neither forwarded nor touched.
            if (e.Handled) return;
            var panel = Lookup.FindParentOfType<DockPanel>(sender as DependencyObject);
            panel?.RaiseEvent(e);
            e.Handled = true;
        }

        #endregion

        #region contextmenu
        /// <summary>
        /// Opens the properties dialog for the bound model. A directory or file uses its FullPath,
        /// a drive uses its path passed through PathHelper.FixDrivePath, and an application uses
        /// its ExecutionPath. Any other DataContext raises nothing.
        /// </summary>
        private void PropertiesContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            var dir = element.DataContext as WindowsDirectory;
            if (dir != null)
            {
                Domain.Raise(new LaunchWindowsFilesystemObjectPropertiesWindowEvent { FullPath = dir.FullPath });
                return;
            }
            var file = element.DataContext as WindowsFile;
            if (file != null)
            {
                Domain.Raise(new LaunchWindowsFilesystemObjectPropertiesWindowEvent { FullPath = file.FullPath });
                return;
            }
            var drive = element.DataContext as WindowsDrive;
            if (drive != null)
            {

                // Only the drive branch adjusts the path; the others pass theirs unchanged.
                Domain.Raise(new LaunchWindowsFilesystemObjectPropertiesWindowEvent
                {
                    FullPath = PathHelper.FixDrivePath(drive.FullPath)
                });
                return;
            }
            var application = element.DataContext as Application;
            if (application != null)
            {
                Domain.Raise(new LaunchWindowsFilesystemObjectPropertiesWindowEvent
                {
                    FullPath = application.ExecutionPath
                });
                return;
            }
        }
        /// <summary>
        /// Only a WindowsFile gets the Open With dialog; a directory or any other DataContext does
        /// nothing.
        /// </summary>
        private void OpenWithContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var file = (sender as FrameworkElement).DataContext as WindowsFile;
            if (file != null)
            {
                Domain.Raise(new LaunchWindowsFilesystemObjectOpenWithWindowEvent() { FullPath = file.FullPath });
                return;
            }
        }
        /// <summary>
        /// Same pattern as Open With, raising the Run As event for a WindowsFile only.
        /// </summary>
        private void RunAsContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var file = (sender as FrameworkElement).DataContext as WindowsFile;
            if (file != null)
            {
                Domain.Raise(new LaunchWindowsFilesystemObjectRunAsWindowEvent() { FullPath = file.FullPath });
                return;
            }
        }
        /// <summary>
        /// Requests a directory named with the current language's NewDirectory text inside the view
        /// model's CurrentDirectory. For example, C:\Docs and a text of "New folder" give
        /// C:\Docs\New folder.
        /// </summary>
        private void NewDirectoryContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var vm = (sender as FrameworkElement).DataContext as WindowsDirectoryFileViewModel;
            if (vm != null)
            {
                Domain.Raise(new CreateDirectoryEvent() {FullPath = Path.Combine(vm.CurrentDirectory, LanguageProvider.CurrentLanguage.NewDirectory)});
                return;
            }
        }
        /// <summary>
        /// Like the new directory command, but the name is the language's TextFile text with ".txt"
        /// appended. A text of "Notes" in C:\Docs gives C:\Docs\Notes.txt.
        /// </summary>
        private void NewTextFile_Click(object sender, RoutedEventArgs e)
        {
            var vm = (sender as FrameworkElement).DataContext as WindowsDirectoryFileViewModel;
            if (vm != null)
            {
                Domain.Raise(new CreateEmptyFileEvent() { FullPath = Path.Combine(vm.CurrentDirectory, LanguageProvider.CurrentLanguage.TextFile + ".txt") });
                return;
            }
        }

        /// <summary>
        /// Key handler for the inline rename box. Return commits the typed name and Escape abandons
        /// it. Both reset the item's next action to None, mark the key handled and force a
        /// filesystem refresh. Windows items commit through their own CommitChanges, while POSIX
        /// items are renamed by a RenameEvent. Other keys pass through untouched.
        /// </summary>
        private void EditText_KeyDown(object sender, KeyEventArgs e)
        {
            var txtBox = sender as TextBox;
            // With empty text the handler returns before any key is examined, Escape included.
            if (string.IsNullOrEmpty(txtBox.Text))
                return;
            var windows = txtBox.DataContext as IWindowsFileSystemObject;
            if (windows != null)
            {
                if (e.Key == Key.Return)
                {
                    windows.CommitChanges(txtBox.Text);
                    windows.SetNextAction(FileNextAction.None);
                    e.Handled = true;
                    Domain.Raise(new ForceFilesystemRefreshEvent());

                }
                if (e.Key == Key.Escape)
                {
                    windows.SetNextAction(FileNextAction.None);
                    e.Handled = true;
                    Domain.Raise(new ForceFilesystemRefreshEvent());

                }
            }
            // POSIX entries are renamed by an event that carries both the Id and the object
            // itself, rather than by a method on the object.
            var posix = txtBox.DataContext as IPosixSystemObject;
            if (posix != null)
            {
                if (e.Key == Key.Return)
                {
                    Domain.Raise(new RenameEvent() { Id = posix.Id, NewName = txtBox.Text, posixSystemObject = posix });
                    posix.SetNextAction(FileNextAction.None);
                    e.Handled = true;
                    Domain.Raise(new ForceFilesystemRefreshEvent());

                }
                if (e.Key == Key.Escape)
                {
                    posix.SetNextAction(FileNextAction.None);
                    e.Handled = true;
                    Domain.Raise(new ForceFilesystemRefreshEvent());

                }
            }
        }
        /// <summary>
        /// Raises ForceFilesystemRenameEvent with the item's Id; the typed name is handled later in
        /// EditText_KeyDown's branches.
        /// </summary>
        private void FileRenameMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var fse = (sender as FrameworkElement).DataContext as IWindowsFileSystemObject;
            Domain.Raise(new ForceFilesystemRenameEvent() { Id = fse.Id });
        }
        /// <summary>
        /// Requests a startup on the Windows explorer tab, with the item's FullPath as the
        /// argument.
        /// </summary>
        private void OpenInNewWindowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var fse = (sender as FrameworkElement).DataContext as IWindowsFileSystemObject;
            Domain.Raise(new StartupWithArgumentsEvent() { Tab = ApplicationStrings.WindowsExplorerTab, Argument = fse.FullPath });
        }

        /// <summary>
        /// Every filesystem object's path goes through FixDrivePath here, whereas the properties
        /// handler applies it only to drives. Applications use ExecutionPath unchanged.
        /// </summary>
        private void Security_Click(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            var file = element.DataContext as IWindowsFileSystemObject;
            if (file != null)
            {
                Domain.Raise(new LaunchWindowsFilesystemObjectSecurityWindowEvent() { FullPath = PathHelper.FixDrivePath(file.FullPath) });
                return;
            }
            var application = element.DataContext as Application;
            if (application != null)
            {
                Domain.Raise(new LaunchWindowsFilesystemObjectSecurityWindowEvent() { FullPath = application.ExecutionPath });
                return;
            }
        }
        /// <summary>
        /// Deletion is requested by Id, and only for an Application DataContext.
        /// </summary>
        private void DeleteApplication_Click(object sender, RoutedEventArgs e)
        {
            var application = (sender as FrameworkElement).DataContext as Application;
            if (application != null)
            {
                Domain.Raise(new DeleteApplicationEvent() { Id = application.Id });
                return;
            }
        }

        private void RenameApplication_Click(object sender, RoutedEventArgs e)
        {
            var application = (sender as FrameworkElement).DataContext as Application;
            if (application != null)
            {
                // The user types the new name, starting from the current title; a cancelled or
                // empty answer renames nothing.
                var newName = Microsoft.VisualBasic.Interaction.InputBox(LanguageProvider.CurrentLanguage.Rename, LanguageProvider.CurrentLanguage.WindowTitle, application.Title);
                if (string.IsNullOrEmpty(newName))
                {
                    return;
                }
                // Only the Id and new name travel in the event; this handler does not change
                // application.Title itself.
                Domain.Raise(new RenameApplicationEvent() { Id = application.Id, NewName = newName});
                return;
            }
        }

        /// <summary>
        /// Creates "NewDirectory" in the remote working directory, but only when the view model has
        /// a connection that reports itself active. The view model is read from e.OriginalSource
        /// rather than sender. Afterwards the working directory is fetched again and passed to
        /// ChDirAsync, so the view re-enters the directory that now holds the new entry.
        /// </summary>
        private async void RemoteNewDirectoryContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as FrameworkElement;
            var vm = item.DataContext as PosixDirectoryFileViewModel;
            if (vm.Connection != null && vm.Connection.ConnectionIsActive)
            {
                // A failure, such as an existing "NewDirectory" or a dropped connection, is logged,
                // as this handler is async void.
                try
                {
                    // The connection is kept in current so the create call uses the connection the
                    // working directory was read from, even if vm.Connection changes during the
                    // await.
                    var current = vm.Connection;
                    var dir = await vm.Connection.GetWorkingDirectoryAsync();
                    await current.CreateDirectoryAsync(PosixPath.Combine(dir.FullPath, "NewDirectory"));
                    await vm.ChDirAsync(await vm.Connection.GetWorkingDirectoryAsync());
                }
                catch (Exception ex)
                {
                    logger.Error("Creating remote directory: ", ex);
                }
            }
        }
        /// <summary>
        /// Behaves like the remote new-directory command but creates "NewFile.txt"; async void, so
        /// errors are logged here rather than passed to the caller.
        /// </summary>
        private async void RemoteNewTextFile_Click(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as FrameworkElement;
            var vm = item.DataContext as PosixDirectoryFileViewModel;
            if (vm.Connection != null && vm.Connection.ConnectionIsActive)
            {
                try
                {
                    var current = vm.Connection;
                    var dir = await vm.Connection.GetWorkingDirectoryAsync();
                    // Same order as the directory case: read the working directory, create the
                    // file there, then re-enter it.
                    await current.CreateFileAsync(PosixPath.Combine(dir.FullPath, "NewFile.txt"));
                    await vm.ChDirAsync(await vm.Connection.GetWorkingDirectoryAsync());
                }
                catch (Exception ex)
                {
                    logger.Error("Creating remote file: ", ex);
                }
            }

        }
        /// <summary>
        /// POSIX counterpart of FileRenameMenuItem_Click, raising the same rename event with the
        /// entry's Id.
        /// </summary>
        private void PosixRename_Click(object sender, RoutedEventArgs e)
        {
            var fse = (sender as FrameworkElement).DataContext as IPosixSystemObject;
            Domain.Raise(new ForceFilesystemRenameEvent() { Id = fse.Id });
        }
        #endregion
    }
}
