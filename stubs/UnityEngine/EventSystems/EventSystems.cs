// Plain stand-in for the Unity engine: UnityEngine.EventSystems. UIBehaviour (the base of the UI
// components), the EventSystem (EventSystem.current is the first one enabled), the event data, the
// handler interfaces, ExecuteEvents (Execute calls the handler on each enabled component of the
// target that implements it, as Unity does) and EventTrigger (with no entries). No input module:
// nothing sends pointer events unless the caller does.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_eventSystems = new List<EventSystem>();

        public static EventSystem current { get { return s_eventSystems.Count > 0 ? s_eventSystems[0] : null; } }

        protected override void OnEnable() { base.OnEnable(); s_eventSystems.Add(this); }
        protected override void OnDisable() { s_eventSystems.Remove(this); base.OnDisable(); }
    }

    public class BaseEventData
    {
        readonly EventSystem m_eventSystem;
        public BaseEventData(EventSystem eventSystem) { m_eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        static readonly EventFunction<ISubmitHandler> s_submitHandler = (handler, eventData) => handler.OnSubmit(eventData);
        static readonly EventFunction<ICancelHandler> s_cancelHandler = (handler, eventData) => handler.OnCancel(eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get { return s_submitHandler; } }
        public static EventFunction<ICancelHandler> cancelHandler { get { return s_cancelHandler; } }

        // Calls functor on every component of target that implements T and is enabled on an active
        // object; true if there was one.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                var behaviour = component as Behaviour;
                if (component is T && (behaviour == null || behaviour.isActiveAndEnabled)) handlers.Add((T)(object)component);
            }
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }

    // Required beside a game component; no script gives it entries.
    public class EventTrigger : MonoBehaviour { }
}
