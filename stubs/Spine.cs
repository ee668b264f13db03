// Stand-in for the skeletal animation plug-in (Spine.Unity): the skeleton component and its data asset,
// holding the state the scripts set. Nothing is animated or drawn.
namespace Spine
{
    public class Skeleton
    {
        public float R = 1, G = 1, B = 1;
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object { }

    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string AnimationName;
        public bool loop;
        public float timeScale = 1;
        public Skeleton skeleton;

        /// <summary>Builds the skeleton anew from the data asset.</summary>
        public void Reset()
        {
            skeleton = skeletonDataAsset == null ? null : new Skeleton();
        }
    }
}
