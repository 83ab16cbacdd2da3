/*
 * Single-instance holder of syntax settings for SyntaxEdit controls. The constructor registers
 * itself as Instance, builds default outlining settings and loads GlobalSettingsFile if it exists.
 * PrepareCsEditor applies those settings to an editor and gives it a C# lexer with the scheme from
 * SyntaxSettingsFile. The static file names are read at those two points, so they must be set
 * before each one.
 */
using System;
using System.IO;

using QWhale.Editor;
using QWhale.Editor.Dialogs;
using QWhale.Syntax;

using DaltaVex.IO;

namespace DaltaVex.CodeEditor
{
	/// <summary>
	/// Summary description for CodeEditor.
	/// </summary>
	public class CodeEditor
	{
		private static CodeEditor m_instance = null;
		public static string		SettingsDirectory = "";
		public static string		GlobalSettingsFile = "";
		public static string		SyntaxSettingsFile = "";
		private SyntaxSettings		m_pSettings;

		public CodeEditor()
		{
			// A second construction throws. Instance is null until the first one.
			if (m_instance != null)
				throw new Exception("Cannot create more than one instance of CodeEditor!");

			m_instance = this;
			// Overwrites any SettingsDirectory set earlier.
			SettingsDirectory				= Path.Combine( ResourceManager.Instance.BaseDirectory, "CodeEditor" );

			//prepare default settings.
			m_pSettings = new SyntaxSettings();
			m_pSettings.AllowOutlining = true;
			// The XOR flips DrawLines relative to the new settings' default.
			m_pSettings.OutlineOptions ^= OutlineOptions.DrawLines;

			//load settings if there.
			if(Directory.Exists(SettingsDirectory))
			{
				string filename = Path.Combine(SettingsDirectory, GlobalSettingsFile);
				FileInfo fi = new FileInfo(filename);
				if(fi.Exists)
							m_pSettings.LoadFile(filename);
			}
		}

		public void PrepareCsEditor(SyntaxEdit cEditor)
		{
			m_pSettings.ApplyToEdit(cEditor);
			cEditor.Lexer = new CsParser();
			cEditor.Lexer.LoadScheme(Path.Combine(SettingsDirectory, SyntaxSettingsFile));
		}

		public static CodeEditor Instance
		{
			get
			{
				return m_instance;
			}
		}
	}
}
