// Stand-in for spine-unity's WaitForSpineAnimationComplete: a coroutine yield that waits until
// the given track entry is complete (a null entry does not wait).
using UnityEngine;

namespace Spine.Unity
{
    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        readonly TrackEntry entry;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            entry = trackEntry;
        }

        public override bool keepWaiting => entry != null && !entry.IsComplete;
    }
}
