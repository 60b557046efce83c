/*
 * Provides the start page tab: clicking a tile launches a tab, dropping files adds application
 * tiles, and key presses open or close the main window's flyouts and start a few tabs and events.
 * On load it finds the owning tab manager's id, which tile clicks need, and registers handlers on
 * Domain under this view's Id. Key presses are logged with timestamps in _keyList, and
 * _lastKeyStroke measures the gaps that decide whether a quick run of keys is checked for a fixed
 * sequence. Flyouts are only changed through ActOnKey and ControlFlyouts, which close every flyout
 * first and reopen one only when Ctrl is held.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.DataModels.UI.Tabs;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.State;
using DesktopOrganizer2.Events.State;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.View;
using DesktopOrganizer2.ViewModels.Model;
using DesktopOrganizer2.ViewModels.Model.Tabs;
using DesktopOrganizer2.ViewModels.Utility;
using MahApps.Metro;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    ///     Interaction logic for StartPageView.xaml
    /// </summary>
    public partial class StartPageView : TabBase, IHasId
    {
        /// <summary>
        /// Set on load, outside design mode, from the visual parent; Tile_OnClick passes it to
        /// Lookup.LaunchTab to choose which tab manager opens the tab.
        /// </summary>
        private Guid _tabManagerId;

        public StartPageView()
        {
            InitializeComponent();

            Loaded += StartPageView_Loaded;
        }

        private void StartPageView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                _tabManagerId = Lookup.LookupTabManagerId(VisualParent);
            }

            // Both handlers are registered under this view's Id: a tile delete event removes the
            // tile from the view model, and a clear-flyouts event force-closes every flyout.
            Domain.Register<DeleteApplicationTileEvent>(Id, remove => ((StartPageTileViewModel) DataContext).DeleteUserTile(remove.Id));

            Domain.Register<ClearWindowOfFlyoutsEvent>(Id, flyout => ControlFlyouts(string.Empty, true));

            PlaceMenuToggleOn(grid);
        }

        /// <summary>
        /// Tiles are disabled while the tab launches and re-enabled after the launch is awaited;
        /// the tile's Tag holds the Type of the tab to open.
        /// </summary>
        private async void Tile_OnClick(object sender, EventArgs e)
        {
            var vm = DataContext as StartPageTileViewModel;
            var typedTile = sender as FrameworkElement;
            if (typedTile != null)
            {
                vm.TilesCanBeUsed = false;
                // The short delay comes after TilesCanBeUsed is set to false and before the launch
                // starts.
                await Task.Delay(50);

                var tag = typedTile.Tag as Type;
                await Lookup.LaunchTab(_tabManagerId, tag);
                vm.TilesCanBeUsed = true;
            }
        }

        /// <summary>
        /// Each dropped path becomes a new application tile with a fresh Guid, named by
        /// PathHelper.GetDirectoryLastName, so dropping two files adds two tiles.
        /// </summary>
        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // A drop another handler already handled is ignored.
            if (e.Handled == true)
            {
                return;
            }

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var vm = DataContext as StartPageTileViewModel;
                var files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files != null)
                {
                    foreach (var file in files)
                    {
                        var dirName = PathHelper.GetDirectoryLastName(file);

                        vm.AddUserTile(new DataModels.UI.Tiles.ApplicationTile(Guid.NewGuid(), dirName, file, string.Empty));
                    }
                }
            }

            // The drop is marked handled even if it held no file list.
            e.Handled = true;
        }

        /// <summary>
        /// Recent key presses with their times, oldest first.
        /// </summary>
        private List<Tuple<char, DateTime>> _keyList = new List<Tuple<char, DateTime>>();

        private DateTime _lastKeyStroke = DateTime.Now;

        /// <summary>
        /// Acts only while the start page is the selected tab of the main window.
        /// </summary>
        private void TabBase_KeyDown(object sender, KeyEventArgs e)
        {
            var window = Lookup.FindParentOfType<MainWindow>(this);
            if (window == null)
            {
                return;
            }

            var vm = window.DataContext as MainWindowModel;

            if ((vm.TabManager.SelectedTab is StartPageTab) == false)
            {
                return;
            }

            var tWait = DateTime.Now - _lastKeyStroke;
            // A pause over 1.5 seconds starts a fresh key list.
            if (tWait.TotalMilliseconds > 1500 && _keyList.Any())
            {
                _keyList = new List<Tuple<char, DateTime>>();
            }

            tWait = DateTime.Now - _lastKeyStroke;
            // Only a key pressed within 250 ms of the last one, with earlier keys already logged,
            // checks the sequence; otherwise the key is only logged.
            if (tWait.TotalMilliseconds < 250 && _keyList.Any())
            {
                var key = Convert.ToChar(KeyInterop.VirtualKeyFromKey(e.Key));

                _keyList.Add(new Tuple<char, DateTime>(key, DateTime.Now));

                // Takes the last five keys, newest first, so "dqddi" matches when the keys were
                // typed in the order i, d, d, q, d.
                var typedKeys = new string(_keyList.Select(x => x.Item1).Reverse().Take(5).ToArray());

                if (typedKeys.ToLower() == "dqddi")
                {
                    var open = new OpenTabEvent();
                    open.Tab = new DebugTab {TabManagerId = vm.TabManager.Identifier};
                    Domain.Raise(open);
                    _keyList = new List<Tuple<char, DateTime>>();
                }
            }
            else
            {
                var key = Convert.ToChar(KeyInterop.VirtualKeyFromKey(e.Key));
                _keyList.Add(new Tuple<char, DateTime>(key, DateTime.Now));
            }

            // D, A and W pick the flyout tags "appcats", "appexplorer" and "appshells"; without
            // Ctrl they only close all flyouts.
            if (e.Key == Key.D)
            {
                ActOnKey("appcats");
            }

            if (e.Key == Key.A)
            {
                ActOnKey("appexplorer");
            }

            if (e.Key == Key.W)
            {
                ActOnKey("appshells");
            }

            if (e.Key == Key.Escape)
            {
                ActOnKey(string.Empty);
            }

            if (TestCtrl())
            {
                if (e.Key == Key.S)
                {
                    var open = new OpenTabEvent();
                    open.Tab = new SearchAllFilesTab {TabManagerId = vm.TabManager.Identifier};
                    Domain.Raise(open);
                }
            }

            if (TestCtrl())
            {
                if (e.Key == Key.P)
                {
                    Domain.Raise(new DDD.Events.Debug.DumpDDDRegistrationsToLogEvent());
                }
            }

            // Stored after every handled key so the next press can measure its gap.
            _lastKeyStroke = DateTime.Now;
        }

        /// <summary>
        /// Reapplies the window's current theme and accent, then goes through the window's flyouts;
        /// with forceClose every flyout closes, otherwise the one whose Tag text equals tag flips
        /// open or shut and all others close.
        /// </summary>
        private void ControlFlyouts(string tag, bool forceClose = false)
        {
            var window = Lookup.FindParentOfType<MainWindow>(this);
            if (window == null)
            {
                return;
            }

            var theme = ThemeManager.DetectAppStyle(window);
            ThemeManager.ChangeAppStyle(window, theme.Item2, theme.Item1);

            foreach (MahApps.Metro.Controls.Flyout item in window.Flyouts.Items)
            {
                if (item.Tag.ToString() == tag && forceClose == false)
                {
                    item.IsOpen = !item.IsOpen;
                }
                else
                {
                    item.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Closing everything first means the later toggle always opens the chosen flyout: Ctrl+A
        /// closes all flyouts, then opens "appexplorer".
        /// </summary>
        private void ActOnKey(string action)
        {
            ControlFlyouts(action, true);

            // if Ctrl Open Tags of given tag
            if (TestCtrl())
            {
                ControlFlyouts(action);
            }
        }

        /// <summary>
        /// Either Ctrl key counts as held.
        /// </summary>
        private static bool TestCtrl()
        {
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }
    }
}
