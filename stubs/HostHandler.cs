// Stand-in for the handler that an app's MAUI platform gives the page holding the sheet: its
// platform view is a plain object, and its MauiContext hands out MAUI's own AnimationManager over
// MAUI's own Ticker, so TranslateTo runs frame by frame through MAUI's classes.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Handlers;

namespace Stubs;

public class HostHandler : ViewHandler<IView, object>
{
    public HostHandler() : base(new PropertyMapper<IView>())
    {
        var services = new ServiceCollection()
            .AddSingleton<IAnimationManager>(new AnimationManager(new Ticker()))
            .BuildServiceProvider();
        SetMauiContext(new MauiContext(services));
    }

    protected override object CreatePlatformView() => new();
}
