// Stand-in for the Spine runtime (Spine, Spine.Unity): a SkeletonGraphic logs the animation set on it; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class AnimationState
    {
        private readonly string owner;

        public AnimationState(string owner)
        {
            this.owner = owner;
        }

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Debug.Log("[spine] " + owner + " track " + trackIndex + ": " + animationName + (loop ? " (loop)" : ""));
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : Graphic
    {
        private Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null) state = new Spine.AnimationState(gameObject.name);
                return state;
            }
        }
    }
}
