/*
 * File list for a remote POSIX directory. It creates POSIX row containers, and when a row's hold
 * timer starts a drag it first awaits the drag handlers with the selected paths. It then raises
 * StartTransferEvent if a directory lies under the cursor and DataContext supplies a connection.
 * StartEdit and StopEdit switch rename mode through each item's next action.
 */
using DesktopOrganizer2.Controls.Shell.Abstract;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.DDD.Events.Transfer;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using log4net;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace DesktopOrganizer2.Controls.Shell;

public class ShellListViewPosixDirectory : GenericShellListView<IPosixSystemObject>
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(ShellListViewPosixDirectory).FullName);
    public const string DROPFILEFORMAT = "DESKTOPTECH.TRANSFER";

    public ShellListViewPosixDirectory()
    {
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new ShellListViewItemPosixDirectory(this);
    }

    public async override Task StartDragDrop()
    {
        var selectedItems = SelectedItems;
        // The handlers run and are awaited before the target under the cursor is read.
        await FireInitiateFileAndDirectoryDragEvent(selectedItems.Select(x => x.FullPath).ToArray());

        var target = GetDataUnderCursor.GetDirectoryUnderCursor();
        // With no directory under the cursor, or no connection context, no transfer is raised.
        if (DataContext is IHasConnection ctx && !string.IsNullOrEmpty(target))
        {
            // The event carries the selected objects, the target path and the connection's Id.
            var posixSystemObjects = SelectedItems.ToArray();
            Domain.Raise(new StartTransferEvent()
            {
                TargetPath = target,
                PosixSystemObjects = posixSystemObjects,
                Id = ctx.Connection.Id
            });
        }
    }

    /// <summary>
    /// Every item must implement IPosixSystemObject; all are first set to DoNothing so at most one
    /// row is in rename mode.
    /// </summary>
    public void StartEdit()
    {
        foreach (var item in Items)
        {
            ((IPosixSystemObject)item!).SetNextAction(FileNextAction.DoNothing);
        }
        var selectedItems = SelectedItems;
        if (selectedItems != null && selectedItems.Any())
        {
            selectedItems.First().SetNextAction(FileNextAction.Rename);
            // The first selected item's row is searched for a TextBox named "EditText", which gets
            // focus with its text selected when found.
            var container = ItemContainerGenerator.ContainerFromItem(selectedItems.First()) as UIElement;
            var editText = Lookup.FindChild<TextBox>(container, "EditText");
            if (editText != null)
            {
                editText.Focusable = true;
                editText.Focus();
                editText.SelectAll();
                Keyboard.Focus(editText);
            }
        }
    }

    /// <summary>
    /// Clears rename mode on every item, then raises ForceFilesystemRefreshEvent.
    /// </summary>
    public void StopEdit()
    {

        foreach (var item in Items)
        {
            ((IPosixSystemObject)item!).SetNextAction(FileNextAction.DoNothing);
        }

        Domain.Raise(new ForceFilesystemRefreshEvent());
    }
}
