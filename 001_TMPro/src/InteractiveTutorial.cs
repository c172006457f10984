/*
 * Asset holding an ordered list of interactive tutorial events, which starts empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InteractiveTutorial : BaseAsset
{
    public List<InteractiveTutorialEvents.InteractiveTutorialEvent> m_events;

    public InteractiveTutorial()
    {
        m_events = new List<InteractiveTutorialEvents.InteractiveTutorialEvent>();
    }
}
