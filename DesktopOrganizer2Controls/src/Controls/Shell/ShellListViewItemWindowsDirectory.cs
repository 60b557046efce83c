/*
 * Row container that ties a Windows list item to its parent list's shared selection and drag
 * behaviour.
 */
using DesktopOrganizer2.Controls.Shell.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
namespace DesktopOrganizer2.Controls.Shell;

public class ShellListViewItemWindowsDirectory : ShellListViewItem<IWindowsFileSystemObject>
{
    public ShellListViewItemWindowsDirectory(GenericShellListView<IWindowsFileSystemObject> parent) :
        base(parent)
    {
    }
}
