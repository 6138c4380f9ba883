// Stand-in for the Spine runtime's Skeleton and Bone: bones are fixed offsets from the
// placeholder SkeletonDataAsset, mirrored in x while the skeleton is flipped; skins are only named.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        readonly SkeletonDataAsset data;
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        public Skeleton(SkeletonDataAsset data)
        {
            this.data = data;
        }

        public bool FlipX { get; set; }

        // Name of the last skin set, for the host's display.
        public string Skin { get; private set; }

        // Always returns a bone: the listed offset or the origin, the same object for the same name.
        public Bone FindBone(string boneName)
        {
            string key = boneName ?? "";
            if (!bones.TryGetValue(key, out Bone bone))
            {
                Vector2 offset = SkeletonDataAsset.BoneOffset(data, boneName);
                bone = new Bone(this, offset.x, offset.y);
                bones[key] = bone;
            }
            return bone;
        }

        public void SetSkin(string skinName)
        {
            Skin = skinName;
        }

        public void SetSlotsToSetupPose()
        {
        }
    }

    public class Bone
    {
        readonly Skeleton skeleton;
        readonly float x;
        readonly float y;

        internal Bone(Skeleton skeleton, float x, float y)
        {
            this.skeleton = skeleton;
            this.x = x;
            this.y = y;
        }

        public float WorldX => skeleton.FlipX ? -x : x;
        public float WorldY => y;

        // Stored only: nothing is posed here.
        public float Rotation { get; set; }
    }
}
