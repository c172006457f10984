// Plain stand-in for the Unity engine: AsyncOperation, a piece of loading work that completes
// on a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_isDone;
        public bool allowSceneActivation = true;
        public event Action<AsyncOperation> completed;

        public bool isDone { get { return m_isDone; } }

        // The stand-in's own: the loader calls it when the work is done.
        internal void Complete()
        {
            m_isDone = true;
            if (completed != null) completed(this);
        }
    }
}
