// Stand-in for the banner view of the Plugin.MauiMTAdmob package, which no registry here serves.
// An ad service is not rebuilt: this is a plain view that holds the ad unit id it is given and
// shows nothing.
namespace Plugin.MauiMTAdmob.Controls;

public class MTAdView : View
{
    public static readonly BindableProperty AdsIdProperty =
        BindableProperty.Create(nameof(AdsId), typeof(string), typeof(MTAdView), string.Empty);

    public string AdsId
    {
        get => (string)GetValue(AdsIdProperty);
        set => SetValue(AdsIdProperty, value);
    }
}
