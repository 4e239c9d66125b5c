// Stand-in for the Spine skeletal animation runtime (Spine, Spine.Unity). No skeleton is drawn:
// SkeletonAnimation keeps the animation set on it, and bones are found by name in a skeleton
// that places them at its root until moved; every animation takes animationDuration seconds.
using System.Collections.Generic;

namespace Spine
{
    public class Bone
    {
        public readonly string name;
        public float x, y;
        internal Bone(string name) { this.name = name; }
        public float WorldX { get { return x; } }
        public float WorldY { get { return y; } }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        public Bone FindBone(string boneName)
        {
            Bone b;
            if (!bones.TryGetValue(boneName, out b)) bones[boneName] = b = new Bone(boneName);
            return b;
        }
    }
}

namespace Spine.Unity
{
    [UnityEngine.RequireComponent(typeof(UnityEngine.MeshRenderer))]
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public string AnimationName;
        public bool loop;
        public float timeScale = 1f;
        public readonly Spine.Skeleton skeleton = new Spine.Skeleton();
        /// <summary>Stand-in only: how long one pass of any animation of the blank skeleton takes, in seconds.</summary>
        public float animationDuration = 1f;

        public override string Describe() { return string.IsNullOrEmpty(AnimationName) ? null : "spine " + AnimationName; }
    }
}
