/*
 * Sets Time.timeScale from a list of requests keyed by source object, where the entry at index 0
 * decides the scale. A new source is inserted at the front. A source that registers again keeps
 * its position and only changes its value. Each frame, entries whose source is null or a destroyed
 * Unity object are removed. When the list is empty, the scale falls back to 1. StartManager
 * creates the list, so it must run before RegisterTime or UnRegister. This manager registers
 * itself at scale 1 in InitStart and Reset as the base entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeManager : BaseGameManager
{
    private List<TimeInfo> m_timeStack;


    public override void StartManager()
    {
        base.StartManager();

        // For example, after this manager registers 1 and a pausing source registers 0, the list
        // is [pause 0, self 1] and the scale is 0. If another new source then registers 0.5, the
        // list becomes [new 0.5, pause 0, self 1] and the scale becomes 0.5.
        m_timeStack = new List<TimeInfo>();
    }

    public override void InitStart()
    {
        base.InitStart();

        RegisterTime(1, this);
    }

    void Update()
    {
        ValidateTimeStack();
    }

    private void ValidateTimeStack()
    {
        if (m_timeStack != null)
        {
            for (int i = 0; i < m_timeStack.Count; i++)
            {
                if (!m_timeStack[i].IsValid())
                {
                    // After RemoveAt, the next entry moves into index i, so i-- keeps it from
                    // being skipped. The scale is recomputed only when the front entry is removed.
                    m_timeStack.RemoveAt(i);
                    if (i == 0)
                    {
                        UpdateTime();
                    }
                    i--;
                }
            }
        }
    }

    public void RegisterTime(float timeScale, System.Object source)
    {
        TimeInfo info = GetTimeInfo(source);

        // Re-registering updates the entry in place without moving it to the front, so the new
        // value takes effect only if that entry is already first.
        if (info != null)
        {
            info.RegisterNewTime(timeScale);
        }
        else
        {
            m_timeStack.Insert(0, new TimeInfo(timeScale, source));
        }

        UpdateTime();
    }

    public void UnRegister(System.Object source)
    {
        int index = GetTimeIndex(source);
        if (index >= 0)
        {
            m_timeStack.RemoveAt(index);
            // Removing an entry below the front leaves the controlling scale unchanged, so no
            // update is needed.
            if (index == 0)
            {
                UpdateTime();
            }
        }
    }


    private void UpdateTime()
    {
        if (m_timeStack.Count > 0)
        {
            UpdateTime(m_timeStack[0].TimeScale);
        }
        else
        {
            UpdateTime(1);
        }
    }

    private void UpdateTime(float timeScale)
    {
        Time.timeScale = timeScale;
    }


    private TimeInfo GetTimeInfo(System.Object source)
    {
        for (int i = 0; i < m_timeStack.Count; i++)
        {
            if (m_timeStack[i].Source == source)
            {
                return m_timeStack[i];
            }
        }

        return null;
    }

    private int GetTimeIndex(System.Object source)
    {
        for (int i = 0; i < m_timeStack.Count; i++)
        {
            if (m_timeStack[i].Source == source)
            {
                return i;
            }
        }

        return -1;
    }

    public override void Reset()
    {
        base.Reset();

        // After the clear, RegisterTime inserts this manager as the only entry, which sets the
        // scale to 1.
        m_timeStack.Clear();
        RegisterTime(1, this);
    }


    /// <summary>
    /// Uses GUILayout, so it must be called from an OnGUI pass. It lists entries from back to
    /// front, so the controlling entry appears last.
    /// </summary>
    public void DebugTimeStack()
    {
        for (int i = m_timeStack.Count - 1; i >= 0; i--)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(m_timeStack[i].Source.ToString(), GUILayout.Width(300));
            GUILayout.Label(m_timeStack[i].TimeScale.ToString(), GUILayout.Width(100));
            GUILayout.EndHorizontal();
        }
    }

    private class TimeInfo
    {
        private float m_timeScale;
        private System.Object m_source;

        public TimeInfo(float timeScale, System.Object source)
        {
            RegisterNewTime(timeScale);
            m_source = source;
        }


        public float TimeScale
        {
            get { return m_timeScale; }
        }

        public System.Object Source
        {
            get { return m_source; }
        }

        public void RegisterNewTime(float timeScale)
        {
            m_timeScale = timeScale;
        }

        public bool IsValid()
        {
            // The cast uses Unity's overloaded comparison, so a destroyed component or object
            // counts as invalid. A plain C# source is invalid only when it is null.
            return m_source != null && (!(m_source is UnityEngine.Object) || (UnityEngine.Object)m_source != null);
        }
    }
}
