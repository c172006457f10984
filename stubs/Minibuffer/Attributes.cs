// Stand-in for the Minibuffer console (QuavoMex.MinibufferConsole): [Command] marks a method that
// Minibuffer.Register makes a console command, with an optional name (else the method's) and a
// one-line description; [Group] names the group of a class's commands.
using System;

namespace QuavoMex.MinibufferConsole
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class CommandAttribute : Attribute
    {
        public string name;
        public string briefDescription;

        public CommandAttribute() { }
        public CommandAttribute(string name) { this.name = name; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class GroupAttribute : Attribute
    {
        public string name;

        public GroupAttribute(string name) { this.name = name; }
    }
}
