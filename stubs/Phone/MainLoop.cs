// Stand-in for the phone's main thread, which MAUI's platform code gives the app on a device.
// Work is queued and run in order on the thread that calls Run: it is MAUI's dispatcher for every
// thread, and the SynchronizationContext that the app's awaits come back to.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Phone;

sealed class MainLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    private readonly BlockingCollection<Action> _queue = [];
    private Thread _thread;

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action)
    {
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action), TaskScheduler.Default);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new MainLoopTimer(this);

    public IDispatcher GetForCurrentThread() => this;

    public override void Post(SendOrPostCallback callback, object state) => Dispatch(() => callback(state));

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>
    /// Makes the calling thread the main thread and runs the queued work on it until the task of
    /// body ends; an exception thrown by queued work, such as one from an async void handler,
    /// ends the run as it would crash the app.
    /// </summary>
    public void Run(Func<Task> body)
    {
        var previous = Current;
        _thread = Thread.CurrentThread;
        SetSynchronizationContext(this);
        try
        {
            var task = body();
            task.ContinueWith(_ => Dispatch(() => { }), TaskScheduler.Default);
            while (!task.IsCompleted)
            {
                _queue.Take()();
            }

            task.GetAwaiter().GetResult();
        }
        finally
        {
            SetSynchronizationContext(previous);
        }
    }
}

sealed class MainLoopTimer(MainLoop mainLoop) : IDispatcherTimer
{
    private Timer _timer;

    public TimeSpan Interval { get; set; }

    public bool IsRepeating { get; set; } = true;

    public bool IsRunning => _timer != null;

    public event EventHandler Tick;

    public void Start() => _timer ??= new Timer(_ => mainLoop.Dispatch(OnTick), null, Interval, Interval);

    public void Stop()
    {
        _timer?.Dispose();
        _timer = null;
    }

    private void OnTick()
    {
        if (!IsRunning)
        {
            return;
        }

        if (!IsRepeating)
        {
            Stop();
        }

        Tick?.Invoke(this, EventArgs.Empty);
    }
}
