// Stand-in for the window that MAUI's platform code opens on a device. No screen is drawn, so it
// carries only the MauiContext made from the app's services, where animations find their manager.
namespace Phone;

sealed class WindowHandler(IMauiContext mauiContext) : IElementHandler
{
    public object PlatformView => null;

    public IElement VirtualView { get; private set; }

    public IMauiContext MauiContext { get; private set; } = mauiContext;

    public void SetMauiContext(IMauiContext context) => MauiContext = context;

    public void SetVirtualView(IElement view) => VirtualView = view;

    // With no screen there is no platform window to bring up to date.
    public void UpdateValue(string property)
    {
    }

    public void Invoke(string command, object args)
    {
    }

    public void DisconnectHandler() => VirtualView = null;
}
