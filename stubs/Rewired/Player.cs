// Plain stand-in for Rewired (input devices): a Player, its actions' state and its controllers.
// The state is set through ReInput's own static methods (see ReInput.cs).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public delegate void PlayerActiveControllerChangedDelegate(Player player, Controller controller);

    public class Player
    {
        class ActionState { public bool pressed; public int changedFrame = -1; public float axis; }

        readonly Dictionary<int, ActionState> m_actions = new Dictionary<int, ActionState>();
        readonly ControllerHelper m_controllers;

        internal Player(int id)
        {
            this.id = id;
            m_controllers = new ControllerHelper(this);
        }

        public int id { get; private set; }
        public ControllerHelper controllers { get { return m_controllers; } }

        public bool GetButton(int actionId) { return State(actionId).pressed; }
        public bool GetButtonDown(int actionId) { ActionState s = State(actionId); return s.pressed && s.changedFrame == Time.frameCount; }
        public bool GetButtonUp(int actionId) { ActionState s = State(actionId); return !s.pressed && s.changedFrame == Time.frameCount; }
        public float GetAxis(int actionId) { return State(actionId).axis; }

        ActionState State(int actionId)
        {
            ActionState state;
            if (!m_actions.TryGetValue(actionId, out state)) m_actions[actionId] = state = new ActionState();
            return state;
        }

        internal void SetButton(int actionId, bool pressed, ControllerType from)
        {
            ActionState state = State(actionId);
            if (state.pressed != pressed)
            {
                state.pressed = pressed;
                state.changedFrame = Time.frameCount + 1;
            }
            m_controllers.Activate(from);
        }

        internal void SetAxis(int actionId, float value, ControllerType from)
        {
            State(actionId).axis = value;
            m_controllers.Activate(from);
        }

        public sealed class ControllerHelper
        {
            readonly Player m_player;
            readonly Keyboard m_keyboard = new Keyboard(ReInput.NextControllerId());
            readonly Mouse m_mouse = new Mouse(ReInput.NextControllerId());
            readonly List<Joystick> m_joysticks = new List<Joystick>();
            readonly MapHelper m_maps = new MapHelper();
            Controller m_lastActive;
            PlayerActiveControllerChangedDelegate m_lastActiveChanged;

            internal ControllerHelper(Player player) { m_player = player; }

            public bool hasMouse { get; set; }
            public Keyboard Keyboard { get { return m_keyboard; } }
            public Mouse Mouse { get { return m_mouse; } }
            public IList<Joystick> Joysticks { get { return m_joysticks.AsReadOnly(); } }
            public int joystickCount { get { return m_joysticks.Count; } }
            public MapHelper maps { get { return m_maps; } }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                var joystick = controller as Joystick;
                // Only joysticks are added and removeFromOtherPlayers is ignored; in Rewired a
                // true flag takes the controller from any other player that has it.
                if (joystick != null && !m_joysticks.Contains(joystick)) m_joysticks.Add(joystick);
            }

            public void ClearControllersOfType(ControllerType controllerType)
            {
                // Only joysticks are cleared here; a keyboard or mouse type is ignored, unlike
                // Rewired, which removes that player's controllers of the given type.
                if (controllerType != ControllerType.Joystick) return;
                m_joysticks.Clear();
                if (m_lastActive is Joystick) m_lastActive = null;
            }

            public T GetController<T>(int controllerId) where T : Controller
            {
                // Only the player's joysticks are searched, so the keyboard's or mouse's id gives
                // null; Rewired finds any controller the player has.
                return m_joysticks.Find(j => j.id == controllerId) as T;
            }

            public Controller GetLastActiveController() { return m_lastActive; }

            public Controller GetLastActiveController(ControllerType controllerType)
            {
                Controller last = null;
                foreach (Controller controller in Owned())
                    if (controller.type == controllerType && controller.m_lastTimeActive >= 0f && (last == null || controller.m_lastTimeActive >= last.m_lastTimeActive))
                        last = controller;
                return last;
            }

            public void AddLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                m_lastActiveChanged += callback;
            }

            IEnumerable<Controller> Owned()
            {
                yield return m_keyboard;
                if (hasMouse) yield return m_mouse;
                foreach (Joystick joystick in m_joysticks) yield return joystick;
            }

            // Input came from a controller of this type (the first joystick for Joystick).
            internal void Activate(ControllerType from)
            {
                Controller controller = from == ControllerType.Keyboard ? (Controller)m_keyboard
                    : from == ControllerType.Mouse ? (hasMouse ? (Controller)m_mouse : null)
                    : m_joysticks.Count > 0 ? m_joysticks[0] : null;
                if (controller == null) return;
                controller.m_lastTimeActive = Time.unscaledTime;
                if (m_lastActive == controller) return;
                m_lastActive = controller;
                if (m_lastActiveChanged != null) m_lastActiveChanged(m_player, controller);
            }

            public sealed class MapHelper
            {
                /// <summary>
                /// No map is ever added in this stub, so enabling maps changes nothing and
                /// GetFirstMapInCategory always gives null; Rewired works on the player's loaded
                /// controller maps.
                /// </summary>
                readonly List<ControllerMap> m_maps = new List<ControllerMap>();

                public void SetAllMapsEnabled(bool state)
                {
                    foreach (ControllerMap map in m_maps) map.enabled = state;
                }

                public void SetMapsEnabled(bool state, int categoryId)
                {
                    foreach (ControllerMap map in m_maps) if (map.categoryId == categoryId) map.enabled = state;
                }

                public ControllerMap GetFirstMapInCategory(ControllerType controllerType, int controllerId, int categoryId)
                {
                    return m_maps.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryId == categoryId);
                }
            }
        }
    }
}
