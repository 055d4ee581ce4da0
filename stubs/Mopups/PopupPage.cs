// Stand-in for Mopups.Pages.PopupPage of the Mopups package, which no registry here serves.
// A page that MopupService shows over the current page; the members are those the app calls
// and overrides.
using Mopups.Animations;
using Mopups.Services;

namespace Mopups.Pages;

public class PopupPage : ContentPage
{
    public MoveAnimation Animation { get; set; }

    /// <summary>
    /// A tap outside the popup's content: the popup closes when OnBackgroundClicked answers true.
    /// </summary>
    public async Task SendBackgroundClick()
    {
        if (OnBackgroundClicked())
        {
            await MopupService.Instance.PopAsync();
        }
    }

    protected virtual bool OnBackgroundClicked() => true;

    protected virtual void OnAppearingAnimationEnd()
    {
    }

    protected virtual void OnDisappearingAnimationBegin()
    {
    }

    internal void SendAppearingAnimationEnd() => OnAppearingAnimationEnd();

    internal void SendDisappearingAnimationBegin() => OnDisappearingAnimationBegin();
}
