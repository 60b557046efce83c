/*
 * A tab item whose header is a CloseableHeader with title label, icon and close button, built in
 * the constructor and updated by the dependency property callbacks. A click on close or a call to
 * FocusOnMe raises OnCloseTab or OnFocusTab with the ITab in the DataContext; the item does not
 * remove itself. Permanent tabs get the close button collapsed, and for others the button is
 * placed just right of the title whenever the title's size changes. Close disposes each
 * ControlBase found in the tab's content and its IDisposable view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DesktopOrganizer2.Controls.Base;
using DesktopOrganizer2.Controls.Events;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

using log4net;

using MahApps.Metro.IconPacks;

namespace DesktopOrganizer2.Controls.CloseableTab {
  public class CloseableTabItem : TabItem {
    public delegate void CloseTabEventHandler( object sender, TabCloseEventArgs e );

    public delegate void FocusTabEventHandler( object sender, TabFocusEventArgs e );

    /// <summary>
    /// Default icon is CalendarAlt; TabIconChangeCallback copies new values onto the header icon.
    /// </summary>
    public static readonly DependencyProperty TabIconProperty = DependencyProperty.Register( "TabIcon",
                                                                                             typeof( PackIconModernKind ),
                                                                                             typeof( CloseableTabItem ),
                                                                                             new PropertyMetadata( PackIconModernKind.CalendarAlt,
                                                                                                                   TabIconChangeCallback ) );

    /// <summary>
    /// Registered without metadata, so it defaults to Guid.Empty and has no callback.
    /// </summary>
    public static readonly DependencyProperty TabManagerIdProperty = DependencyProperty.Register( "TabManagerId", typeof( Guid ), typeof( CloseableTabItem ) );

    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register( "Title",
                                                                                           typeof( string ),
                                                                                           typeof( CloseableTabItem ),
                                                                                           new PropertyMetadata( string.Empty,
                                                                                                                 TitleChangeCallback ) );

    /// <summary>
    /// Closeable by default; only Permanent changes the header, through TabTypeChangeCallback.
    /// </summary>
    public static readonly DependencyProperty TabTypeProperty = DependencyProperty.Register( "TabType",
                                                                                             typeof( DesktopOrganizerTabType ),
                                                                                             typeof( CloseableTabItem ),
                                                                                             new PropertyMetadata( DesktopOrganizerTabType.Closeable,
                                                                                                                   TabTypeChangeCallback ) );

    private static readonly ILog logger = LogManager.GetLogger( typeof( CloseableTabItem ).FullName );

    /// <summary>
    /// Mirrors TabType so ShouldHideCloseButton can read it without GetValue; TabTypeChangeCallback
    /// keeps it in step.
    /// </summary>
    private DesktopOrganizerTabType _tabType;

    public CloseableTabItem() {
      Focusable = false;

      // The callbacks cast Header to CloseableHeader, so replacing Header with another type makes
      // later property changes throw InvalidCastException.
      CloseableHeader header = new CloseableHeader();
      Header = header;
      header.label_TabTitle.SizeChanged += label_TabTitle_SizeChanged;
      header.button_close.Visibility = Visibility.Visible;

      // Both start from their defaults here, Closeable and the empty string, so the close button
      // begins visible.
      _tabType = ( DesktopOrganizerTabType ) GetValue( TabTypeProperty );
      Title = ( string ) GetValue( TitleProperty );
    }

    public PackIconModernKind TabIcon {
      get => ( PackIconModernKind ) GetValue( TabIconProperty );
      set => SetValue( TabIconProperty, value );
    }

    public Guid TabManagerId {
      get => ( Guid ) GetValue( TabManagerIdProperty );
      set => SetValue( TabManagerIdProperty, value );
    }

    public string Title {
      get => ( string ) GetValue( TitleProperty );
      set => SetValue( TitleProperty, value );
    }

    public DesktopOrganizerTabType TabType {
      get => ( DesktopOrganizerTabType ) GetValue( TabTypeProperty );
      set => SetValue( TabTypeProperty, value );
    }

    public event CloseTabEventHandler OnCloseTab;

    /// <summary>
    /// Raises OnCloseTab only when someone has subscribed; the handler decides what closing means.
    /// </summary>
    private void CloseTab( ITab tab ) {
      if ( OnCloseTab == null ) {
        return;
      }

      TabCloseEventArgs args = new TabCloseEventArgs( tab );

      OnCloseTab( this, args );
    }

    public event FocusTabEventHandler OnFocusTab;

    private void FocusTab( ITab tab ) {
      if ( OnFocusTab == null ) {
        return;
      }

      TabFocusEventArgs args = new TabFocusEventArgs( tab );

      OnFocusTab( this, args );
    }

    public void FocusOnMe() {
      // Nothing is raised when the DataContext is not an ITab.
      if ( DataContext is ITab tab ) {
        FocusTab( tab );
      }
    }

    /// <summary>
    ///   Handles the tab icon change callback.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
    public static void TabIconChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      ( ( CloseableHeader ) ( ( CloseableTabItem ) source ).Header ).TabIcon.Kind = ( PackIconModernKind ) e.NewValue;
    }

    /// <summary>
    ///   Close the tab.
    /// </summary>
    public void Close() {
      // Find Controls
      if ( Content is FrameworkElement frameworkElement ) {
        // Only ControlBase descendants of the content are visited, and content that is not a
        // FrameworkElement is skipped entirely; each one's IDisposable view model is disposed,
        // then the control itself.
        foreach ( ControlBase child in Lookup.FindVisualChildren<ControlBase>( frameworkElement ) ) {
          if ( child.DataContext is IDisposable viewModel ) {
            viewModel.Dispose();
          }

          child?.Dispose();
        }
      }
    }

    /// <summary>
    ///   Handles the title change callback.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
    public static void TitleChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      ( ( CloseableHeader ) ( ( CloseableTabItem ) source ).Header ).label_TabTitle.Content = ( string ) e.NewValue;
    }

    public static void TabTypeChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      CloseableTabItem me = ( CloseableTabItem ) source;

      // Cached before the check so ShouldHideCloseButton sees the new value.
      me._tabType = ( DesktopOrganizerTabType ) e.NewValue;
      // Only Permanent collapses the button; this callback never sets it visible.
      if ( me.ShouldHideCloseButton() ) {
        ( ( CloseableHeader ) me.Header ).button_close.Visibility = Visibility.Collapsed;
      }
    }

    private bool ShouldHideCloseButton() {
      return _tabType == DesktopOrganizerTabType.Permanent;
    }

    public void button_close_Click( object sender, RoutedEventArgs e ) {
      if ( DataContext is ITab tab ) {
        CloseTab( tab );
      }
    }

    public void label_TabTitle_SizeChanged( object sender, SizeChangedEventArgs e ) {
      // Permanent tabs skip this since their button is collapsed. Otherwise the left margin is the
      // title width plus 23, e.g. a title 80 wide puts the button at left 103, with top 3, right 4
      // and bottom 0.
      if ( ! ShouldHideCloseButton() ) {
        ( ( CloseableHeader ) Header ).button_close.Margin = new Thickness( ( ( CloseableHeader ) Header ).label_TabTitle.ActualWidth + 23, 3, 4, 0 );
      }
    }
  }
}
