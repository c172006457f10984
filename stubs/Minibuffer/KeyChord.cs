// Stand-in for the Minibuffer console (QuavoMex.MinibufferConsole): KeyChord, one key with its
// modifiers, written as Emacs writes chords: "C-x", "M-S-a" (C- control, M- meta/alt, S- shift,
// s- super). FromString reads that form back; ToString writes it.
using System;
using System.Collections.Generic;
using System.Text;

namespace QuavoMex.MinibufferConsole
{
    [Serializable]
    public class KeyChord
    {
        [Flags]
        public enum Modifiers { None = 0, Control = 1, Meta = 2, Shift = 4, Super = 8 }

        public Modifiers modifiers;
        public string key = "";

        public KeyChord() { }

        // Problems are added to errors when it is given.
        public static KeyChord FromString(string text, List<string> errors)
        {
            var chord = new KeyChord();
            string rest = text ?? "";
            while (rest.Length > 2 && rest[1] == '-')
            {
                Modifiers modifier;
                switch (rest[0])
                {
                    case 'C': modifier = Modifiers.Control; break;
                    case 'M': modifier = Modifiers.Meta; break;
                    case 'S': modifier = Modifiers.Shift; break;
                    case 's': modifier = Modifiers.Super; break;
                    default: modifier = Modifiers.None; break;
                }
                if (modifier == Modifiers.None) break;
                chord.modifiers |= modifier;
                rest = rest.Substring(2);
            }
            chord.key = rest;
            if (rest.Length == 0 && errors != null) errors.Add("No key in chord \"" + text + "\".");
            return chord;
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            if ((modifiers & Modifiers.Control) != 0) text.Append("C-");
            if ((modifiers & Modifiers.Meta) != 0) text.Append("M-");
            if ((modifiers & Modifiers.Shift) != 0) text.Append("S-");
            if ((modifiers & Modifiers.Super) != 0) text.Append("s-");
            return text.Append(key).ToString();
        }
    }
}
