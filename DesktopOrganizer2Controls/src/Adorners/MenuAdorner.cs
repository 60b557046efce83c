using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DesktopOrganizer2.ViewModels.Model;

namespace DesktopOrganizer2.Adorners
{
    /// <summary>
    /// Draws the button to open/close the tab view.
    /// </summary>
    public class MenuAdorner : Adorner
    {
        public MenuAdorner(UIElement adornedElement)
            : base(adornedElement)
        {

        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            
            // The window and its model are looked up on each click rather than stored, so a click
            // before the adorner is in a window's tree does nothing.
            Window window = Lookup.FindParentOfType<Window>(this);
            if (window != null)
            {
                if (window.DataContext is MainWindowModel model)
                {
                    // Flips the current state, so each click alternates between showing and hiding
                    // the tab buttons.
                    model.TabManager.SetTabButtonVisible(!model.TabManager.TabButtonsAreVisible);
                }
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // The hand cursor marks the adorner as clickable; leaving restores the arrow.
            this.Cursor = Cursors.Hand;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.Cursor = Cursors.Arrow;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.White);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.White), 0.0);
            Window window = Lookup.FindParentOfType<Window>(this);
            var model = window?.DataContext as MainWindowModel;
            // Without a main window model the state is unknown, so nothing is drawn.
            if (model == null)
            {
                return;
            }
            FormattedText text;
            // A left arrow is shown while the buttons are visible, a right arrow while hidden.
            if (model.TabManager.TabButtonsAreVisible == true)
            {
                text = new FormattedText("«",
                   CultureInfo.GetCultureInfo("en-us"),
                   FlowDirection.LeftToRight,
                   new Typeface("Verdana"),
                   32, Brushes.Black);
            }
            else
            {
                text = new FormattedText("»",
                   CultureInfo.GetCultureInfo("en-us"),
                   FlowDirection.LeftToRight,
                   new Typeface("Verdana"),
                   32, Brushes.Black);
            }

            // A 25 by 25 square with a 0.2 opacity white fill; the zero width pen draws no
            // outline.
            drawingContext.DrawRectangle(renderBrush, renderPen, new Rect(0, 0, 25, 25));
            // The 32 point glyph is raised by 10 to sit inside the square.
            drawingContext.DrawText(text, new Point(0,-10));

        }
    }
}
