/*
 * Plays the end credits under a solid pause: after one second the canvas fades in and the main
 * roller tweens to its target, then the end roller tweens and, m_endDelay seconds later, the
 * credits end. Separately, once m_inputDelay seconds pass, Action or Start can skip to the end.
 * Ending fades the screen out; with a completion handler from SetManuallyOpened the handler runs
 * and the object is destroyed, otherwise music stops and the game resets.
 */
using System.Collections;
using UnityEngine;

public class CreditsRoller : MonoBehaviour
{
    [SerializeField]
    CanvasGroup m_mainCanvas;

    [SerializeField]
    Vector3 m_toPosition;

    [SerializeField]
    iTween.EaseType m_easeType;

    [SerializeField]
    float m_speed;
    [SerializeField]
    float m_delay;
    [SerializeField]
    float m_inputDelay;

    [SerializeField]
    GameObject m_mainRoller;

    [SerializeField]
    GameObject m_endRoller;
    [SerializeField]
    iTween.EaseType m_endRollerEaseType;
    [SerializeField]
    float m_endRollerSpeed;
    [SerializeField]
    Vector3 m_endRollerToPosition;

    [SerializeField]
    float m_endDelay = 5f;

    bool m_completed;
    bool m_ended;

    System.Action onCompleted;

    void Awake()
    {
        GameManager.PauseManager.Pause(PauseManager.PauseLevel.Solid);
    }

    void Start()
    {
        StartCoroutine(DelayStart(1f));
    }

    public void SetManuallyOpened(System.Action completedHandler)
    {
        onCompleted = completedHandler;
    }

    IEnumerator DelayStart(float delay)
    {
        yield return new WaitForSeconds(delay);

        m_mainCanvas.FadeIn(2f);

        // OnComplete is a method name sent to this gameObject, so renaming MainCompleted breaks
        // the chain; ThankYouCompleted below works the same way.
        iTween.MoveTo(m_mainRoller, iTween.Hash(iTween.TweenArgument.Position, m_toPosition, 
                                                iTween.TweenArgument.EaseType, m_easeType, 
                                                iTween.TweenArgument.Speed, m_speed, 
                                                iTween.TweenArgument.Delay, m_delay, 
                                                iTween.TweenArgument.IsLocal, true,
                                                iTween.TweenArgument.OnComplete, "MainCompleted",
                                                iTween.TweenArgument.OnCompleteTarget, gameObject));

        // Starts together with the tween, so the skip becomes available regardless of how far the
        // credits have scrolled.
        StartCoroutine(DelayInput(m_inputDelay));
    }

    IEnumerator DelayInput(float m_inputDelay)
    {
        yield return new WaitForSeconds(m_inputDelay);
        Completed();
    }

    void MainCompleted()
    {
        iTween.MoveTo(m_endRoller, iTween.Hash(iTween.TweenArgument.Position, m_endRollerToPosition,
                iTween.TweenArgument.EaseType, m_endRollerEaseType,
                iTween.TweenArgument.Speed, m_endRollerSpeed,
                iTween.TweenArgument.IsLocal, true,
                iTween.TweenArgument.OnComplete, "ThankYouCompleted",
                iTween.TweenArgument.OnCompleteTarget, gameObject));
    }

    void ThankYouCompleted()
    {
        StartCoroutine(DelayEnd(m_endDelay));
    }

    IEnumerator DelayEnd(float delay)
    {
        yield return new WaitForSeconds(delay);
        End();
    }

    void Completed()
    {
        // The flag keeps the handler from being pushed twice.
        if(!m_completed)
        {
            m_completed = true;
            GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);
        }
    }

    void HandleInput()
    {
        if(FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down, false) ||
                                FoMInput.GetButton(InputManager.ButtonType.Start, InputManager.ButtonState.Down, false))
        {
            End();
        }
    }

    void End()
    {
        // Both the skip input and the end timer reach here; the flag makes the fade and callback
        // happen once.
        if (m_ended)
        {
            return;
        }
        m_ended = true;
        GameManager.InputManager.PopHandler(HandleInput);
        GameManager.CameraEffectsManager.Fade.FadeOutScreen(2f, FadeDone);
        // Music is stopped only on the reset path; for a manual opener it keeps playing.
        if (onCompleted == null)
        {
            GameManager.MusicManager.StopMusic();
        }
    }

    void FadeDone()
    {
        
        if (onCompleted != null)
        {
             onCompleted.Invoke();
             Destroy(this.gameObject);
        }
        else
        {
            GameManager.Instance.ResetGame(false, false);
        }
    }

}
