using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the battle's turn order on the turn sequence template of the battle menu, from the turn
/// manager's visual queue: the character who acted last (PreviousCharacter), the one whose turn
/// comes next (FirstCharacter) and the queue after that (TurnSequenceList), each drawn with
/// BattleControls.TurnSequenceCharacterView. InitQueue draws the order at once; DoUpdateQueue fades
/// the sequence out, draws the new order and fades it in again.
/// </summary>
public class TurnSequenceFader : MonoBehaviour
{
    [SerializeField]
    private GUITemplate m_template;

    /// <summary>
    /// Faded by DoUpdateQueue; without one the new order is drawn at once.
    /// </summary>
    [SerializeField]
    private CanvasGroup m_canvasGroup;

    /// <summary>
    /// Seconds for each half of the fade, out and in.
    /// </summary>
    [SerializeField]
    private float m_fadeTime = 0.2f;

    public void InitQueue()
    {
        StopAllCoroutines();

        if (m_canvasGroup != null)
        {
            m_canvasGroup.alpha = 1f;
        }

        UpdateQueue();
    }

    /// <summary>
    /// A call during a running fade starts the fade again from where the alpha is.
    /// </summary>
    public void DoUpdateQueue()
    {
        StopAllCoroutines();

        if (m_canvasGroup != null && gameObject.activeInHierarchy)
        {
            StartCoroutine(FadeQueue());
        }
        else
        {
            UpdateQueue();
        }
    }

    private IEnumerator FadeQueue()
    {
        yield return StartCoroutine(Fade(0f));
        UpdateQueue();
        yield return StartCoroutine(Fade(1f));
    }

    private IEnumerator Fade(float targetAlpha)
    {
        float startAlpha = m_canvasGroup.alpha;
        for (float time = 0f; time < m_fadeTime; time += Time.deltaTime)
        {
            m_canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, time / m_fadeTime);
            yield return null;
        }
        m_canvasGroup.alpha = targetAlpha;
    }

    private void UpdateQueue()
    {
        m_template.OnUpdateGUI(TurnQueueView());
    }

    /// <summary>
    /// Entry 0 of the queue is the next character and is drawn on its own, so the list starts at 1.
    /// </summary>
    private static Hashtable TurnQueueView()
    {
        TurnManager turnManager = GameManager.BattleManager.turnManager;
        TurnQueue turnQueue = turnManager.visualQueue;

        List<Hashtable> sequence = new List<Hashtable>();
        for (int i = 1; i < turnQueue.Count; i++)
        {
            sequence.Add(BattleControls.TurnSequenceCharacterView(turnQueue[i].m_character));
        }

        BattleCharacter nextCharacter = (turnQueue.Count > 0) ? turnQueue[0].m_character : null;

        Hashtable view = new Hashtable();
        view[GUIStrings.PreviousCharacter] = BattleControls.TurnSequenceCharacterView(turnManager.previousCharacter);
        view[GUIStrings.FirstCharacter] = BattleControls.TurnSequenceCharacterView(nextCharacter);
        view[GUIStrings.TurnSequenceList] = sequence;
        return view;
    }
}
