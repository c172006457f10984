using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class let's a grid layout's height expand dynamically. This is because
/// there is currently a bug in the GUI when adjusting size delta with gridlayouts.
/// When the grid layout is forced, it's size timer blinks as it updates itself if
/// update is wrapped in a coroutine. This is the maintainable solution at the moment.
/// </summary>
public class GUIGridHeightOverride : MonoBehaviour
{
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        layoutGroup = GetComponent<GridLayoutGroup>();
    }

    void Update()
    {
        // Runs every frame and sets the height to the grid's preferred height. Width delta is 0,
        // so width follows the anchors.
        if(layoutGroup)
            rectTransform.sizeDelta = new Vector2(0, layoutGroup.preferredHeight);
    }

    private GridLayoutGroup layoutGroup;
    private RectTransform rectTransform;
}
