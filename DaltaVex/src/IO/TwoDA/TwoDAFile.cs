/*
 * Reads and writes a whitespace-separated text table with a version line, an optional DEFAULT
 * line, a row of column titles, and data rows whose first token is a row label. Load splits each
 * line with CreateStringCollection and appends the tokens to one TwoDAColumn per title. Save
 * measures every cell with GetWidths and RowTitleWidth and writes right-aligned, fixed-width text.
 * The row count is read from the first column only, so every column is read up to the first
 * column's length.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Text;
using DaltaVex.Utils;

namespace DaltaVex.IO.TwoDA
{
	/// <summary>
	/// TwoDAFile encapsulates the file IO operations for a 
	/// Bioware 2DA file.
	/// </summary>
	public class TwoDAFile
	{
		/// <summary>
		/// Initializes a new instance of the TwoDAFile class.
		/// </summary>
		public TwoDAFile()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the TwoDAFile class.
		/// </summary>
		/// <param name="sFilename">The location on the disk of
		/// the file to load from.</param>
		public TwoDAFile(string sFilename)
		{
			// Name is set before loading, so it already holds the path if Load throws.
			Name = sFilename;
			Load(sFilename);
		}

		/// <summary>
		/// Initializes a new instance of the TwoDAFile class.
		/// </summary>
		/// <param name="cStream">The stream to load the 2DA file from.</param>
		public TwoDAFile(Stream cStream)
		{
			// Name stays empty here, since a stream carries no file name.
			Load(cStream);
		}

		/// <summary>
		/// Loads a 2DA file from the disk.
		/// </summary>
		/// <param name="sFilename">The location to load the file from.</param>
		public void Load(string sFilename)
		{
			// FileShare.Read lets other readers keep the file open, and the using block closes the
			// file whether Load(Stream) returns or throws.
			using (FileStream cFile = new FileStream(sFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
				Load(cFile);
		}
		
		/// <summary>
		/// Loads a 2DA file from a stream.
		/// </summary>
		/// <param name="cStream">The stream to load the file from.</param>
		public void Load(Stream cStream)
		{
			// Clearing first makes a reload into an existing instance replace the columns rather
			// than add to them; DefaultValue is reset because a file without a DEFAULT line never
			// sets it.
			Columns.Clear();
			DefaultValue = string.Empty;

			// The reader is not disposed, so the caller's stream stays open; Load(string) closes
			// its own FileStream.
			StreamReader cFile = new StreamReader(cStream);

			// Read in the Junk
			string[] saFileTypeAndVersion = cFile.ReadLine().Trim().ToUpper().Split(new char[]{' ', '\t'});

			// The first line is trimmed, upper-cased and split on single spaces and tabs, so "2da
			// v2.0" passes, but two spaces between the tokens produce an empty middle token and
			// the check fails.
			if (saFileTypeAndVersion.Length != 2 || saFileTypeAndVersion[0] != "2DA" ||
				saFileTypeAndVersion[1] != "V2.0" )
			{
				throw new Exception("這個檔案不是有效的2DA檔或者版本不正確");
			}
			
			// After trimming, the second line is a DEFAULT line, a blank line, or the title row
			// itself; a bare "DEFAULT:" loses its trailing space to Trim and is then taken as the
			// title row.
			string sDefaultResult = cFile.ReadLine().Trim();
			bool bIsNotDefaultSpecificationLine = false;
			if (sDefaultResult.StartsWith("DEFAULT: ") )
			{
				this.DefaultValue = sDefaultResult.Remove(0, "DEFAULT: ".Length);
			}
			else if (sDefaultResult != null && sDefaultResult.Length > 0)
			{
				bIsNotDefaultSpecificationLine = true;
			}

			// I should read in the first blank lines
			string sCurrLine = null;

			// After a DEFAULT or blank second line, further blank lines are skipped until the
			// title row is reached.
			if (!bIsNotDefaultSpecificationLine) 
			{
				while (sCurrLine == null || sCurrLine.Length == 0)
					sCurrLine = cFile.ReadLine().Trim();
			}
			else 
			{
				sCurrLine = sDefaultResult;
			}

			// I should get the headings for the columns.
			StringCollection cTitles = CreateStringCollection(sCurrLine);

			foreach (string sTitle in cTitles) 
			{
				// One column is created per title, in file order, and each column is given this
				// file as its owner.
				Columns.Add(new TwoDAColumn(sTitle, this));
			}

			while((sCurrLine = cFile.ReadLine() ) != null) 
			{
				// Token 0 is the row label and is discarded; rows are identified by position, so
				// labels that are out of sequence are renumbered from 0 when saved.
				StringCollection cValues = CreateStringCollection(sCurrLine.Trim() );
				if (cValues.Count == 0) 
					continue; // This is a blank line.

				for (int i = 0; i < Columns.Count; i++) 
				{
					// Token i+1 goes to column i, and extra tokens are ignored. Example: with
					// titles A B C, the row "0 x y" adds "x" to A and "y" to B, and C gets the
					// empty cell "****" for that row.
					if (cValues.Count > (i + 1) ) 
						Columns[i].Add(cValues[i + 1] );
					else
						Columns[i].Add("****");
				}
			}
		}
		
		/// <summary>
		/// Saves a 2da file to the drive.
		/// </summary>
		/// <param name="sFilename">The file name to save to.</param>
		public void Save(string sFilename)
		{
			using (FileStream cFile = CommonUtils.CreateWriteStreamOverwriteReadOnly(sFilename, 
				FileMode.Create, FileAccess.Write, FileShare.None) )
				Save(cFile);
		}

		/// <summary>
		/// Saves a 2DA file to a stream.
		/// </summary>
		/// <param name="cStream">The stream to save the 2DADile to.</param>
		public void Save(Stream cStream)
		{
			//efficiency is <b>not</b> an issue here

			StreamWriter sw = new StreamWriter(cStream);

			sw.WriteLine("2DA V2.0");

			// An empty default writes a blank second line, which Load accepts and skips.
			if (this.DefaultValue != string.Empty)
			{
				sw.WriteLine("DEFAULT: " + this.DefaultValue);
			}
			else
			{
				sw.WriteLine(string.Empty);
			}
			
			int[] iaLengths = GetWidths();
			int nRowTitleWidth = RowTitleWidth;

			// The title row starts with a blank gutter one character wider than the row labels.
			string pad = new String(' ', nRowTitleWidth + 1); //Extra space is used to help seperate columns.
			sw.Write(pad);
			for (int j = 0; j < Columns.Count; j++)
			{
				// PadLeft right-aligns to a width that GetWidths always makes larger than both the
				// title and every cell, so at least one space separates neighbouring columns.
				sw.Write(Columns[j].Title.PadLeft(iaLengths[j] ) );
			}
			sw.Write(sw.NewLine); //Write end of line.
			
			for (int i = 0; i < RowCount; i++)
			{
				// Row labels are written as 0 to RowCount-1, right-aligned to RowTitleWidth.
				sw.Write(i.ToString().PadLeft(nRowTitleWidth) );

				for (int j = 0; j < Columns.Count; j++)
				{
					sw.Write(Columns[j].LiteralValue(i).PadLeft(iaLengths[j], ' ') );
				}

				sw.Write(sw.NewLine); //Use local value of line ending.
			}

			// Flush pushes the buffered text into the stream; the writer is not disposed, so the
			// stream stays open for the caller.
			sw.Flush();
		}

		/// <summary>
		/// Splits a line at whitespace except inside double quotes, and keeps the quote marks in
		/// the token. Example: `3 "Long Sword" 12` yields `3`, `"Long Sword"` and `12`. The quote
		/// state carries from token to token, so an unclosed quote joins the rest of the line into
		/// one token.
		/// </summary>
		private StringCollection CreateStringCollection(string sLine)
		{
			bool bQuoteScope = false;

			StringCollection cResult = new StringCollection();
			for (int i = 0; i < sLine.Length; i++)
			{
				StringBuilder cCurrString = new StringBuilder();
				// The inner loop consumes one token, and the outer i++ then steps past the
				// whitespace that stopped it; runs of whitespace leave empty builders, which are
				// dropped.
				for (; i < sLine.Length && (!Char.IsWhiteSpace(sLine[i]) || bQuoteScope); i++) // As "long" as it's not white space - go.
				{
					cCurrString.Append(sLine[i]);

					if (sLine[i] == '\"')
						bQuoteScope = !bQuoteScope;
				}

				if (cCurrString.Length > 0) 
					cResult.Add(cCurrString.ToString() );
			}

			return cResult;
		}

		#region Calculation utillity methods.
		/// <summary>
		/// Gets the widths of the cells for each column in the grid.
		/// </summary>
		/// <remarks>Widths represent number of characters, this will 
		/// include one space of buffer per column</remarks>
		private int[] GetWidths()
		{
			int[] iaLens = new int[Columns.Count];
			for (int i = 0; i < Columns.Count; i++) //The column index
			{
				// A width starts at the title length + 5, and a cell whose length + 1 exceeds it
				// resets it to the cell length + 6. Example: the title "Name" gives 9; a
				// 12-character cell gives 13 > 9, so the width becomes 18, and later cells of up
				// to 17 characters leave it unchanged.
				int nCellWidth = Columns[i].Title.Length + 5;
				for (int j = 0; j < RowCount; j++) //The index into row i
				{
					int nResultStringWidth = Columns[i].LiteralValue(j).Length + 1;
					if (nResultStringWidth > nCellWidth)
						nCellWidth = nResultStringWidth + 5;
				}
				iaLens[i] = nCellWidth;
			}
			return iaLens;
		}

		/// <summary>
		/// Forms a string out of the requested string, left aligned.
		/// </summary>
		/// <param name="sVar">The string to format.</param>
		/// <param name="nLen">The number of characters to format with.</param>
		/// <returns>A formatted string.</returns>
		private string GetPaddedString(string sVar, int nLen)
		{
			string sCell = sVar;
			if (sVar.Length < nLen)
			{
				for (int k = sVar.Length; k < nLen; k++)
				{
					sCell += " "; //Fill in the extra space with spaces.
				}
			}

			return sCell;
		}

		#endregion

		/// <summary>
		/// The title of the 2da file, empty for unknown/untitled.
		/// </summary>
		public string Name = string.Empty;

		/// <summary>
		/// The list of column info.
		/// </summary>
		public TwoDAColumnCollection Columns = new TwoDAColumnCollection();

		/// <summary>
		/// The 2da default value for this file.
		/// </summary>
		public string DefaultValue = string.Empty;

		/// <summary>
		/// Gets the maxium digit width for a row title.
		/// </summary>
		int RowTitleWidth
		{
			get
			{
				//start with the minimum width
				int nResultWidth = 1;

				//whittle away the rows in decimal at a time to see how many there are
				int nRows = RowCount;
				// Adds one per decimal digit of RowCount to the starting 1. Example: 100 rows
				// divide as 100, 10, 1, so the width is 4; zero rows give 1.
				while (nRows > 0)
				{
					nRows /= 10;
					++nResultWidth;
				}

				return nResultWidth;
			}
		}

		/// <summary>
		/// Gets the number of rows in the 2da file.
		/// </summary>
		[Browsable(false)]
		public int RowCount
		{
			get
			{
				// With no columns there are no rows.
				if (Columns.Count > 0)
					return Columns[0].Count;

				return 0;
			}
		}

		/// <summary>
		/// Gets the column with a specific case insensitive title.
		/// </summary>
		[Browsable(false)]
		public TwoDAColumn this[string sColumnName]
		{
			get
			{
				// The match is case-insensitive and the first column with that title wins; null is
				// returned when none matches.
				foreach (TwoDAColumn cColumn in Columns)
				{
					if (String.Compare(cColumn.Title, sColumnName, true) == 0)
						return cColumn;
				}

				return null;
			}
		}
	}
}
