/*
 * File list for a local Windows directory. It creates Windows row containers, passes the selected
 * paths to the drag handlers when a drag starts, and switches rename mode through each item's next
 * action.
 */
using DesktopOrganizer2.Controls.Shell.Abstract;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.Filesystem;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace DesktopOrganizer2.Controls.Shell;
public class ShellListViewWindowsDirectory : GenericShellListView<IWindowsFileSystemObject>
{
    public ShellListViewWindowsDirectory()
    {
    }
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new ShellListViewItemWindowsDirectory(this);
    }
    /// <summary>
    /// Only the drag handlers are notified; no transfer event is raised here.
    /// </summary>
    public async override Task StartDragDrop()
    {
        var selectedItems = SelectedItems;
        await FireInitiateFileAndDirectoryDragEvent(selectedItems.Select(x => x.FullPath).ToArray());
    }
    /// <summary>
    /// Every item is set to DoNothing, then the first selected item gets Rename and its "EditText"
    /// TextBox, if found, takes focus with its text selected.
    /// </summary>
    public void StartEdit()
    {
        foreach (var item in Items)
        {
            ((IWindowsFileSystemObject)item!).SetNextAction(FileNextAction.DoNothing);
        }
        var selectedItems = SelectedItems;
        if (selectedItems != null && selectedItems.Any())
        {
            selectedItems.First().SetNextAction(FileNextAction.Rename);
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
            ((IWindowsFileSystemObject)item!).SetNextAction(FileNextAction.DoNothing);
        }
        Domain.Raise(new ForceFilesystemRefreshEvent());
    }
}
