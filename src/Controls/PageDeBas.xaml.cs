/*
 * Runs a bottom sheet: ShowAsync loads the options into the header, content and sheet containers
 * and slides the sheet up, and HideAsync slides it down, empties both containers and raises Ferme.
 * Overlay taps, the close button and a long enough downward drag all lead to HideAsync. The tap
 * and pan handlers read the options kept by the latest ShowAsync.
 */
using Ralvetra.Maui.PageDeBas.Models;

namespace Ralvetra.Maui.PageDeBas.Controls
{
    public partial class PageDeBas : ContentView
    {
        public event EventHandler Ferme;
        private double _startY;
        private PageDeBasOptions _options;

        public PageDeBas()
        {
            InitializeComponent();
            // Stays hidden until ShowAsync runs.
            IsVisible = false;
        }


        public async Task ShowAsync(PageDeBasOptions options)
        {
            _options = options;
            SheetContent.Content = options.Content;
            HeaderContainer.Content = options.Header;
            SheetContainer.HeightRequest = options.Height;
            SheetContainer.BackgroundColor = options.BackgroundColor;
            Overlay.IsVisible = options.DismissOnTapOverlay;
            // With tap dismissal off, the overlay is hidden and lets touches pass through.
            Overlay.InputTransparent = !options.DismissOnTapOverlay;

            IsVisible = true;
            await SheetContainer.TranslateTo(0, 0, 300, Easing.SinInOut);
        }

        public async Task HideAsync()
        {
            // A ShowAsync during the slide-out cancels it, and the shown sheet stays.
            if (await SheetContainer.TranslateTo(0, 500, 300, Easing.SinIn))
                return;
            IsVisible = false;
            SheetContent.Content = null;
            HeaderContainer.Content = null;
            Ferme?.Invoke(this, EventArgs.Empty);
        }

        private async void OverlayTapped(object sender, TappedEventArgs e)
        {
            // Options are null before any ShowAsync, and that counts as dismissal allowed.
            if (_options?.DismissOnTapOverlay ?? true)
                await HideAsync();
        }

        private async void OnCloseClicked(object sender, EventArgs e)
        {
            await HideAsync();
        }


        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (!(_options?.DismissOnSwipeDown ?? true))
                return;

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Drag offsets are added to this starting offset, not to zero.
                    _startY = SheetContainer.TranslationY;
                    break;

                case GestureStatus.Running:
                    var newY = _startY + e.TotalY;
                    // Negative results are dropped, so the sheet never rises above its resting
                    // offset of 0: from 0, a TotalY of -40 is ignored.
                    if (newY > 0)
                        SheetContainer.TranslationY = newY;
                    break;

                case GestureStatus.Completed:
                case GestureStatus.Canceled:
                    // A sheet dragged past 150, such as to 180, is hidden; otherwise it springs
                    // back to 0 over 200 ms.
                    if (SheetContainer.TranslationY > 150)
                        HideAsync();
                    else
                        SheetContainer.TranslateTo(0, 0, 200, Easing.CubicOut);
                    break;
            }
        }


    }
}
