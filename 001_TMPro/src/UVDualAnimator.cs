/*
 * Scrolls a renderer's main texture offset every frame, and the detail albedo offset when its
 * speed is non-zero, starting from the offsets the material already has and keeping each offset
 * wrapped into 0 to 1.
 */
using UnityEngine;

public class UVDualAnimator : MonoBehaviour 
{
	public Renderer renderer;
	private const string secondaryTexture		= "_DetailAlbedoMap";
	private Material material;
	
	//Primary Texture
	public Vector2 uvOffsetSpeed1;
	private Vector2 currentOffset1;

	//Secondary Texture	
	public Vector2 uvOffsetSpeed2;
	private Vector2 currentOffset2;
	
	private void Start()
	{
		material 					= renderer.material;

		currentOffset1				= material.mainTextureOffset;	
		currentOffset2 				= material.GetTextureOffset(secondaryTexture);
	}
	
	private void Update () 
	{
		currentOffset1				+= uvOffsetSpeed1 * Time.deltaTime;
							
		currentOffset1				= CycleVector2(currentOffset1);
		
		material.mainTextureOffset	= currentOffset1;

		if(uvOffsetSpeed2 != Vector2.zero)
		{
			currentOffset2				+= uvOffsetSpeed2 * Time.deltaTime;
								
			currentOffset2				= CycleVector2(currentOffset2);
			
			material.SetTextureOffset(secondaryTexture, currentOffset2);
		}		
	}
	
	private Vector2 CycleVector2(Vector2 value)
	{					
		value.x							= CycleValue(value.x);
		value.y							= CycleValue(value.y);
		
		return value;
	}
	
	/// <summary>
	/// Wraps by dropping the whole part: 1.3 becomes 0.3, and -1.3 becomes 1 - 0.3 = 0.7; values
	/// from 0 to 1 pass unchanged.
	/// </summary>
	private float CycleValue(float value)
	{
		if(value < 0.0f)
		{
			return 1.0f - ((int)value - value);
		}
		
		if(value > 1.0f)
		{
			return (value - (int)value);
		}
		
		return value;
	}

}
