// Plain stand-in for Rewired (input devices): controllers, controller maps and the enums that
// describe their elements. Controllers exist only as ReInput's stand-in methods make them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2 }
    public enum ControllerElementType { Axis = 0, Button = 1 }
    public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }

    public abstract class Controller
    {
        internal float m_lastTimeActive = -1f;

        protected Controller(int id, string name, ControllerType type)
        {
            this.id = id;
            this.name = name;
            this.type = type;
        }

        public int id { get; private set; }
        public string name { get; private set; }
        public ControllerType type { get; private set; }

        // Unscaled time of this controller's last input; 0 if it never had any.
        public float GetLastTimeActive() { return Math.Max(m_lastTimeActive, 0f); }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard(int id) : base(id, "Keyboard", ControllerType.Keyboard) { }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse(int id) : base(id, "Mouse", ControllerType.Mouse) { }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id, string name, Guid hardwareTypeGuid) : base(id, name, ControllerType.Joystick)
        {
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public Guid hardwareTypeGuid { get; private set; }
        /// <summary>
        /// systemId and unityId both just return id in this stub; in Rewired they are separate
        /// values, one assigned by the input system and one being Unity's joystick index.
        /// </summary>
        public long? systemId { get { return id; } }
        public int unityId { get { return id; } }

        // There is no motor to drive.
        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
        {
        }
    }

    public class ControllerMap
    {
        readonly List<ActionElementMap> m_elementMaps = new List<ActionElementMap>();

        public int categoryId { get; set; }
        public int controllerId { get; set; }
        public ControllerType controllerType { get; set; }
        public bool enabled { get; set; }

        public ActionElementMap GetFirstElementMapWithAction(int actionId)
        {
            // No element map is ever added in this stub, so this always gives null; Rewired
            // searches the map's loaded element maps.
            return m_elementMaps.Find(m => m.actionId == actionId);
        }
    }

    public class ActionElementMap
    {
        public int actionId { get; set; }
        public int elementIdentifierId { get; set; }
        public ControllerElementType elementType { get; set; }
        public AxisRange axisRange { get; set; }
        public KeyCode keyCode { get; set; }
    }
}
