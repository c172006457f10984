/*
 * Resizes this RectTransform to the content's sizeDelta plus twice its anchored offset, at Start
 * and then each frame unless playing without matchInRealTime.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class MatchContentSize : MonoBehaviour
{
    public RectTransform content;
    public bool matchInRealTime;
    RectTransform rectTransform;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        Update();
        if (!matchInRealTime && Application.isPlaying)
            enabled = false;
    }

    void Update()
    {
        if (content != null)
            rectTransform.sizeDelta = content.sizeDelta + content.anchoredPosition * 2.0f;
    }
}
