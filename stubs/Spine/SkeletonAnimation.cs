// Stand-in for spine-unity's SkeletonAnimation component: a lazily built Skeleton and
// AnimationState from its SkeletonDataAsset, advanced every frame, then UpdateLocal is raised.
using UnityEngine;

namespace Spine.Unity
{
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public interface ISkeletonAnimation
    {
    }

    public class SkeletonAnimation : MonoBehaviour, ISkeletonAnimation
    {
        public SkeletonDataAsset skeletonDataAsset;

        Skeleton skeleton;
        Spine.AnimationState state;

        // Raised each frame after the animation state has advanced.
        public event UpdateBonesDelegate UpdateLocal;

        // Built on first use, so the order of Awake/Start among components never matters.
        public Skeleton Skeleton => skeleton ?? (skeleton = new Skeleton(skeletonDataAsset));
        public Spine.AnimationState AnimationState => state ?? (state = new Spine.AnimationState(skeletonDataAsset));

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
            UpdateLocal?.Invoke(this);
        }
    }
}
