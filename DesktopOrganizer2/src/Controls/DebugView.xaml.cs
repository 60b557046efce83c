/*
 * Debug tab that shows the running assembly's file version from the constructor and, once loaded,
 * the version named on the last line of the update mirror's release list. It also offers buttons
 * that throw an exception, delete the search index folder, call a native licence deletion export
 * and force a garbage collection. The online lookup and the menu toggle placement wait for Loaded,
 * when the visual tree exists.
 */
using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Infrastructure;
using NuGet;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using DesktopOrganizer2.DataModels.Registry;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.I18N.Provider;

namespace DesktopOrganizer2.Controls
{
    /// <summary>
    /// Interaction logic for DebugView.xaml
    /// </summary>
    public partial class DebugView : TabBase
    {
        public DebugView()
        {
            InitializeComponent();
            SetAssemblyVersionInformation();
            Loaded += DebugView_Loaded;

        }
        void DebugView_Loaded(object sender, RoutedEventArgs e)
        {
            SetOnlineVersionInformation();
            PlaceMenuToggleOn(grid);
        }


        private void SetOnlineVersionInformation()
        {
            // With no network interface up, no request is made and onlineVersion is not set.
            if (!NetworkInterface.GetIsNetworkAvailable()) return;
            try
            {
                var client = new HttpClient(new Uri(ApplicationStrings.UpdateMirror + "RELEASES"));
                var rows = HttpDownload.HttpToString(client).Split("\n".ToCharArray());
                // The result is the second space-separated field of the last line, so a last line
                // "a b c" yields "b". Any failure, including a last line with fewer than two
                // fields, lands in the catch and leaves onlineVersion unchanged.
                var row = rows.Last().Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                onlineVersion.Text = row[1];

            }
            catch
            {
                return;
            }
        }

        private void SetAssemblyVersionInformation()
        {
            // FileVersion comes from the executable file's version resource, not from the assembly
            // version attribute.
            var fileVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            assemblyVersion.Text = fileVersion.FileVersion;
        }

        private void ThrowException_Click(object sender, RoutedEventArgs e)
        {
            throw new Exception("Debug induced exception");
        }

        private async void DeleteSearchIndex_Click(object sender, RoutedEventArgs e)
        {

            // The folder is DesktopOrganizer\SearchIndex under the roaming application data
            // folder, and the delete runs only when that folder exists.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + "DesktopOrganizer" + @"\" + "SearchIndex";

            if (Directory.Exists(folder))
            {
                await DirectoryIoAsync.DeleteDirectory(folder);                
            }
        }

        /// <summary>
        /// The native export takes no arguments and uses cdecl. The DLL is loaded on the first
        /// click, so a missing DLL fails only then.
        /// </summary>
        [DllImport("Desktop.Tech.Register.KeyCheck.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeleteLicense();
        private void DeleteLicense_Click(object sender, RoutedEventArgs e)
        {
            DeleteLicense();
        }

        private void CollectGarbage_Click(object sender, RoutedEventArgs e)
        {
            // Forces a blocking collection of all generations.
            GC.Collect();
        }


    }
}
