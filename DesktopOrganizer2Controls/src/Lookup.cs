using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.Events.State;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels.Metadata;
using DesktopOrganizer2.ViewModels.Model;

namespace DesktopOrganizer2
{
    /// <summary>
    /// Walks the element trees and opens tabs in the tab manager of the window an element lives in.
    /// </summary>
    public static class Lookup
    {
        /// <summary>
        /// The nearest ancestor of the given type, the element itself not included; null when there
        /// is none. Elements outside the visual tree are followed through their logical parent.
        /// </summary>
        public static T FindParentOfType<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = Parent(child);
            while (parent != null && !(parent is T))
            {
                parent = Parent(parent);
            }

            return parent as T;
        }

        /// <summary>
        /// Every descendant of the given type in the visual tree, depth first; nothing for null.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                yield break;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                {
                    yield return found;
                }

                foreach (T descendant in FindVisualChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The first descendant of the given type whose Name is childName; null when there is none.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            return FindVisualChildren<T>(parent).FirstOrDefault(x => (x as FrameworkElement)?.Name == childName);
        }

        /// <summary>
        /// The Identifier of the tab manager in the main window that holds the element, Guid.Empty
        /// when the element is in no such window.
        /// </summary>
        public static Guid LookupTabManagerId(DependencyObject start)
        {
            Window window = start as Window ?? start?.FindParentOfType<Window>();
            return (window?.DataContext as MainWindowModel)?.TabManager.Identifier ?? Guid.Empty;
        }

        /// <summary>
        /// Creates the tab of the given type with its header, icon and tab type from the tab
        /// metadata, as the main window does, and asks the tab manager to open it.
        /// </summary>
        public static Task LaunchTab(Guid tabManagerId, Type tabType)
        {
            var metadata = TabMetadata.GetMetaDataForTab(LanguageProvider.CurrentLanguage)[tabType];
            var tab = Activator.CreateInstance(tabType) as ITab;
            tab.Icon = metadata.Item2;
            tab.HeaderText = metadata.Item1;
            tab.TabType = metadata.Item4;
            tab.TabManagerId = tabManagerId;

            Domain.Raise(new OpenTabEvent { Tab = tab });
            return Task.CompletedTask;
        }

        private static DependencyObject Parent(DependencyObject child)
        {
            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child);
            }

            return child == null ? null : LogicalTreeHelper.GetParent(child);
        }
    }
}
