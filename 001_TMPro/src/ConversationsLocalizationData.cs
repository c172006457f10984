/*
 * Provides in-memory lookup of localized conversation text for one language, nested as master ID,
 * then location, then sub-location, then conversation, then line key, then option key. Rows arrive
 * through AddLine as string arrays of at least seven columns: location, sub-location,
 * conversation, line key, option key, a name column and the text. Each level creates its child the
 * first time it sees a key, then passes the whole row down to it. GetLine walks the same chain and
 * returns string.Empty as soon as any key is missing. TextID carries a complete key, or
 * placeholder text, and resolves itself through GameManager.Localization.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConversationsLocalizationData
{
	public string language;

	public Dictionary<int, MasterGroup> masters = new Dictionary<int, MasterGroup>();

	/// <summary>
	/// Forwards every key part stored in the TextID to the full lookup.
	/// </summary>
	public string GetLine(TextID textID, string optionID)
    {
		return GetLine(textID.masterID, textID.locationID, textID.subLocationID, textID.conversationID, textID.lineID, optionID);
    }

	/// <summary>
	/// A null or empty optionID returns the line's own text; any other value returns the text of
	/// that option.
	/// </summary>
	public string GetLine(int master, string location, string subLocation, string conversation, string lineID, string optionID = null)
	{
		if (masters.ContainsKey(master))
			return masters[master].GetLine(location, subLocation, conversation, lineID, optionID);
		else
			return string.Empty;
	}

	/// <summary>
	/// Creates the master group the first time masterID is seen, then passes the row down to it.
	/// </summary>
	public void AddLine(int masterID, string[] lineContent)
	{
		MasterGroup master;
		if (!masters.TryGetValue (masterID, out master)) 
		{
			master = new MasterGroup (masterID);
			masters.Add (masterID, master);
		}
		
		master.AddLine (lineContent);
	}

	public class MasterGroup
	{
		public int masterID;
		public Dictionary<string, ConversationGroup> groups = new Dictionary<string, ConversationGroup>();

		public MasterGroup(int id)
		{
			masterID = id;
		}

		/// <summary>
		/// Rows shorter than seven columns, or with an empty location, are dropped without notice.
		/// The deeper levels index columns 1 to 6 without their own length checks, so they depend
		/// on this check.
		/// </summary>
		public void AddLine(string[] lineContent)
		{
			if (lineContent.Length >= 7) 
			{
				if (!string.IsNullOrEmpty (lineContent[0])) 
				{
					ConversationGroup group;
					if (!groups.TryGetValue (lineContent[0], out group)) 
					{
						group = new ConversationGroup (lineContent[0]);
						groups.Add (lineContent[0], group);
					}

					group.AddLine (lineContent);
				}
			}
		}

		public string GetLine(string location, string subLocation, string conversation, string lineID, string optionID = null)
		{
			if (groups.ContainsKey(location))
				return groups[location].GetLine(subLocation, conversation, lineID, optionID);
			else
				return string.Empty;
		}
	}

	public class ConversationGroup
	{
		public string locationID;
		public Dictionary<string, ConversationSubGroup> subGroups = new Dictionary<string, ConversationSubGroup>();

		public ConversationGroup(string id)
		{
			this.locationID = id;
		}

		public string GetLine(string subLocation, string conversation, string lineID, string optionID)
		{
			if (subGroups.ContainsKey(subLocation))
				return subGroups[subLocation].GetLine(conversation, lineID, optionID);
			else
				return string.Empty;
		}

		/// <summary>
		/// A row with an empty sub-location column is ignored.
		/// </summary>
		public void AddLine(string[] lineContent)
		{
			if (!string.IsNullOrEmpty (lineContent [1])) 
			{
				ConversationSubGroup subGroup;
				if (!subGroups.TryGetValue (lineContent [1], out subGroup)) 
				{
					subGroup = new ConversationSubGroup (lineContent [1]);
					subGroups.Add (lineContent [1], subGroup);
				}

				subGroup.AddLine (lineContent);
			}
		}
	}

	public class ConversationSubGroup
	{
		public string subLocationID;
		public Dictionary<string, Conversation> conversations = new Dictionary<string, Conversation>();

		public ConversationSubGroup(string id)
		{
			this.subLocationID = id;
		}

		/// <summary>
		/// A new conversation stores columns 0, 1 and 2 as its mainID, subID and numberID.
		/// </summary>
		public void AddLine(string[] lineContent)
		{
			if (!string.IsNullOrEmpty (lineContent [2])) 
			{
				Conversation conversation;
				if (!conversations.TryGetValue (lineContent [2], out conversation)) 
				{
					conversation = new Conversation (lineContent [0], lineContent [1], lineContent [2]);
					conversations.Add (lineContent [2], conversation);
				}

				conversation.AddLine (lineContent);
			}
		}

		public string GetLine(string conversation, string lineID, string optionID)
		{
			if (conversations.ContainsKey(conversation))
				return conversations[conversation].GetLine(lineID, optionID);
			else
				return string.Empty;
		}
	}

	public class Conversation
	{
		public string mainID = string.Empty;
		public string subID = string.Empty;
		public string numberID = string.Empty;
		public Dictionary<string, Line> lines = new Dictionary<string, Line>();

		public Conversation(string mainID, string subID, string numberID)
		{
			this.mainID = mainID;
			this.subID = subID;
			this.numberID = numberID;
		}

		/// <summary>
		/// Column 5 becomes the line's or option's name. A row with an option key in column 4 adds
		/// an option; otherwise the row sets the line's text. When the first row for a line key is
		/// an option row, the line is created with that row's raw text, and this text stays until a
		/// row without an option key arrives.
		/// </summary>
		public void AddLine(string[] lineContent)
		{
			string speakerLine = lineContent [3];
			string optionLine = lineContent [4];
			string optionID = lineContent[5];
			string text = lineContent[6];

			if (!string.IsNullOrEmpty (speakerLine))
			{
				Line line;
				if (!lines.TryGetValue (speakerLine, out line))
				{
					// The constructor takes its arguments as (id, text, name), so this passes the
					// line key, the raw text and column 5.
					line = new Line (speakerLine, text, optionID);
					lines.Add (speakerLine, line);
				}

				if (!string.IsNullOrEmpty (optionLine))
				{
					line.AddOption (lineContent);
				}
				else
				{
					line.AddText (text);
				}
			}
		}

		/// <summary>
		/// An unknown lineID returns string.Empty, and so does an unknown option key inside
		/// GetOption.
		/// </summary>
		public string GetLine(string lineID, string optionID)
		{
			if (lines.ContainsKey(lineID))
			{
				if (string.IsNullOrEmpty(optionID))
					return lines[lineID].text;
				else
					return lines[lineID].GetOption(optionID);
			}
			else
			{
				return string.Empty;
			}
		}
	}

	public class Line
	{
		public string text;
		public string name;

		public string id = string.Empty;
		public Dictionary<string, Option> options = new Dictionary<string, Option>();

		public Line(string id, string text, string name)
		{
			this.id = id;
			this.text = text;
			this.name = name;
		}

		/// <summary>
		/// Each call overwrites the text after turning &lt;br&gt; and &lt;p&gt; tags into newlines,
		/// so the last plain row for a line key wins.
		/// </summary>
		public void AddText(string text)
		{
			text = FoMRichText.ConvertToUnityText(text);
			this.text = text;
		}

		/// <summary>
		/// The first row for each option key wins, and later duplicates are ignored. Option text is
		/// stored as given, without the rich-text conversion that line text receives.
		/// </summary>
		public void AddOption(string[] lineContent)
		{
			if (!string.IsNullOrEmpty (lineContent [4])) 
			{
				Option option = null;
				if (!options.TryGetValue (lineContent [4], out option)) 
				{
					option = new Option (lineContent [4], lineContent [6], lineContent[5]);
					options.Add (lineContent [4], option);
				}
			}
		}

		public string GetOption(string optionID)
		{
			if (options.ContainsKey (optionID))
				return options [optionID].text;

			return string.Empty;
		}
	}

	public class Option
	{
		public string text;
		public string name;
		public string id = string.Empty;

		public Option(string id, string text, string name)
		{
			this.id = id;
			this.text = text;
			this.name = name;
		}
	}

	public class TextID
	{
		private const string m_placeHolderTag = "<color=red>PLACEHOLDER:</color> ";

		public int masterID;
		public string locationID;
		public string subLocationID;
		public string conversationID;
		public string lineID;

		public string text;

		private bool m_placeHolderText = false;

		public TextID(int masterID, string locationID, string subLocationID, string conversationID, string lineID)
		{
			this.masterID = masterID;
			this.locationID = locationID;
			this.subLocationID = subLocationID;
			this.conversationID = conversationID;
			this.lineID = lineID;
		}

		/// <summary>
		/// A placeholder TextID skips the lookup and always returns the given text as it is.
		/// </summary>
		public TextID(string text)
		{
			m_placeHolderText = true;

			this.text = text;
		}

		public override string ToString()
		{
			if (!m_placeHolderText)
				return string.Format("[TextID] {0}: {1}, {2}, {3} - {4}", masterID, locationID, subLocationID, conversationID, lineID);
			else
				return text;
		}

		/// <summary>
		/// Tries the localization lookup first, then falls back to the public text field, then
		/// returns a diagnostic message naming the full key. As a result the method never returns
		/// an empty string for a keyed TextID.
		/// </summary>
		public string GetText()
        {
			if (!m_placeHolderText)
            {
				string line = GameManager.Localization.GetConversationLine(this, null);

				if (!string.IsNullOrEmpty (line))
					return line;

				if (!string.IsNullOrEmpty(text))
					return text;


				return string.Format("Could not find any text matching Dialog ID: {0} - {1} - {2} - {3} - {4}", masterID, locationID, subLocationID, conversationID, lineID);
            }
			else
            {
				return text;
            }
        }
    }
}
