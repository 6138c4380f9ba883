// Stand-in for UnityEngine.EventSystems: empty, only so the scripts' using line compiles.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
    }
}
