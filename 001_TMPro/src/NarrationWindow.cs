/*
 * Shows a timed narration caption and removes it afterwards. Init places and sizes the window,
 * hands the selection to its TextLocalizer, and starts a fade-in. It then either auto-types the
 * text or goes straight to CompleteText. CompleteText waits for the fade-in plus the display time
 * and then fades out. When the fade-out completes, the complete handler is invoked once and the
 * GameObject is destroyed. Cancel skips the remaining wait and finishes at once.
 */
using UnityEngine;
using System;
using System.Collections;
using TMPro;
using UnityEngine.Serialization;

public class NarrationWindow : MonoBehaviour
{
    [SerializeField]
    private TextLocalizer m_localizer       = null;
    [SerializeField]
    private TextMeshProUGUI m_text          = null;

    [SerializeField]
    private CanvasGroup m_canvas            = null;
    [SerializeField]
    private RectTransform m_canvasTransform = null;
    [SerializeField]
    private RectTransform m_textTransform;

    private Action        m_completeEvent;
    
    private float         m_delayTime;
    private float         m_fadeTime;
    private float         m_fadeOutTime;
    
    private bool m_finished;
    
    public void Init(Vector2 screenPosition,
                     float   width,
                     LocalizationSelection localization,
                     bool    autoType,
                     float   autoTypeSpeed,
                     float   time,
                     float   fadeTime,         
                     float   fadeOutTime,
                     Action  completeHandler)
    {
        m_canvasTransform.anchoredPosition = screenPosition;
        // Only the text width changes; the height stays as authored.
        m_textTransform.sizeDelta = new Vector2(width, m_textTransform.sizeDelta.y); 
        
        m_completeEvent = completeHandler;
        
        m_delayTime   = time;
        m_fadeTime    = fadeTime;
        m_fadeOutTime = fadeOutTime;

        m_localizer.SetLocalization(localization);
        
        m_canvas.FadeIn(m_fadeTime);

        if (autoType)
        {
            // The typer takes seconds per character, so a speed of 20 gives a 0.05 s interval.
            // CompleteText runs when typing ends.
            TMP_AutoTyper.AutoTypeText(m_text, 1f / autoTypeSpeed, null, CompleteText, null);
        }
        else
        {
            CompleteText();
        }
    }

    private void CompleteText()
    {
        // The wait covers the fade-in as well as the display time. For example, a fadeTime of 0.5
        // and a time of 2 start the fade-out 2.5 s after this call.
        StartCoroutine( DelayFadeOut(m_fadeTime + m_delayTime) );
    }
    
    /// <summary>
    /// The parameter hides the field of the same name; it holds the summed wait passed in by
    /// CompleteText.
    /// </summary>
    private IEnumerator DelayFadeOut(float m_delayTime)
    {
        yield return new WaitForSeconds(m_delayTime);
        
        m_canvas.FadeOut(m_fadeOutTime, FadeOutCompleted);
    }

    private void FadeOutCompleted()
    {
        // Both the fade-out callback and Cancel can arrive here; the flag makes the handler and
        // Destroy run only once. Unity defers Destroy until the end of the frame, so setting the
        // flag afterwards still takes effect.
        if (!m_finished)
        {
            if (m_completeEvent != null)
            {
                m_completeEvent();
            }
        
            Destroy(gameObject);
            
            m_finished = true;
        }
    }
    
    public void Cancel()
    {
        if (!m_finished)
        {
            // Stops a pending DelayFadeOut so it cannot begin a fade-out after the window has
            // finished.
            StopAllCoroutines();
            
            FadeOutCompleted();
        }
    }
}
