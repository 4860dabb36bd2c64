/*
 * Settings read by PageDeBas.ShowAsync: header and body views, whether overlay taps and downward
 * swipes dismiss it, and sheet height and color.
 */
namespace Ralvetra.Maui.PageDeBas.Models
{
    public class PageDeBasOptions
    {
        public View? Header { get; set; }
        public View? Content { get; set; }
        public bool DismissOnTapOverlay { get; set; } = true;
        public bool DismissOnSwipeDown { get; set; } = true;
        public double Height { get; set; } = 400;
        public Color BackgroundColor { get; set; } = Colors.White;
    }
}
