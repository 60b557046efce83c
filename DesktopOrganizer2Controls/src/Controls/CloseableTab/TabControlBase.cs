/*
 * Tab control base whose PanelAreaVisibility flag drives a side panel. Each change of the flag
 * raises a bubbling PanelOpen or PanelClose routed event, lets queued render-priority work run,
 * and then raises an AdornerUpdateEvent through Domain so adorners are refreshed. The control
 * starts shifted left with its tab strip docked left. Inside a process named devenv the change
 * callback does nothing.
 */
using DesktopOrganizer2.Adorners;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.State;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.ViewModels;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DesktopOrganizer2.Controls.CloseableTab
{
    public class TabControlBase : TabControl
    {
        /// <summary>
        /// Event will be raised when the panel area is opened.
        /// </summary>
        public static readonly RoutedEvent PanelOpenEvent = EventManager.RegisterRoutedEvent("PanelOpen", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TabControlBase));

        /// <summary>
        /// Event will be raised when the panel area is closed.
        /// </summary>
        public static readonly RoutedEvent PanelCloseEvent = EventManager.RegisterRoutedEvent("PanelClose", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TabControlBase));

        public TabControlBase()
        {
            // A negative left margin places the control 250 units to the left of where layout
            // would otherwise put it.
            Margin = new Thickness(-250, 0, 0, 0);
            TabStripPlacement = Dock.Left;
        }

        public event RoutedEventHandler PanelOpen
        {
            add { AddHandler(PanelOpenEvent, value); }
            remove { RemoveHandler(PanelOpenEvent, value); }
        }

        public event RoutedEventHandler PanelClose
        {
            add { AddHandler(PanelCloseEvent, value); }
            remove { RemoveHandler(PanelCloseEvent, value); }
        }

        /// <summary>
        /// The default is false, so the callback first runs when the flag is set to true.
        /// </summary>
        public static readonly DependencyProperty PanelAreaVisibilityProperty =
            DependencyProperty.Register(
                "PanelAreaVisibility",
                typeof(bool),
                typeof(TabControlBase),
                new PropertyMetadata(
                    false,
                    new PropertyChangedCallback(PanelAreaVisibilityPropertyChangeCallback)
                )
        );

        public static bool IsInDesignModeStatic
        {
            get
            {
                // This is evaluated on every read: it looks up the current process and compares
                // its name case-insensitively, so any name beginning with devenv in any letter
                // case counts.
                return Process.GetCurrentProcess().ProcessName.StartsWith("devenv", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public static void PanelAreaVisibilityPropertyChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
            {
                return;
            }

            if (TabControlBase.IsInDesignModeStatic)
            {
                return;
            }

            // The callback is registered only on TabControlBase, so the cast finds an instance.
            var instance = source as TabControlBase;
            if ((bool)e.NewValue)
            {
                instance.RaiseEvent(new RoutedEventArgs(PanelOpenEvent));
            }
            else
            {
                instance.RaiseEvent(new RoutedEventArgs(PanelCloseEvent));
            }
            // Invoking an empty delegate synchronously at Render priority makes the UI thread run
            // work queued at that priority or higher, such as pending layout, before the adorner
            // update below is raised.
            instance.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            if (!IsInDesignModeStatic)
            {
                Domain.Raise(new AdornerUpdateEvent());
            }
        }

        private static readonly Action EmptyDelegate = delegate { };

        public bool PanelAreaVisibility
        {
            get => (bool)GetValue(PanelAreaVisibilityProperty);
            set => SetValue(PanelAreaVisibilityProperty, value);
        }

    }
}
