using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Full-screen overlay. In means clear with the image disabled, Out means fully covered (alpha 1).
/// </summary>
public class FadeCamera : MonoBehaviour
{
	public RawImage m_fadeImage;

	private State state = State.In;

	public Color defaultColor = Color.black;
	public float defaultTime;

	private Color color;
	
	private CameraEffectsManager.EffectFinished fadeInDone;
	private CameraEffectsManager.EffectFinished fadeOutDone;
	
	private float alphaValue = 0f;


	private enum State
	{
		In,
		Fade_Out,
		Out,
		Fade_In
	}
	
	void Awake()
	{
		m_fadeImage.color = defaultColor;
		SetFadedOut();

	}
	
	private void SetFadedOut()
	{
		OnSetAlpha(0);
	}
	
	public void FadeInScreen()
	{
		FadeInScreen(defaultTime);
	}
	
	public void FadeInScreen(float duration)
	{
		FadeInScreen(duration, defaultColor);
	}
	
	public void FadeInScreen(float duration, Color color)
	{
		FadeInScreen(duration, color, null);
	}
	
	public void FadeInScreen(CameraEffectsManager.EffectFinished fadeInDoneCallback)
	{
		FadeInScreen(defaultTime, defaultColor, fadeInDoneCallback);
	}
	
	public void FadeInScreen(float duration, CameraEffectsManager.EffectFinished fadeInDoneCallback)
	{
		FadeInScreen(duration, defaultColor, fadeInDoneCallback);
	}
	
	public void FadeInScreen(float duration, Color color, CameraEffectsManager.EffectFinished fadeInDoneCallback)
	{
		// The callback is queued before the state check. If already In it fires at once, and
		// mid-fade it waits for the running fade.
		fadeInDone += fadeInDoneCallback;
		
		// Stop Fade out... needed to avoid the Flashing that can occur with making the > 0 prior fade in
		if (state == State.Fade_Out)
		{
			// This fires the pending fade-out callbacks and sets state to Out, so the branch below
			// starts the fade in from the current alpha.
			StopFadeOut();
		}
		
		if (state == State.Out)
		{
			SetColor(color);
			state = State.Fade_In;
			GameManager.SocialManager.Loading();
			// The tween starts from alphaValue, so an interrupted fade resumes from its partial
			// opacity, e.g. 0.6 down to 0. The method names are passed as strings, so renaming
			// them breaks the tween silently.
			iTween.ValueTo(gameObject, iTween.Hash(iTween.TweenArgument.From, alphaValue, 
			                                       iTween.TweenArgument.To, 0f,
			                                       iTween.TweenArgument.Time, duration,
			                                       iTween.TweenArgument.OnUpdate, "OnSetAlpha",
			                                       iTween.TweenArgument.OnComplete, "FadeInDone"));
		}
		else if (state == State.Fade_In)
		{
			// In the case that we are mid fade in, we take onto the callback list, but let the fade continue
		}
		else if (state == State.In)
		{
			DoFadeInDone();
		}
	}
	
	public void FadeOutScreen()
	{
		FadeOutScreen(defaultTime);
	}
	
	public void FadeOutScreen(float duration)
	{
		FadeOutScreen(duration, defaultColor);
	}
	
	public void FadeOutScreen(float duration, Color color)
	{
		FadeOutScreen(duration, color, null);
	}
	
	public void FadeOutScreen(CameraEffectsManager.EffectFinished fadeOutDoneCallback)
	{
		FadeOutScreen(defaultTime, defaultColor, fadeOutDoneCallback);
	}
	
	public void FadeOutScreen(float duration, CameraEffectsManager.EffectFinished fadeOutDoneCallback)
	{
		FadeOutScreen(duration, defaultColor, fadeOutDoneCallback);
	}
	
	public void FadeOutScreen(float duration, Color color, CameraEffectsManager.EffectFinished fadeOutDoneCallback)
	{
		fadeOutDone += fadeOutDoneCallback;
		
		if (state == State.Fade_In)
		{
			StopFadeIn();
		}
		
		if (state == State.In)
		{
			state = State.Fade_Out;
			// The image is disabled once fully In, so it must be re-enabled before fading out.
			m_fadeImage.enabled = true;
			SetColor(color);
			GameManager.SocialManager.Loading();
			iTween.ValueTo(gameObject, iTween.Hash(iTween.TweenArgument.From, alphaValue, 
			                                       iTween.TweenArgument.To, 1f,
			                                       iTween.TweenArgument.Time, duration,
			                                       iTween.TweenArgument.OnUpdate, "OnSetAlpha",
			                                       iTween.TweenArgument.OnComplete, "FadeOutDone"));
		}
		else if (state == State.Fade_Out)
		{
			// In the case that we are mid fade out, we take onto the callback list, but let the fade continue
		}
		else if (state == State.Out)
		{
			DoFadeOutDone();
		}
	}
	
	private void StopFadeIn()
	{
		iTween.Stop(gameObject);
		DoFadeInDone();
	}
	
	private void StopFadeOut()
	{
		iTween.Stop(gameObject);
		DoFadeOutDone();
	}
	
	private void FadeOutDone()
	{
		StartCoroutine(LateFadeOutDone());
	}
	
	private IEnumerator LateFadeOutDone()
	{
		// LateFadeOutDone ensures that every object subscribed to the fades OnComplete event is hit prior to our COMPLETE flag
		// This is in the case that something was added within the subscribed callback
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// This guard skips completion if another fade changed state during the two-frame wait, so
		// callbacks never fire twice.
		if (state == State.Fade_Out)
		{
			DoFadeOutDone();
		}
	}
	
	private void DoFadeOutDone()
	{
		state = State.Out;
		FoM_GarbageCollector.Collect();
		
		GameManager.SocialManager.LoadingComplete();
		
		if(fadeOutDone != null)
		{
			// The list is copied and cleared before invoking, so callbacks that start a new fade
			// register on a fresh list and are neither lost nor re-fired here.
			CameraEffectsManager.EffectFinished fadeOutDone = this.fadeOutDone;
			this.fadeOutDone = null;
			// fade out done completed
			fadeOutDone();
		}
	}
	
	private void FadeInDone()
	{
		StartCoroutine(LateFadeInDone());
	}
	
	private IEnumerator LateFadeInDone()
	{
		// LateFadeInDone ensures that every object subscribed to the fades OnComplete event is hit prior to our COMPLETE flag
		// This is in the case that something was added within the subscribed callback
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if (state == State.Fade_In)
		{
			DoFadeInDone();
		}
	}
	
	private void DoFadeInDone()
	{
		state = State.In;
		m_fadeImage.enabled = false;
		
		GameManager.SocialManager.LoadingComplete();
		
		if(fadeInDone != null)
		{
			CameraEffectsManager.EffectFinished fadeInDone = this.fadeInDone;
			this.fadeInDone = null;
			// fade in done completed
			fadeInDone();
		}
	}

	
	private void OnSetAlpha(float value)
	{
		alphaValue = value;

	    Color color = m_fadeImage.color;
	    color.a = alphaValue;
		m_fadeImage.color = color;
    }
	
	private void SetColor(Color color)
	{
		this.color = color;

		// Only the hue changes and the current alpha is kept, so switching colour never jumps the
		// opacity.
		color.a = alphaValue;
		m_fadeImage.color = color;
	}
}
