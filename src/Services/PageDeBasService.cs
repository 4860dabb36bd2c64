/*
 * Static entry point that forwards show and hide calls to the one PageDeBas instance registered
 * through Init. Until Init runs, both calls do nothing and complete at once.
 */
using Ralvetra.Maui.PageDeBas.Models;

namespace Ralvetra.Maui.PageDeBas.Services
{
    public static class PageDeBasService
    {
        private static Controls.PageDeBas _pageDeBas;

        public static void Init(Controls.PageDeBas pageDeBas)
        {
            // A later Init replaces the earlier instance.
            _pageDeBas = pageDeBas;
        }


        public static async Task ShowAsync(PageDeBasOptions options)
        {
            if (_pageDeBas != null)
            {
                await _pageDeBas.ShowAsync(options);
            }
        }

        public static async Task HideAsync()
        {
            if (_pageDeBas != null)
            {
                await _pageDeBas.HideAsync();
            }
        }
    }
}
