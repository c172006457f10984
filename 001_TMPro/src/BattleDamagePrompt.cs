using UnityEngine;
using System.Collections;
using DarkTonic.PoolBoss;

/// <summary>
/// One pooled floating prompt: moves and fades over about 2 seconds, then despawns itself once both
/// the movement and the fade have finished.
/// </summary>
[RequireComponent(typeof(Animation))]
public class BattleDamagePrompt : MonoBehaviour
{
    public enum MovementType
    {
        /// <summary>
        /// Flies in a random direction a few units away.
        /// </summary>
        Pop,
        /// <summary>
        /// Starts at the bottom and moves up.
        /// </summary>
        Swirl,
        /// <summary>
        /// Moves the same way as Pop.
        /// </summary>
        SwirlBig,
        /// <summary>
        /// Moves up at a constant speed.
        /// </summary>
        Linear,
    }

    /// <summary>
    /// Movement type for the transition.
    /// </summary>
    private MovementType m_moveType;

    public delegate void PromptCompleteEvent(BattleDamagePrompt prompt);
    public event PromptCompleteEvent m_onPromptComplete;

    /// <summary>
    /// Object that spawned this prompt.
    /// </summary>
    private UnityEngine.Object m_source;

    [SerializeField]
    private WorldToScreen m_worldToScreen;

    /// <summary>
    /// Text to display.
    /// </summary>
    [SerializeField]
    private GUITemplate m_template;

    /// <summary>
    /// Automatically moving object.
    /// </summary>
    [SerializeField]
    private Transform m_offsetMover;

    /// <summary>
    /// The canvas group.
    /// </summary>
    [SerializeField]
    private CanvasGroup m_canvasGroup;

    private float m_startTime;

    public UnityEngine.Object Source { get { return m_source; } }

    public float StartTime { get { return m_startTime; } }

    private bool m_fadeCompleted;
    private bool m_movementCompleted;

    private Transform m_transform;

    private void Awake()
    {
        m_transform = this.transform;
    }

    /// <summary>
    /// Initialize the number.
    /// </summary>
    /// <param name="position">World position to spawn at.</param>
    public void Init(UnityEngine.Object source, Vector3 position, Color color, MovementType moveType, LocalizationInfo text, float size, Sprite sprite)
    {
        // Setup basic data.
        m_transform.localScale = Vector3.one;

        // Scale is applied to the mover only, so the size multiplier doesn't affect the
        // screen-space root.
        m_offsetMover.localScale = Vector3.one * (size);
        m_source = source;

        m_template.OnUpdateGUI(GUIStrings.Text, new ViewData(ViewData.Action.Color, color, text));

        if (sprite)
        {
            m_template.OnUpdateGUI(GUIStrings.Icon, new ViewData(ViewData.Action.SetActive, true, sprite));
        }
        else
        {
            m_template.OnUpdateGUI(GUIStrings.Icon, new ViewData(ViewData.Action.SetActive, false));
        }

        m_worldToScreen.worldPosition = position;
        // Position is set once at Init and does not follow the target afterwards.
        m_worldToScreen.UpdatePosition();

        m_moveType = moveType;

        // Alpha is reset because a pooled instance may come back with alpha 0 from its last fade.
        m_canvasGroup.alpha = 1f;
    }

    /// <summary>
    /// Animate the movement and fading.
    /// </summary>
    public void Animate(float delay)
    {
        // StartTime includes the delay, so later prompts on the same source queue after this one.
        m_startTime = Time.time + delay;
        m_movementCompleted = false;
        m_fadeCompleted = false;
        // Hidden until DoAnimate so it doesn't show at its position during the delay.
        this.gameObject.SetActive(false);

        if (delay > 0f)
        {
            Invoke("DoAnimate", delay);
        }
        else
        {
            DoAnimate();
        }
    }

    private void DoAnimate()
    {
        this.gameObject.SetActive(true);
        // The mover is reset because a pooled instance keeps its last tween position.
        m_offsetMover.localPosition = Vector3.zero;

        // Create the movement.
        switch (m_moveType)
        {
            case MovementType.Swirl:
                {
                    Hashtable moveArgs = iTween.Hash(iTween.TweenArgument.Position, new Vector3(0f, 150f, 0f), iTween.TweenArgument.Time, 2f, iTween.TweenArgument.IsLocal, true, iTween.TweenArgument.EaseType, iTween.EaseType.easeOutCubic, iTween.TweenArgument.OnCompleteTarget, this.gameObject, iTween.TweenArgument.OnComplete, "MovementCompleted");
                    iTween.MoveTo(m_offsetMover.gameObject, moveArgs);
                    break;
                }
            case MovementType.Linear:
                {
                    Hashtable moveArgs = iTween.Hash(iTween.TweenArgument.Position, new Vector3(0f, 175f, 0f), iTween.TweenArgument.Time, 2f, iTween.TweenArgument.IsLocal, true, iTween.TweenArgument.EaseType, iTween.EaseType.linear, iTween.TweenArgument.OnCompleteTarget, this.gameObject, iTween.TweenArgument.OnComplete, "MovementCompleted");
                    iTween.MoveTo(m_offsetMover.gameObject, moveArgs);
                    break;

                }
            case MovementType.Pop:
            case MovementType.SwirlBig:
            default:
                {
                    // Random direction in the upper half-plane, normalized to 100 units.
                    Hashtable moveArgs = iTween.Hash(iTween.TweenArgument.Position, new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 1f), 0f).normalized * 100, iTween.TweenArgument.Time, 2f, iTween.TweenArgument.IsLocal, true, iTween.TweenArgument.EaseType, iTween.EaseType.easeOutCubic, iTween.TweenArgument.OnCompleteTarget, this.gameObject, iTween.TweenArgument.OnComplete, "MovementCompleted");
                    iTween.MoveTo(m_offsetMover.gameObject, moveArgs);
                    break;
                }
        }

        // Trigger the fade.
        Hashtable strayHashtable = iTween.Hash(iTween.TweenArgument.From, 1.0f, iTween.TweenArgument.To, 0.0f, iTween.TweenArgument.Delay, 1f, iTween.TweenArgument.Time, 0.5f, iTween.TweenArgument.OnUpdateTarget, this.gameObject, iTween.TweenArgument.OnUpdate, "UpdateAlpha", iTween.TweenArgument.OnCompleteTarget, this.gameObject, iTween.TweenArgument.OnComplete, "FadeCompleted");
        // The fade starts 1s in and lasts 0.5s, so it ends at 1.5s, before the 2s movement.
        iTween.ValueTo(m_offsetMover.gameObject, strayHashtable);
    }

    /// <summary>
    /// Trigger is called every tick during alpha fade.
    /// </summary>
    /// <param name="alpha"></param>
    private void UpdateAlpha(float alpha)
    {
        m_canvasGroup.alpha = alpha;
    }

    /// <summary>
    /// Trigger for when the movement is completed.
    /// </summary>
    private void MovementCompleted()
    {
        // The flags guard against repeated callbacks; despawn happens only once both are set.
        if (!m_movementCompleted)
        {
            m_movementCompleted = true;
            this.Completed();
        }
    }

    /// <summary>
    /// Trigger for when the fade is completed.
    /// </summary>
    private void FadeCompleted()
    {
        if (!m_fadeCompleted)
        {
            m_fadeCompleted = true;
            // Listeners are told at fade end, while the movement may still be running.
            if (m_onPromptComplete != null)
            {
                m_onPromptComplete(this);
            }
            this.Completed();
        }
    }

    /// <summary>
    /// Called when movement or fade is completed.
    /// </summary>
    private void Completed()
    {
        if (m_movementCompleted && m_fadeCompleted)
        {
            // Destroy self.
            Instantiator.Despawn(this.transform);
        }
    }
}
