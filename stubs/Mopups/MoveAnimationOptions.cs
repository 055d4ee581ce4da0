// Stand-in for Mopups.Enums.MoveAnimationOptions of the Mopups package, which no registry here
// serves: the side a popup moves in from and out to.
namespace Mopups.Enums;

public enum MoveAnimationOptions
{
    Left
}
