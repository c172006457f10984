/*
 * Drives the visible length of a bar image from a value. The value is either a 0–1 fraction of the
 * bar's full width or, when nonScalarValue is set, a multiplier of the sprite's width. The full
 * width is captured in Awake, so value and Scale depend on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A utility class for adding interesting bars to the GUI.
/// </summary>
public class GUIFillBar : MonoBehaviour
{
    public Image barImage;
    public bool nonScalarValue;

    private Rect fullRect;
    private Rect originalFullRect;
    private RectTransform barRect;

    private float _value = 1;

    public float value
    {
        get
        {
            return _value;
        }
        set
        {
            if (nonScalarValue)
            {
                _value = value;

                // The width is the sprite's bound width times 100 times the value: a sprite 2
                // units wide with value 3 gives a width of 600.
                float spriteScale = barImage.sprite.bounds.size.x * 100;
                Vector2 newSize = new Vector2(_value * spriteScale, fullRect.height);
                barRect.sizeDelta = newSize;
            }
            else
            {
                _value = Mathf.Clamp(value, 0, 1);

                if (barImage.type == Image.Type.Filled)
                {
                    barImage.fillAmount = _value;
                }
                else
                {
                    // Non-filled images shrink instead: a value of 0.5 on a bar 200 wide sets the
                    // width to 100.
                    barRect.sizeDelta = new Vector2(fullRect.width * _value, fullRect.height);
                }
            }
        }
    }

    public float Scale
    {
        get
        {
            return fullRect.width / originalFullRect.width;
        }
        set
        {
            // Scale 2 on a bar originally 150 wide sets the max width to 300; reading Scale back
            // then gives 2.
            SetMaxSize(originalFullRect.width * value);
        }
    }

    void Awake()
    {
        barRect = barImage.gameObject.GetComponent<RectTransform>();
        fullRect = new Rect(barRect.rect);
        originalFullRect = new Rect(fullRect);
    }

    public void SetMaxSize(float newSize)
    {
        fullRect.width = newSize;
        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 size = rectTransform.sizeDelta;
        size.x = newSize;
        rectTransform.sizeDelta = size;
    }
}
