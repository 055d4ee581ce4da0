// Stand-in for CrossStoreReview of the Plugin.StoreReview package, which no registry here serves.
// The store's review prompt is not rebuilt: a request is counted and written to the trace, and
// no store is asked.
using System.Diagnostics;

namespace Plugin.StoreReview;

public static class CrossStoreReview
{
    public static StoreReview Current { get; } = new();
}

public class StoreReview
{
    public int RequestCount { get; private set; }

    public Task RequestReview(bool testMode)
    {
        RequestCount++;
        Trace.WriteLine($"Store review requested (test mode: {testMode})");
        return Task.CompletedTask;
    }
}
