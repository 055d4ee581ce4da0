// Stand-in for Mopups.Services.MopupService of the Mopups package, which no registry here
// serves: a stack of popups, each shown over the window's page and parented there, so that its
// resources, bindings and animations resolve as on the phone.
using Mopups.Pages;

namespace Mopups.Services;

public class MopupService
{
    private readonly List<PopupPage> _popupStack = [];

    public static MopupService Instance { get; } = new();

    public IReadOnlyList<PopupPage> PopupStack => _popupStack;

    public async Task PushAsync(PopupPage page)
    {
        page.Parent = Application.Current.Windows[0].Page;
        _popupStack.Add(page);
        page.SendAppearing();
        await Task.Delay((int)(page.Animation?.DurationIn ?? 0));
        // A popup closed while it was still moving in never ends that animation.
        if (_popupStack.Contains(page))
        {
            page.SendAppearingAnimationEnd();
        }
    }

    public async Task PopAsync()
    {
        var page = _popupStack[^1];
        _popupStack.Remove(page);
        page.SendDisappearingAnimationBegin();
        await Task.Delay((int)(page.Animation?.DurationOut ?? 0));
        page.SendDisappearing();
        page.Parent = null;
    }

    public async Task PopAllAsync()
    {
        while (_popupStack.Count > 0)
        {
            await PopAsync();
        }
    }
}
