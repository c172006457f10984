/*
 * Pulses the alpha of one material colour property between minAlphaValue and maxAlphaValue on a
 * sine; Awake disables it without a renderer or a positive time.
 */
using UnityEngine;

public class OscillatingMaterial : MonoBehaviour {

	public Renderer 						renderer;
	
	public string 							colorProperty;

	[Range (0.0f, 1.0f)]
	public float 							minAlphaValue;

	[Range (0.0f, 1.0f)]
	public float 							maxAlphaValue 					= 1.0f;
	
	public float							time 							= 1.0f;
	
	private void Awake()
	{

		if(time <= 0.0f || !renderer)
		{
			enabled 							= false;
		}
	}	
	
	void Update () 
	{
		float offset						= (maxAlphaValue - minAlphaValue) / 2.0f;
		
		// With min 0, max 1 and time 1 this is 4, so one full pulse takes about 1.57 seconds.
		float interval						= (maxAlphaValue - minAlphaValue) * 2.0f / (time / 2.0f);
		
		float sin 							= Mathf.Sin(Time.time * interval) * offset + (offset + minAlphaValue);
		
		Color color							= renderer.material.GetColor(colorProperty);
		
		color.a								= sin;
		
		renderer.material.SetColor(colorProperty, color);
	}
}
