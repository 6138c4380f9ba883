// Stand-in for spine-unity's SkeletonDataAsset: a blank placeholder for the skeleton data,
// loaded by the host from JSON (System.Text.Json, IncludeFields = true) straight into the public
// fields. It only knows bone offsets, animation lengths and timed event names.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        // Length of every animation the asset does not list.
        internal const float DefaultDuration = 1f;

        // Bone name -> [x, y] offset in skeleton space. Unlisted bones sit at (0, 0).
        public Dictionary<string, float[]> bones;
        // Animation name -> its length and timed events.
        public Dictionary<string, AnimationInfo> animations;

        public class AnimationInfo
        {
            public float duration;
            // Event name -> time in seconds within the animation.
            public Dictionary<string, float> events;
        }

        internal static AnimationInfo FindAnimation(SkeletonDataAsset asset, string animationName)
        {
            if (asset == null || asset.animations == null || animationName == null) return null;
            asset.animations.TryGetValue(animationName, out AnimationInfo info);
            return info;
        }

        internal static Vector2 BoneOffset(SkeletonDataAsset asset, string boneName)
        {
            if (asset == null || asset.bones == null || boneName == null) return Vector2.zero;
            if (!asset.bones.TryGetValue(boneName, out float[] xy) || xy == null) return Vector2.zero;
            return new Vector2(xy.Length > 0 ? xy[0] : 0f, xy.Length > 1 ? xy[1] : 0f);
        }
    }
}
