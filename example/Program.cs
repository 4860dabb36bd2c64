/*
 * Registers a dispatcher provider, wraps a PageDeBas in a ContentPage that has a handler, and
 * passes it to PageDeBasService. It then shows and hides one sheet through the service, printing
 * the sheet's visibility, translation, height and colour after creation, after showing and after
 * hiding.
 */
using Microsoft.Maui.Dispatching;
using Ralvetra.Maui.PageDeBas.Controls;
using Ralvetra.Maui.PageDeBas.Models;
using Ralvetra.Maui.PageDeBas.Services;
using Stubs;

// The host's part: what an app's MAUI platform would give.
DispatcherProvider.SetCurrent(new HostDispatcherProvider());
var pageDeBas = new PageDeBas();
var page = new ContentPage { Content = pageDeBas, Handler = new HostHandler() };

// The lookup returns an object, so the cast throws if "SheetContainer" is not a Border.
var sheet = (Border)pageDeBas.FindByName("SheetContainer");
void Print(string step) => Console.WriteLine(
    $"{step}: visible={pageDeBas.IsVisible} translationY={sheet.TranslationY} height={sheet.HeightRequest} colour={sheet.BackgroundColor?.ToHex()}");

// Init comes before the service calls, since the tests expect those calls to do nothing without
// it.
PageDeBasService.Init(pageDeBas);
pageDeBas.Ferme += (_, _) => Console.WriteLine("Ferme: the sheet closed");
Print("created");

await PageDeBasService.ShowAsync(new PageDeBasOptions
{
    Header = new Label { Text = "Titre" },
    Content = new Label { Text = "Contenu" },
    Height = 300,
    BackgroundColor = Colors.LightBlue,
});
Print("shown");

await PageDeBasService.HideAsync();
Print("hidden");
