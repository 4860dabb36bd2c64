/*
 * Each test builds a fresh PageDeBas inside a ContentPage that has a handler and looks up the
 * control's parts by name. It drives the control through ShowAsync and HideAsync, the service, and
 * simulated taps, clicks and pans. Then it checks the resulting state and whether Ferme was
 * raised. A TaskCompletionSource records Ferme, and Closed waits for it with a timeout.
 */
using System.Reflection;
using Microsoft.Maui.Dispatching;
using Ralvetra.Maui.PageDeBas.Models;
using Ralvetra.Maui.PageDeBas.Services;
using Stubs;

namespace Ralvetra.Maui.PageDeBas.Tests;

// One class, so that the tests sharing DispatcherProvider and PageDeBasService run one at a time.
public class PageDeBasTests
{
    readonly Controls.PageDeBas _pageDeBas;
    readonly Border _sheet;
    /// <summary>
    /// RunContinuationsAsynchronously keeps awaiting test code from running inline inside the Ferme
    /// handler that completes this source.
    /// </summary>
    readonly TaskCompletionSource _ferme = new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// The static constructor runs before the first instance is built, so the dispatcher provider
    /// is in place before any control exists.
    /// </summary>
    static PageDeBasTests() => DispatcherProvider.SetCurrent(new HostDispatcherProvider());

    public PageDeBasTests()
    {
        _pageDeBas = new Controls.PageDeBas();
        // The page itself is discarded. It only gives the control a parent whose handler carries
        // the MauiContext that animations need.
        _ = new ContentPage { Content = _pageDeBas, Handler = new HostHandler() };
        _sheet = Named<Border>("SheetContainer");
        // TrySetResult is used so that a second Ferme leaves the completed source as it is instead
        // of throwing.
        _pageDeBas.Ferme += (_, _) => _ferme.TrySetResult();
    }

    T Named<T>(string name) => (T)_pageDeBas.FindByName(name);

    Task Show(bool dismissOnTapOverlay = true, bool dismissOnSwipeDown = true) =>
        _pageDeBas.ShowAsync(new PageDeBasOptions { DismissOnTapOverlay = dismissOnTapOverlay, DismissOnSwipeDown = dismissOnSwipeDown });

    // True once Ferme is raised; false when two seconds pass without it.
    async Task<bool> Closed() => await Task.WhenAny(_ferme.Task, Task.Delay(2000)) == _ferme.Task;

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task ShowAsync_PutsOptionsInPlace_AndSlidesSheetUp(bool dismissOnTapOverlay)
    {
        var header = new Label();
        var content = new Label();
        // The hidden sheet is expected to start 500 units down. After showing, it should sit at 0,
        // compared to three decimal places.
        Assert.Equal(500, _sheet.TranslationY);

        await _pageDeBas.ShowAsync(new PageDeBasOptions
        {
            Header = header, Content = content, Height = 300, BackgroundColor = Colors.Red, DismissOnTapOverlay = dismissOnTapOverlay,
        });

        Assert.Same(header, Named<ContentPresenter>("HeaderContainer").Content);
        Assert.Same(content, Named<ContentPresenter>("SheetContent").Content);
        Assert.Equal(300, _sheet.HeightRequest);
        Assert.Equal(Colors.Red, _sheet.BackgroundColor);
        Assert.True(_pageDeBas.IsVisible);
        Assert.Equal(0, _sheet.TranslationY, 3);
        var overlay = Named<BoxView>("Overlay");
        // The overlay should be visible exactly when a tap may dismiss, and input-transparent
        // otherwise.
        Assert.Equal(dismissOnTapOverlay, overlay.IsVisible);
        Assert.Equal(!dismissOnTapOverlay, overlay.InputTransparent);
    }

    [Fact]
    public async Task HideAsync_SlidesDownAndClears_ThenRaisesFerme()
    {
        await _pageDeBas.ShowAsync(new PageDeBasOptions { Header = new Label(), Content = new Label() });
        string? atFerme = null;
        // This snapshot is taken at the moment Ferme is raised. Empty presenters format as empty
        // strings, which is what gives the trailing double space in "500 False  ".
        _pageDeBas.Ferme += (_, _) => atFerme = $"{_sheet.TranslationY:0} {_pageDeBas.IsVisible} " +
            $"{Named<ContentPresenter>("HeaderContainer").Content} {Named<ContentPresenter>("SheetContent").Content}";

        await _pageDeBas.HideAsync();

        Assert.Equal("500 False  ", atFerme);
    }

    [Fact]
    public async Task ShowAsync_DuringHide_KeepsTheNewSheet()
    {
        await Show();
        // HideAsync is started but not awaited, so the next ShowAsync runs while the hide is still
        // under way.
        var hide = _pageDeBas.HideAsync();
        var content = new Label();

        await _pageDeBas.ShowAsync(new PageDeBasOptions { Content = content });
        await hide;

        Assert.True(_pageDeBas.IsVisible);
        Assert.Same(content, Named<ContentPresenter>("SheetContent").Content);
        Assert.False(_ferme.Task.IsCompleted);
    }

    [Theory]
    [InlineData(null, true)]
    [InlineData(true, true)]
    [InlineData(false, false)]
    public async Task OverlayTap_ClosesUnlessOptionsForbid(bool? dismissOnTapOverlay, bool closes)
    {
        // For the null case ShowAsync is never called, so the tap reaches the overlay of a sheet
        // that was never shown.
        if (dismissOnTapOverlay is bool dismiss)
            await Show(dismissOnTapOverlay: dismiss);
        var overlay = Named<BoxView>("Overlay");

        // SendTapped is not public, so reflection invokes it with the overlay as the sender and a
        // null parameter.
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(overlay.GestureRecognizers.OfType<TapGestureRecognizer>().Single(), [overlay, null]);

        Assert.Equal(closes, await Closed());
    }

    [Fact]
    public async Task CloseButton_ClosesSheet()
    {
        await Show();

        Named<Button>("CloseButton").SendClicked();

        Assert.True(await Closed());
    }

    [Theory]
    [InlineData(true, 200, true)]
    [InlineData(true, 100, false)]
    [InlineData(false, 200, false)]
    public async Task SwipeDown_FollowsFingerDown_ClosesPast150_ElseSnapsBack(bool dismissOnSwipeDown, double totalY, bool closes)
    {
        await Show(dismissOnSwipeDown: dismissOnSwipeDown);
        // The cast reaches the SendPan methods that raise pan events by hand.
        var pan = (IPanGestureController)_sheet.GestureRecognizers.OfType<PanGestureRecognizer>().Single();

        pan.SendPanStarted(_sheet, 1);
        // An upward drag of 50 is expected to leave the sheet at 0.
        pan.SendPan(_sheet, 0, -50, 1);
        Assert.Equal(0, _sheet.TranslationY, 3);
        // With swiping allowed, the sheet should follow the finger. A total of 200 is past 150, so
        // it closes and ends at 500, while 100 snaps back to 0. With swiping off, the sheet stays
        // at 0.
        pan.SendPan(_sheet, 0, totalY, 1);
        Assert.Equal(dismissOnSwipeDown ? totalY : 0, _sheet.TranslationY, 3);
        pan.SendPanCompleted(_sheet, 1);

        Assert.Equal(closes, await Closed());
        Assert.Equal(closes ? 500 : 0, _sheet.TranslationY, 3);
    }

    [Fact]
    public async Task Service_DoesNothingBeforeInit_ThenShowsAndHidesThatSheet()
    {
        // Before Init, both service calls are expected to return tasks that are already complete
        // and to leave the control hidden.
        Assert.True(PageDeBasService.ShowAsync(new PageDeBasOptions()).IsCompleted);
        Assert.True(PageDeBasService.HideAsync().IsCompleted);
        Assert.False(_pageDeBas.IsVisible);

        PageDeBasService.Init(_pageDeBas);
        await PageDeBasService.ShowAsync(new PageDeBasOptions());
        Assert.True(_pageDeBas.IsVisible);
        await PageDeBasService.HideAsync();

        Assert.True(await Closed());
    }
}
