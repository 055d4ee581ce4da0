// Stand-in for Analytics of the Microsoft.AppCenter.Analytics package, which no registry here
// serves. Telemetry is not rebuilt: each event is written to the trace, and nothing is sent.
using System.Diagnostics;

namespace Microsoft.AppCenter.Analytics;

public static class Analytics
{
    public static void TrackEvent(string name) => Trace.WriteLine(name, nameof(Analytics));
}
