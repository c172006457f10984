// Stand-in for the Minibuffer console (QuavoMex.MinibufferConsole): Minibuffer.Register takes a
// type and registers its static [Command] methods. Minibuffer.Run(line), the stand-in's own entry for what a user types into the
// console, reads "name arg1 arg2 ..." (words split at spaces; "double quotes" keep spaces) and
// calls the matching command with the words converted to its parameter types: numbers, bool
// (true/false, on/off, yes/no, 1/0), enum names or numbers, strings, KeyChord; a missing argument
// takes the parameter's default value. It returns the command's result as text (null for a void
// command), or says what went wrong. A command is named by its [Command] name or else its method
// name, matched ignoring case and dashes, so "set-platform" finds SetPlatform.
// Visible says whether the console's input line is open; the host or a test opens it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;

namespace QuavoMex.MinibufferConsole
{
    public class Minibuffer : MonoBehaviour
    {
        class Entry
        {
            public string name;
            public string group;
            public string briefDescription;
            public MethodInfo method;
            public object target;
        }

        static readonly Dictionary<string, Entry> s_commands = new Dictionary<string, Entry>();

        public static bool Visible { get; set; }

        public static void Register(Type type)
        {
            Add(type, null);
        }

        static void Add(Type type, object target)
        {
            var group = (GroupAttribute)Attribute.GetCustomAttribute(type, typeof(GroupAttribute), true);
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            if (target != null) flags |= BindingFlags.Instance;
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                var command = (CommandAttribute)Attribute.GetCustomAttribute(method, typeof(CommandAttribute), true);
                if (command == null) continue;
                string name = string.IsNullOrEmpty(command.name) ? method.Name : command.name;
                s_commands[Key(name)] = new Entry
                {
                    name = name,
                    group = group == null ? null : group.name,
                    briefDescription = command.briefDescription,
                    method = method,
                    target = method.IsStatic ? null : target,
                };
            }
        }

        public static string Run(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0) return "No command given.";
            Entry entry;
            if (!s_commands.TryGetValue(Key(words[0]), out entry)) return "No command named " + words[0] + ".";
            ParameterInfo[] parameters = entry.method.GetParameters();
            if (words.Count - 1 > parameters.Length) return entry.name + " takes " + parameters.Length + " argument(s).";
            var args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i + 1 < words.Count)
                {
                    if (!TryConvert(words[i + 1], parameters[i].ParameterType, out args[i]))
                        return "Cannot read \"" + words[i + 1] + "\" as " + parameters[i].ParameterType.Name + " for " + parameters[i].Name + " of " + entry.name + ".";
                }
                else if (parameters[i].HasDefaultValue) args[i] = parameters[i].DefaultValue;
                else return entry.name + " needs an argument " + parameters[i].Name + " (" + parameters[i].ParameterType.Name + ").";
            }
            object result = null;
            try { result = entry.method.Invoke(entry.target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return result == null ? null : result.ToString();
        }

        static string Key(string name)
        {
            var key = new StringBuilder();
            foreach (char c in name)
                if (c != '-' && c != '_' && !char.IsWhiteSpace(c)) key.Append(char.ToLowerInvariant(c));
            return key.ToString();
        }

        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, inWord = false;
            foreach (char c in line ?? "")
            {
                if (c == '"') { quoted = !quoted; inWord = true; }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (inWord) words.Add(word.ToString());
                    word.Length = 0;
                    inWord = false;
                }
                else { word.Append(c); inWord = true; }
            }
            if (inWord) words.Add(word.ToString());
            return words;
        }

        static bool TryConvert(string word, Type type, out object value)
        {
            value = null;
            if (type == typeof(string)) { value = word; return true; }
            if (type.IsEnum) return Enum.TryParse(type, word, true, out value) && Enum.IsDefined(type, value);
            if (type == typeof(bool))
            {
                switch (word.ToLowerInvariant())
                {
                    case "true": case "on": case "yes": case "1": value = true; return true;
                    case "false": case "off": case "no": case "0": value = false; return true;
                    default: return false;
                }
            }
            if (type == typeof(KeyChord))
            {
                var errors = new List<string>();
                value = KeyChord.FromString(word, errors);
                return errors.Count == 0;
            }
            try
            {
                value = Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return false;
            }
        }
    }
}
