/*
 * Holds the serialized conversation tree as a ScriptableObject asset: groups keyed by location
 * name contain conversations, conversations contain lines, and lines contain options. Callers
 * build the tree through the outer Add methods. These find or create the group for a location and
 * hand back list indices, which must then be passed to AddLine, AddLineContent, AddOption and
 * SetConversationInfo. Each layer range-checks the index it receives, so a bad index is ignored or
 * reported as -1 instead of throwing. The three IDError lists record ID problems by source and
 * error index, but nothing in this class fills them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConversationsData : ScriptableObject
{
	[SerializeField]
	public List<ConversationGroup> conversationGroups = new List<ConversationGroup> ();

	[SerializeField]
	public List<IDError> conversationsIDErrors = new List<IDError> ();

	[SerializeField]
	public List<IDError> dialogsIDErrors = new List<IDError> ();
	
	[SerializeField]
	public List<IDError> optionsIDErrors = new List<IDError> ();

	#region Add Data
	/// <summary>
	/// Finds the group with a linear search on nameID, and the first match wins; a location not
	/// seen before gets a new group at the end of the list. For example, with groups ["Town",
	/// "Farm"] and location "Farm", groupIndex becomes 1 and the return value is the new
	/// conversation's index inside that group. A location that already matches gets no new group.
	/// </summary>
	public int AddConversation(string location, string subLocation, int id, ref int groupIndex)
	{
		Conversation newConversation = new Conversation (location, subLocation, id);
		for (int i = 0; i < conversationGroups.Count; i++)
		{
			if (conversationGroups [i].nameID == location)
			{
				groupIndex = i;
				return conversationGroups [i].AddConversation (newConversation);
			}
		}

		ConversationGroup newGroup = new ConversationGroup(location);
		conversationGroups.Add (newGroup);
		groupIndex = conversationGroups.Count - 1;
		return newGroup.AddConversation (newConversation);
	}

	/// <summary>
	/// Returns the new line's index within the conversation, or -1 when either groupIndex or the
	/// group's conversationIndex is out of range.
	/// </summary>
	public int AddLine(string name, string emote, int id, int groupIndex, int conversationIndex)
	{
		if (groupIndex >= 0 && groupIndex < conversationGroups.Count)
		{
			return conversationGroups [groupIndex].AddLine (name, emote, id, conversationIndex);
		}

		return -1;
	}

	/// <summary>
	/// An out-of-range group, conversation or line index drops the content with no signal to the
	/// caller.
	/// </summary>
	public void AddLineContent(string text, string command, int groupIndex, int conversationIndex, int lineIndex)
	{
		if (groupIndex >= 0 && groupIndex < conversationGroups.Count)
			conversationGroups [groupIndex].AddLineContent (text, command, conversationIndex, lineIndex);
	}

	/// <summary>
	/// The option is attached to the line whose id equals textID, not to a line index, so the line
	/// must already have been added.
	/// </summary>
	public void AddOption(string text, int optionID, int textID, string command, int groupIndex, int conversationIndex)
	{
		if (groupIndex >= 0 && groupIndex < conversationGroups.Count)
			conversationGroups [groupIndex].AddOption (text, optionID, textID, command, conversationIndex);
	}

	public void SetConversationInfo(string path, string name, string type, int groupIndex, int conversationIndex)
	{
		if (groupIndex >= 0 && groupIndex < conversationGroups.Count)
			conversationGroups [groupIndex].SetConversationInfo (path, name, type, conversationIndex);
	}
	#endregion Add Data

	[Serializable]
	public class ConversationGroup
	{
		public string nameID;

		[SerializeField]
		public List<Conversation> conversations = new List<Conversation>();

		public ConversationGroup(string name)
		{
			this.nameID = name;
		}

		/// <summary>
		/// The returned index is only stable while conversations are only ever appended to this
		/// list.
		/// </summary>
		public int AddConversation(Conversation conversation)
		{
			conversations.Add (conversation);
			return conversations.Count - 1;
		}

		public int AddLine(string name, string emote, int id, int conversationIndex)
		{
			if (conversationIndex >= 0 && conversationIndex < conversations.Count)
			{
				return conversations [conversationIndex].AddLine (name, emote, id);
			}

			return -1;
		}

		public void AddLineContent(string text, string command, int conversationIndex, int lineIndex)
		{
			if (conversationIndex >= 0 && conversationIndex < conversations.Count)
				conversations [conversationIndex].AddLineContent(text, command, lineIndex);
		}

		public void AddOption(string text, int optionID, int textID, string command, int conversationIndex)
		{
			if (conversationIndex >= 0 && conversationIndex < conversations.Count)
				conversations [conversationIndex].AddOption (text, optionID, textID, command);
		}

		public void SetConversationInfo(string path, string name, string type, int conversationIndex)
		{
			if (conversationIndex >= 0 && conversationIndex < conversations.Count)
				conversations [conversationIndex].SetConversationInfo (path, name, type);
		}
	}

	[Serializable]
	public class Conversation
	{
		public string locationID;
		public string subLocationID;

		public string type;
		public string name;
		public string path;

		public int id = -1;

		[SerializeField]
		public List<Line> lines = new List<Line>();

		public Conversation(string location, string subLocation, int id)
		{
			locationID = location;
			subLocationID = subLocation;
			this.id = id;
		}

		public int AddLine(string name, string emote, int id)
		{
			Line newLine = new Line (name, emote, id);

			lines.Add (newLine);
			return lines.Count - 1;
		}

		public void AddLineContent(string text, string command, int lineIndex)
		{
			if (lineIndex >= 0 && lineIndex < lines.Count)
				lines [lineIndex].AddContent (text, command);
		}

		/// <summary>
		/// Scans for the first line whose id equals textID. If no line matches, the option is
		/// silently dropped. If several lines share the id, only the first one gets the option.
		/// </summary>
		public void AddOption(string text, int optionID, int textID, string command)
		{
			for (int i = 0; i < lines.Count; ++i)
			{
				if (lines [i].id == textID)
				{
					lines [i].AddOption (text, optionID, command);
					break;
				}
			}
		}

		/// <summary>
		/// Normalises the path so that it ends in exactly one "/type" segment. For example,
		/// "Dialogs/Town/" with type "Intro" becomes "Dialogs/Town/Intro". The path "Dialogs/intro"
		/// with type "Intro" stays as it is, because the check ignores case.
		/// </summary>
		public void SetConversationInfo(string path, string name, string type)
		{
			if (path.EndsWith ("/"))
				path = path.Remove (path.Length - 1, 1);

			if (!path.EndsWith ("/" + type, StringComparison.OrdinalIgnoreCase))
				path = path + "/" + type;

			this.path = path;
			this.name = name;
			this.type = type;
		}
	}

	[Serializable]
	public class Line
	{
		public string name;
		public string emote;
		public string text;

		public enum EndType
		{
			End		= 0,
			Next	= 1,
			GoTo	= 2
		}

		/// <summary>
		/// Stays Next only until AddContent runs, because AddContent always sets either End or
		/// GoTo.
		/// </summary>
		public EndType endType = EndType.Next;
		/// <summary>
		/// A value of -1 means there is no jump target.
		/// </summary>
		public int gotoLine = -1;

		public int id = -1;

		[SerializeField]
		public List<Option> options = new List<Option>();

		public Line(string name, string emote, int id)
		{
			this.name = name;
			this.emote = emote;
			this.id = id;
			this.text = string.Empty;
		}

		/// <summary>
		/// An empty command or "end" (in any case) ends the conversation after this line. Any other
		/// command is read as a GoTo target. For example, "12" gives GoTo with gotoLine 12, and
		/// "next" gives GoTo with gotoLine -1.
		/// </summary>
		public void AddContent(string text, string command)
		{
			this.text = text;
			if (!string.IsNullOrEmpty (command)) 
			{
				if (string.Equals (command, "end", StringComparison.OrdinalIgnoreCase)) 
				{
					endType = EndType.End;
				} 
				else 
				{
					endType = EndType.GoTo;
					// TryParse writes 0 into gotoLine when it fails, so the value is reset to -1
					// to keep 0 from looking like a real target.
					if (!int.TryParse (command, out gotoLine)) 
					{
						gotoLine = -1;
					}
				}
			} 
			else 
			{
				endType = EndType.End;
			}
		}

		public void AddOption(string text, int id, string command)
		{
			Option option = new Option (text, command, id);
			options.Add (option);
		}
	}

	[Serializable]
	public class Option
	{
		public string text;
		public Line.EndType endType = Line.EndType.Next;
		public int gotoLine = -1;
		public int id = -1;

		/// <summary>
		/// Parses the command the same way Line.AddContent does, except that an empty command
		/// leaves endType at Next instead of End.
		/// </summary>
		public Option(string text, string command, int id)
		{
			this.id = id;
			this.text = text;
			if (!string.IsNullOrEmpty (command)) 
			{
				if (string.Equals (command, "end", StringComparison.OrdinalIgnoreCase)) 
				{
					endType = Line.EndType.End;
				} 
				else 
				{
					endType = Line.EndType.GoTo;
					if (!int.TryParse (command, out gotoLine)) 
					{
						gotoLine = -1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Records an ID problem as a source index, an error index and a label.
	/// </summary>
	[Serializable]
	public class IDError
	{
		public string name;
		public int sourceIndex = -1;
		public int errorIndex = -1;

		public IDError(int source, int error, string errorName)
		{
			sourceIndex = source;
			errorIndex = error;
			name = errorName;
		}
	}
}
