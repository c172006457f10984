// Plain stand-in for Rewired (input devices): ReInput, the entry point. There is one player
// (id 0) with a keyboard and, if hasMouse, a mouse; no joystick is attached and no controller map
// is loaded. Buttons and axes are read per action id from a state that the host or a test sets
// through the stand-in's own static methods (Rewired has none of them):
//   ReInput.SetButton(actionId, pressed[, from])  a button action is held or released;
//   ReInput.SetAxis(actionId, value[, from])      an axis action's value;
//   ReInput.ConnectJoystick(name, hardwareGuid)   attaches a joystick to player 0 and raises
//                                                 ControllerConnectedEvent.
// A change shows as GetButtonDown/GetButtonUp during the next frame EngineLoop runs, and makes the
// controller named by `from` (default: the keyboard) the player's last active controller.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        static readonly PlayerHelper s_players = new PlayerHelper();
        static readonly ControllerHelper s_controllers = new ControllerHelper();
        static readonly TimeHelper s_time = new TimeHelper();
        static int s_nextControllerId;

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;

        public static PlayerHelper players { get { return s_players; } }
        public static ControllerHelper controllers { get { return s_controllers; } }
        public static TimeHelper time { get { return s_time; } }
        public static Data.UserDataStore userDataStore { get { return UnityEngine.Object.FindObjectOfType<Data.UserDataStore>(); } }

        // ---- the stand-in's own ----
        public static void SetButton(int actionId, bool pressed, ControllerType from = ControllerType.Keyboard)
        {
            players.GetPlayer(0).SetButton(actionId, pressed, from);
        }

        public static void SetAxis(int actionId, float value, ControllerType from = ControllerType.Keyboard)
        {
            players.GetPlayer(0).SetAxis(actionId, value, from);
        }

        public static Joystick ConnectJoystick(string name, Guid hardwareTypeGuid)
        {
            var joystick = new Joystick(NextControllerId(), name, hardwareTypeGuid);
            s_controllers.m_joysticks.Add(joystick);
            players.GetPlayer(0).controllers.AddController(joystick, true);
            if (ControllerConnectedEvent != null) ControllerConnectedEvent(new ControllerStatusChangedEventArgs(name, joystick.id, ControllerType.Joystick));
            return joystick;
        }

        internal static int NextControllerId() { return s_nextControllerId++; }

        public sealed class PlayerHelper
        {
            readonly List<Player> m_players = new List<Player> { new Player(0) };

            public Player GetPlayer(int playerId)
            {
                return playerId >= 0 && playerId < m_players.Count ? m_players[playerId] : null;
            }
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> m_joysticks = new List<Joystick>();

            public IList<Joystick> Joysticks { get { return m_joysticks.AsReadOnly(); } }

            public T GetController<T>(int controllerId) where T : Controller
            {
                return m_joysticks.Find(j => j.id == controllerId) as T;
            }
        }

        public sealed class TimeHelper
        {
            public float unscaledTime { get { return Time.unscaledTime; } }
        }
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs
    {
        public ControllerStatusChangedEventArgs(string name, int controllerId, ControllerType controllerType)
        {
            this.name = name;
            this.controllerId = controllerId;
            this.controllerType = controllerType;
        }

        public string name { get; private set; }
        public int controllerId { get; private set; }
        public ControllerType controllerType { get; private set; }
    }
}
