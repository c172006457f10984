/*
 * Wraps a highlighter component, finding or adding one on Awake. It turns the highlight on either
 * flashing between two colours at flashingFrequency or constant in startColor, and can turn it
 * off.
 */
using UnityEngine;

public class InteractiveObjectHighlighter : MonoBehaviour 
{
	public bool flash = false;

	public HighlightingSystem.Highlighter h;
	public Color startColor=Color.yellow;
	public Color endColor=Color.yellow;
	public float flashingFrequency=2f;
	
	protected void Awake() 
	{
		if(h == null)
		{
			h = GetComponent<HighlightingSystem.Highlighter>();
		}

		if(h == null)
		{
			h = gameObject.AddComponent<HighlightingSystem.Highlighter>();
		}
	}
	
	public void HighlightOn()
	{
		if(flash)
		{
			h.FlashingOn(startColor, endColor, flashingFrequency);
		}
		else
		{
			h.ConstantOn(startColor);
		}
	}
	
	public void HighlightOff()
	{
		h.Off();
	}
}
