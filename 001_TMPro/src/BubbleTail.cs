/*
 * Keeps a tail image under the world target of bubbleParent. Each frame it shows the image and
 * moves it to the parent's screen position, and it hides the image when there is no target.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class BubbleTail : MonoBehaviour
{
	public WorldToScreen bubbleParent;
    private RectTransform rectTransform;
    private Vector3 originalPos;

    private Image image;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        originalPos = rectTransform.anchoredPosition;
        image = GetComponent<Image>();
    }

    void Update()
    {
        if (this.bubbleParent.worldParent != null)
        {
            this.image.enabled = true;

            Vector3 screenPosition;

            if (this.bubbleParent.GetScreenPosition(false, out screenPosition))
            {
                rectTransform.position = screenPosition;
            }

            // Restores the original anchored y, so only the horizontal position follows the
            // target.
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, originalPos.y);
        }
        else
        {
            this.image.enabled = false;
        }
    }

}
