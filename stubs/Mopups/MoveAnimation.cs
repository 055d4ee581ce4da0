// Stand-in for Mopups.Animations.MoveAnimation of the Mopups package, which no registry here
// serves. Nothing is drawn, so only the durations count: MopupService waits them out between a
// popup's appearing and the end of its animation, and before it disappears.
using Mopups.Enums;

namespace Mopups.Animations;

public class MoveAnimation
{
    public MoveAnimation(MoveAnimationOptions positionIn, MoveAnimationOptions positionOut)
    {
    }

    public uint DurationIn { get; set; }

    public uint DurationOut { get; set; }
}
