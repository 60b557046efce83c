/*
 * Base class for tab content that picks a background image from saved settings. It also keeps a
 * menu adorner on one element chosen by the subclass through PlaceMenuToggleOn. Once loaded, it
 * registers with Domain under its Id for AdornerUpdateEvent and rebuilds that adorner each time
 * one arrives. Both background brushes are built once and shared by every instance.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using DesktopOrganizer2.Adorners;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Events.State;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Controls.Base {
  public class TabBase : ControlBase {
    private readonly IConfigurationContainer _config;

    static TabBase() {
      // Pack URIs into the Desktop.Tech assembly's resources; UniformToFill below fills the tab
      // while keeping the aspect ratio and crops what overflows.
      BackgroundImageWoman = new ImageBrush( new BitmapImage( new Uri( "pack://application:,,,/Desktop.Tech;component/Resources/142497655.jpg" ) ) );
      BackgroundImageDesk = new ImageBrush( new BitmapImage( new Uri( "pack://application:,,,/Desktop.Tech;component/Resources/345505115.jpg" ) ) );

      BackgroundImageWoman.Stretch = Stretch.UniformToFill;
      BackgroundImageDesk.Stretch = Stretch.UniformToFill;
    }

    public TabBase() {
      Focusable = false;
      _config = Ioc.resolver.GetInstance<IConfigurationContainer>();

      // No saved TabBackground setting means the desk image.
      if ( ! _config.SavedSettings.ContainsKey( ConfigurationSettings.TabBackground ) ) {
        Background = BackgroundImageDesk;
      } else {
        // The saved string must name a TabBackground member, or Enum.Parse throws; a parsed value
        // with no case below leaves Background unset.
        switch ( ( TabBackground ) System.Enum.Parse( typeof( TabBackground ), _config.SavedSettings[ ConfigurationSettings.TabBackground ] ) ) {
          case TabBackground.Women:
            Background = BackgroundImageWoman;

            break;

          case TabBackground.Desk:
            Background = BackgroundImageDesk;

            break;
        }
      }

      Loaded += TabBase_Loaded;
    }

    private static ImageBrush BackgroundImageWoman { get; }

    private static ImageBrush BackgroundImageDesk { get; }

    /// <summary>
    /// The element whose menu adorner the update handler rebuilds.
    /// </summary>
    private UIElement _uiElement;

    public void Close() {
      Lookup.FindVisualChildren<ControlBase>( this );
    }

    /// <summary>
    /// Each time an AdornerUpdateEvent arrives, the menu adorner is taken off the element set by
    /// PlaceMenuToggleOn, then added again after 310 ms on the UI thread.
    /// </summary>
    private void TabBase_Loaded( object sender, RoutedEventArgs e ) {
      // Register to receive a AdornerUpdate event
      Domain.Register<AdornerUpdateEvent>( Id, update => {
                                                 // No adorner work happens in the designer.
                                                 if ( IsInDesignModeStatic ) {
                                                   return;
                                                 }

                                                 // Returns straight away when PlaceMenuToggleOn has
                                                 // not been called yet or the element has no adorner
                                                 // layer.
                                                 AdornerLayer adornerLayer = _uiElement == null ? null : AdornerLayer.GetAdornerLayer( _uiElement );

                                                 if ( adornerLayer == null ) {
                                                   return;
                                                 }

                                                 // GetAdorners returns null when the element has no
                                                 // adorners, hence the check below.
                                                 Adorner[] adorners = adornerLayer.GetAdorners( _uiElement );
                                                 if ( adorners == null ) {
                                                   return;
                                                 }

                                                 // Only MenuAdorner instances are removed; other
                                                 // adorners on the element stay.
                                                 foreach ( Adorner adorner in adorners ) {
                                                   if ( adorner is MenuAdorner menuAdorner ) {
                                                     adornerLayer.Remove( menuAdorner );
                                                   }
                                                 }

                                                 // The wait runs off the UI thread so it is not
                                                 // blocked; the add goes through the dispatcher
                                                 // because the adorner layer belongs to the UI
                                                 // thread.
                                                 Task.Run( async () => {
                                                             await Task.Delay( 310 );
                                                             Application.Current.Dispatcher
                                                                        .Invoke( () => { adornerLayer?.Add( new MenuAdorner( _uiElement ) ); } );
                                                           } );
                                               } );
    }

    /// <summary>
    /// Stores the element for later updates even when it has no adorner layer yet; the first
    /// adorner is added only when a layer exists.
    /// </summary>
    protected void PlaceMenuToggleOn( UIElement element ) {
      _uiElement = element;
      ( AdornerLayer.GetAdornerLayer( element ) )?.Add( new MenuAdorner( element ) );
    }
  }
}
