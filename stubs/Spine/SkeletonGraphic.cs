// Stand-in for spine-unity's SkeletonGraphic (UI) component: a lazily built AnimationState from
// its SkeletonDataAsset, advanced every frame.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        Spine.AnimationState state;

        public Spine.AnimationState AnimationState => state ?? (state = new Spine.AnimationState(skeletonDataAsset));

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
