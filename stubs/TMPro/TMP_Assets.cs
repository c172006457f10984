// Plain stand-in for TextMeshPro (TMPro): the font and sprite assets, and the inline graphic
// manager that shows a text's sprites. They hold what is set on them and render nothing.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_SpriteAsset : ScriptableObject
    {
    }

    public class InlineGraphicManager : MonoBehaviour
    {
        // Takes up a changed sprite asset; nothing is drawn here, so there is nothing to rebuild.
        public void UpdateSpriteAsset()
        {
        }
    }
}
