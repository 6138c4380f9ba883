// Stand-in for the SimpleSideMenu package: empty, only so the scripts' using line compiles.
namespace DanielLochner.Assets.SimpleSideMenu
{
    public class SimpleSideMenu
    {
    }
}
