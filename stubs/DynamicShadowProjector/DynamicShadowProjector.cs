// Plain stand-in for Dynamic Shadow Projector (as this project changed it): the shadow texture
// renderer and the draw target that points it at a character. They keep their size, height and
// targets and render nothing; a fade-out is accepted and shows nothing.
using UnityEngine;

namespace DynamicShadowProjector
{
    public class ShadowTextureRenderer : MonoBehaviour
    {
        public void DoFadeOut(float time)
        {
        }
    }

    public class DrawTargetObject : MonoBehaviour
    {
        public Transform target;

        public Transform LookTarget { get; set; }
        float size, height;
        bool large;

        public ShadowTextureRenderer ShadowRenderer { get { return GetComponent<ShadowTextureRenderer>(); } }

        public void SetSize(float size)
        {
            this.size = size;
        }

        public void SetHeight(float height, bool large)
        {
            this.height = height;
            this.large = large;
        }

        // Picks up the targets; there is no command buffer to build.
        public void Init()
        {
        }

        public void UpdateCommandBuffer()
        {
        }
    }
}
