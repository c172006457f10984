/*
 * Tweens a light's color, intensity or both with iTween, and saves the final values rather than
 * the in-between ones. ActivateLight records each tween's target in endColor or endIntensity.
 * GetHash stores only the fields that are set. LoadState writes the saved values straight onto the
 * light and back into those fields, so a reload shows the end of the transition at once.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;

[RequireComponent (typeof (Light))]
public class ActionLightObject : ActionBaseObject {
	
	/// <summary>
	/// These stay null until a tween is started or a value is loaded, and a null field is left out
	/// of the saved hash.
	/// </summary>
	private Color? endColor;
	private float? endIntensity;
    private Light light;

    /**
     * Activate light with tween type, transition to and from color
     * and intensity loop or once.
     */
    public void ActivateLight(ActionLight.LightType lightType,
							  ActionLight.TweenType tweenType,
							  Color toColor,
							  float toIntensity,
							  Color fromColor,
							  float fromIntensity,
							  float time) {
        // Cached because IntensityTo and IntensityUpdate read this field. The Color type tweens
        // color only, Intesity tweens intensity only, and any other type tweens both.
        light = GetComponent<Light>();

		if(tweenType == ActionLight.TweenType.From) {
			if(lightType != ActionLight.LightType.Intesity) {
				// iTween's ColorFrom animates from the given color back to the light's present
				// color, so the present color is the end value to save.
				endColor = light.color;
				ColorFrom(fromColor, time);
			}
			if(lightType != ActionLight.LightType.Color) {
				endIntensity = fromIntensity;
				IntensityTo(fromIntensity, time);
			}
		} else if(tweenType == ActionLight.TweenType.To) {
			if(lightType != ActionLight.LightType.Intesity) {
				endColor = toColor;
				ColorTo(toColor, time);
			}
			if(lightType != ActionLight.LightType.Color) {
				endIntensity = toIntensity;
				IntensityTo(toIntensity, time);
			}
		} else if(tweenType == ActionLight.TweenType.FromTo) {
			// FromTo first snaps the light to the start values, so the tweens begin there whatever
			// the light showed before.
			if(lightType != ActionLight.LightType.Intesity) {
				light.color = fromColor;
				endColor = toColor;
				ColorTo(toColor, time);
			}
			if(lightType != ActionLight.LightType.Color) {
				light.intensity = fromIntensity;
				endIntensity = toIntensity;
				IntensityTo(toIntensity, time);
			}
		}

		SaveState();
    }

    private void ColorFrom(Color color, float time) {
        iTween.ColorFrom(gameObject, iTween.Hash(iTween.TweenArgument.Time, time,
                                                 iTween.TweenArgument.EaseType, iTween.EaseType.linear,
                                                 iTween.TweenArgument.Color, color));
    }

    private void ColorTo(Color color, float time) {
        iTween.ColorTo(gameObject, iTween.Hash(iTween.TweenArgument.Time, time,
                                               iTween.TweenArgument.EaseType, iTween.EaseType.linear,
                                               iTween.TweenArgument.Color, color));
    }

    private void IntensityTo(float intensity, float time) {
        // iTween calls IntensityUpdate by name on each step, so renaming that method stops the
        // intensity from changing.
        iTween.ValueTo(gameObject, iTween.Hash(iTween.TweenArgument.Time, time,
                                               iTween.TweenArgument.EaseType, iTween.EaseType.linear,
                                               iTween.TweenArgument.From, light.intensity,
                                               iTween.TweenArgument.To, intensity,
                                               iTween.TweenArgument.OnUpdate, "IntensityUpdate"));
    }

    private void IntensityUpdate(float intensity) {
        light.intensity = intensity;
    }

    /**
     * Load light state.
     */
    public override void LoadState() {
        Hashtable state = GetSavedHash();

		if(state != null) {
	        Light light = GetComponent<Light>();
			
			if(state.ContainsKey("Color")) {
				Color color = (Color)state["Color"];
	            light.color = color;
				endColor = color;
			}
			
			if(state.ContainsKey("Intensity")) {
				float intensity = (float)state["Intensity"];
				light.intensity = intensity;
				endIntensity = intensity;
			}
        }
    }

    protected override Hashtable GetHash() {
        Hashtable hash = new Hashtable();
		
		if(endColor.HasValue) {
			// Adding a nullable that has a value boxes the Color itself, which is why LoadState
			// can unbox it with a plain cast.
			hash.Add("Color", endColor);
		}
		
		if(endIntensity.HasValue) {
			hash.Add("Intensity", endIntensity);
		}
		
		return hash;
    }
}
