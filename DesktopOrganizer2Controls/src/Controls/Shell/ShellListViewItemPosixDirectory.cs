/*
 * Row container that ties a POSIX list item to its parent list's shared selection and drag
 * behaviour.
 */
using DesktopOrganizer2.Controls.Shell.Abstract;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;
namespace DesktopOrganizer2.Controls.Shell;

public class ShellListViewItemPosixDirectory : ShellListViewItem<IPosixSystemObject>
{
    public ShellListViewItemPosixDirectory(GenericShellListView<IPosixSystemObject> parent) :
        base(parent)
    {
    }
}
