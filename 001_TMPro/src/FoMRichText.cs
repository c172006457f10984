/*
 * Turns the game's <br> and <p> markup in text into newline characters for Unity text display, and
 * offers helpers that strip trailing breaks or merge double breaks into paragraphs.
 */
using UnityEngine;

public class FoMRichText
{
	public const string Break = "<br>";
	public const string Paragraph = "<p>";

    private static readonly string m_systemNewLine;
    public static string SystemNewLine => m_systemNewLine;

    private static readonly string m_systemParagraph;

	private const string m_quadReplace = "<quad class=";

    static FoMRichText()
    {
        m_systemNewLine = "\n";
        m_systemParagraph = m_systemNewLine + m_systemNewLine;
    }

    /// <summary>
    /// Null or empty input is returned unchanged.
    /// </summary>
    public static string ConvertToUnityText(string text)
	{
		if (!string.IsNullOrEmpty (text))
			text = DoConvertToUnityText (text);

		return text;
	}

	/// <summary>
	/// Each &lt;br&gt; becomes one newline and each &lt;p&gt; becomes two newlines.
	/// </summary>
	private static string DoConvertToUnityText(string text)
	{
		text = text.Replace (Break, m_systemNewLine);
		text = text.Replace (Paragraph, m_systemParagraph);

		return text;
	}

	/// <summary>
	/// Removes any run of trailing tags in any mix. For example, "Hi&lt;br&gt;&lt;p&gt;" becomes
	/// "Hi".
	/// </summary>
	public static string TrimTrailingBreak(string text)
	{
		while (text.EndsWith (Break) || text.EndsWith (Paragraph)) 
		{
			if (text.EndsWith (Break))
				text = text.Substring (0, text.Length-Break.Length);
			else if (text.EndsWith(Paragraph))
				text = text.Substring(0, text.Length-Paragraph.Length);
		}

		return text;
	}

	/// <summary>
	/// Only adjacent pairs are merged. For example, "&lt;br&gt;&lt;br&gt;&lt;br&gt;" becomes
	/// "&lt;p&gt;&lt;br&gt;".
	/// </summary>
	public static string DoubleBreakToParagraph(string text)
	{
		return text.Replace("<br><br>", Paragraph);
	}
}
