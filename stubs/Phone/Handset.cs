// Stand-in for the phone: what MAUI's platform code does for the app on a device and the portable
// build lacks, and the touches that MAUI keeps internal.
using System.Reflection;
using HarmonyLib;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Mopups.Services;

namespace Phone;

public static class Handset
{
    private static readonly MainLoop _mainLoop = new();
    private static readonly MethodInfo _sendTapped =
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance);
    private static bool _started;

    /// <summary>
    /// Gives MAUI the main thread and the phone's answers; a second call does nothing.
    /// </summary>
    public static void Start()
    {
        if (_started)
        {
            return;
        }

        _started = true;
        DispatcherProvider.SetCurrent(_mainLoop);
        DependencyService.Register<IFontNamedSizeService, FontSizes>();
        new Harmony(nameof(Handset)).Patch(
            AccessTools.Method(typeof(Permissions.BasePlatformPermission), nameof(Permissions.BasePlatformPermission.CheckStatusAsync)),
            prefix: new HarmonyMethod(typeof(PermissionAnswer), nameof(PermissionAnswer.Granted)));
        SetDefault(typeof(VersionTracking), DispatchProxy.Create<IVersionTracking, VersionAnswers>());
        SetDefault(typeof(Share), DispatchProxy.Create<IShare, ShareSheet>());
    }

    /// <summary>
    /// Runs body on the calling thread, which becomes the main thread until body's task ends.
    /// </summary>
    public static void Run(Func<Task> body) => _mainLoop.Run(body);

    /// <summary>
    /// Opens the app's window as the phone does when the app starts, showing the content of its
    /// Shell's current section.
    /// </summary>
    public static Window OpenWindow(MauiApp mauiApp)
    {
        var application = mauiApp.Services.GetRequiredService<IApplication>();
        var window = (Window)application.CreateWindow(null);
        window.Handler = new WindowHandler(new MauiContext(mauiApp.Services));
        if (window.Page is Shell shell)
        {
            ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        }

        return window;
    }

    /// <summary>
    /// A tap on view, through its TapGestureRecognizers.
    /// </summary>
    public static void Tap(View view)
    {
        foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>())
        {
            _sendTapped.Invoke(recognizer, [view, null]);
        }
    }

    /// <summary>
    /// The views the phone draws for the items of a list, each made from its template and bound
    /// to its item.
    /// </summary>
    public static List<View> ItemViews(ItemsView list) => list.ItemsSource.Cast<object>().Select(item =>
    {
        var view = (View)list.ItemTemplate.CreateContent();
        view.BindingContext = item;
        view.Parent = list;
        return view;
    }).ToList();

    /// <summary>
    /// A tap outside the top popup's content.
    /// </summary>
    public static Task TapOutside() => MopupService.Instance.PopupStack[^1].SendBackgroundClick();

    /// <summary>
    /// The back key: the top popup gets it and closes unless it handles it, else the window's page.
    /// </summary>
    public static async Task Back()
    {
        var popups = MopupService.Instance.PopupStack;
        if (popups.Count == 0)
        {
            Application.Current.Windows[0].Page.SendBackButtonPressed();
        }
        else if (!popups[^1].SendBackButtonPressed())
        {
            await MopupService.Instance.PopAsync();
        }
    }

    private static void SetDefault(Type type, object implementation) =>
        type.GetMethod("SetDefault", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, [implementation]);
}
