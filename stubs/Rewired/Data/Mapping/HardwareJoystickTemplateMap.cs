// Plain stand-in for Rewired (input devices): a joystick template map, an asset that gives, for
// each listed joystick (by hardware GUID), the template element that each joystick element stands
// for. Its entries live in the non-public field `joysticks`, as in Rewired.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired.Data.Mapping
{
    public class HardwareJoystickTemplateMap : ScriptableObject
    {
        [SerializeField]
        private List<Entry> joysticks = new List<Entry>();

        [Serializable]
        public class Entry
        {
            public string joystickGuid;
            public List<ElementMap> elements = new List<ElementMap>();

            // The template element for a joystick element, or -1 when it is not mapped.
            public int GetTemplateElementId(int joystickElementIdentifierId)
            {
                ElementMap map = elements.Find(e => e.joystickElementIdentifierId == joystickElementIdentifierId);
                return map != null ? map.templateElementIdentifierId : -1;
            }
        }

        [Serializable]
        public class ElementMap
        {
            public int joystickElementIdentifierId;
            public int templateElementIdentifierId;
        }
    }
}
