/*
 * Copies the column, line, file and method name out of a StackFrame into serializable fields. It
 * also derives a file path relative to the project's data folder, which ToString and AssetPath
 * use.
 */
using System;
using UnityEngine;
using System.Diagnostics;
using System.Reflection;

[Serializable]
public class ConsoleMessageFrame
{
	[SerializeField]
	private int m_columnNumber;
	[SerializeField]
	private int m_lineNumber;
	[SerializeField]
	private string m_fileName;
	[SerializeField]
	private string m_methodName;
	[SerializeField]
	private string m_shortFileName;
	
	public ConsoleMessageFrame(StackFrame stackFrame)
	{
		m_columnNumber = stackFrame.GetFileColumnNumber();
		m_lineNumber = stackFrame.GetFileLineNumber();
		m_fileName = stackFrame.GetFileName();
		m_methodName = stackFrame.GetMethod().Name;
		m_shortFileName = GetShortFileName(m_fileName);
	}

	public int ColumnNumber
	{
		get
		{
			return m_columnNumber;
		}
	}

	public int LineNumber
	{
		get
		{
			return m_lineNumber;
		}
	}

	public string FileName
	{
		get
		{
			return m_fileName;
		}
	}

	public string MethodName
	{
		get
		{
			return m_methodName;
		}
	}

	/// <summary>
	/// Backslashes are replaced first so the path can match Application.dataPath, whose separators
	/// are forward slashes. The prefix and the separator after it are then removed
	/// case-insensitively, so "&lt;dataPath&gt;/Scripts/A.cs" becomes "Scripts/A.cs". Null or empty
	/// names are returned unchanged.
	/// </summary>
	private string GetShortFileName(string fileName)
	{
		if (!string.IsNullOrEmpty(fileName))
		{
			fileName = fileName.Replace("\\", "/");
			if (fileName.StartsWith(Application.dataPath, StringComparison.CurrentCultureIgnoreCase))
			{
				fileName = fileName.Remove(0, Application.dataPath.Length + 1);
			}
		}
		return fileName;
	}

	public override string ToString()
	{
		return m_shortFileName + ": " + m_methodName + ": " + m_lineNumber;
	}
	
	/// <summary>
	/// This is only a project-relative path when GetShortFileName stripped the data-folder prefix;
	/// otherwise the full path follows "Assets/".
	/// </summary>
	public string AssetPath
	{
		get
		{
			return "Assets/" + m_shortFileName;
		}
	}
}
