// Stand-ins for what the phone answers through MAUI Essentials, whose portable build throws:
// the storage permissions are granted, the version is the app assembly's, and the share sheet
// prints what is shared.
using System.Reflection;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace Phone;

public class VersionAnswers : DispatchProxy
{
    protected override object Invoke(MethodInfo method, object[] args)
    {
        var version = Application.Current.GetType().Assembly.GetName().Version;
        return method.Name switch
        {
            "get_CurrentVersion" => version.ToString(3),
            "get_CurrentBuild" => version.Revision.ToString(),
            _ => throw new NotSupportedException($"The phone stand-in does not answer {method.Name}.")
        };
    }
}

public class ShareSheet : DispatchProxy
{
    /// <summary>
    /// The last text handed to the share sheet.
    /// </summary>
    public static ShareTextRequest LastShared { get; private set; }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        LastShared = (ShareTextRequest)args[0];
        Console.WriteLine($"Share sheet: {LastShared.Title} {LastShared.Uri}");
        return Task.CompletedTask;
    }
}

static class PermissionAnswer
{
    public static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }
}
