/*
 * Code-behind for a drive list control that only loads its XAML-defined layout; it adds no event
 * handlers or behaviour of its own.
 */
namespace DesktopOrganizer2.Controls.NormalDirectory
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using DesktopOrganizer2.Controls.Base;
    using DesktopOrganizer2.Controls.OptionalExpander;
    using DesktopOrganizer2.DataModels.Business;

    /// <summary>
    /// Interaction logic for WindowsDrivesList.xaml
    /// </summary>
    public partial class WindowsDrivesList : ControlBase
    {
        public WindowsDrivesList()
        {
            InitializeComponent();
        }
    }
}
