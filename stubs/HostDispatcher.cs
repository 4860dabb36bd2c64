// Stand-in for the UI-thread dispatcher that an app's MAUI platform gives: no MAUI platform runs
// here, so work runs at once on the calling thread. Hand it to DispatcherProvider.SetCurrent
// before any control is created.
using Microsoft.Maui.Dispatching;

namespace Stubs;

public class HostDispatcherProvider : IDispatcherProvider
{
    readonly HostDispatcher _dispatcher = new();

    public IDispatcher? GetForCurrentThread() => _dispatcher;
}

public class HostDispatcher : IDispatcher
{
    public bool IsDispatchRequired => false;

    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action) => throw new NotSupportedException();

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
}
