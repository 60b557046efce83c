/*
 * Base user control that gives each instance a Guid Id and a language text provider. On Dispose it
 * reports its Id to Domain.AnnounceDeath and disposes an IDisposable DataContext on the UI thread.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

using DesktopOrganizer2.DDD;
using DesktopOrganizer2.I18N.Languages;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;

using log4net;

namespace DesktopOrganizer2.Controls.Base {
  /// <summary>
  ///   Contains base methods for UserControls
  /// </summary>
  public class ControlBase : UserControl, IDisposable {
    public static readonly DependencyProperty IdProperty = DependencyProperty.Register( "Id",
                                                                                        typeof( Guid ),
                                                                                        typeof( ControlBase ),
                                                                                        new FrameworkPropertyMetadata( Guid.Empty, IdChangeCallback ) );

    protected readonly ILanguage TextProvider;
    private Guid _id;

    private static readonly ILog logger = LogManager.GetLogger( typeof( ControlBase ).FullName );

    public ControlBase() {
      // A new instance still holds the default Guid.Empty here, so a fresh Guid is set, which
      // IdChangeCallback then copies into _id.
      _id = ( Guid ) GetValue( IdProperty );
      if ( _id == Guid.Empty ) {
        SetValue( IdProperty, Guid.NewGuid() );
      }

      // In the designer the Dutch texts are used; at run time the current language from
      // LanguageProvider.
      if ( IsInDesignModeStatic ) {
        TextProvider = new Dutch();
      } else {
        TextProvider = LanguageProvider.CurrentLanguage;
      }
    }

    /// <summary>
    /// True when the running process name begins with devenv.
    /// </summary>
    public static bool IsInDesignModeStatic => Process.GetCurrentProcess().ProcessName.StartsWith( "devenv", StringComparison.Ordinal );

    /// <summary>
    /// This overload sets only the text provider; Id keeps Guid.Empty until something assigns it.
    /// </summary>
    public ControlBase( ILanguage language ) {
      TextProvider = language;
    }

    public static void IdChangeCallback( DependencyObject source, DependencyPropertyChangedEventArgs e ) {
      ControlBase me = ( ControlBase ) source;
      // Guid.Empty is ignored, so _id keeps its last non-empty value.
      if ( ( Guid ) e.NewValue != Guid.Empty ) {
        me._id = ( Guid ) e.NewValue;
      }
    }

    public void Dispose() {
      Dispose( true );
      GC.SuppressFinalize( this );
    }

    protected virtual void Dispose( bool disposing ) {
      // Nothing runs without a current Application; Invoke blocks until the UI thread has done the
      // work.
      if ( disposing && Application.Current != null ) {
        Application.Current.Dispatcher.Invoke( () => {
                                                 logger.Debug( "Destroying Control" );
                                                 Domain.AnnounceDeath( Id );

                                                 if ( DataContext is IDisposable viewModel ) {
                                                   viewModel.Dispose();
                                                 }
                                               } );
      }
    }

    public Guid Id {
      get => ( Guid ) GetValue( IdProperty );
      set => SetValue( IdProperty, value );
    }
  }
}
