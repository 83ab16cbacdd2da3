/*
 * Reads and writes a sound-set file: a header, a table of per-entry offsets, and for each entry a
 * resource name and a string reference. Open clears Entries and rebuilds them from the stream,
 * resolving each name through the ResourceManager singleton as a "wav" resource. Save writes
 * version "V1.1", with the records packed directly after the offset table. Only the path overloads
 * record Filename.
 */
using System;
using System.IO;
using DaltaVex.Utils;
using DaltaVex.IO;

namespace DaltaVex.IO.SSF
{
	/**
	 * Summary description for SSFFile.
	 */
	public class SSFFile
	{
		#region Private Class Data

		private SSFEntryCollection			m_Entries		= new SSFEntryCollection();
		private string						m_sFile			= string.Empty;

		#endregion

		/// <summary>
		/// Only this constructor pre-fills 51 blank entries. The path and stream constructors take
		/// however many entries the data holds.
		/// </summary>
		public SSFFile()
		{
			//create 51 entries.
			for(int i = 0; i< 51; i++)
			{
				this.Entries.Add(new SSFEntry());
			}
		}

		public SSFFile(string sFilename)
		{
			Open(sFilename);
		}

		public SSFFile(Stream cStream)
		{
			Open(cStream);
		}

		#region Loading / Saving
		///
		///* Function/Procedure: Open
		///* Version: V1.0
		///* Language: C# .NET
		///* Notes:  none
		///* History: created 13/5/2005, last modified 25/7/2005
		///* Description: opens file from path
		///* Input: sFilename - represents the path that is to be opened
		///
		public void Open(string sFilename)
		{
			Filename = sFilename;

			// The using block closes the file even if parsing throws. Filename is already set by
			// then and stays set on failure.
			using (FileStream cStream = new FileStream(sFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Open(cStream);
			}
            
		}

		///
		///* Function/Procedure: Open
		///* Version: V1.0
		///* Language: C# .NET
		///* Notes:  none
		///* History: created 13/5/2005, last modified 25/7/2005
		///* Description: opens file from stream
		///* Input: cStream - represents the stream that is to be opened
		///
		public void Open(Stream cStream)
		{
			Entries.Clear();
			BinaryReader cReader = new BinaryReader(cStream);

			// All offsets are measured from where the reader starts, so a sound set embedded
			// inside a larger stream still reads correctly.
			long lOffsetOfStart = cReader.BaseStream.Position;

			cReader.ReadBytes( 4 ); // Signature
			byte []cVersion = cReader.ReadBytes( 4 ); // Version
			uint iNumEntries = cReader.ReadUInt32();
			uint iOffset = cReader.ReadUInt32();

			string sFileVersion = CommonUtils.ConvertByteToString( cVersion ).ToUpper();
			// The version tag, compared without case, selects the 16-character resref layout for
			// every entry.
			bool bIs16CharResrefFormat = string.Compare( sFileVersion, "V1.0", true ) == 0;

			// The offset table is read from byte 40 after the start.
			cReader.BaseStream.Seek( lOffsetOfStart + 40, SeekOrigin.Begin );

			long lBytesRemaining = cReader.BaseStream.Length - cReader.BaseStream.Position;
			// Each offset takes 4 bytes, so 51 entries need 204 bytes after byte 40. The cast to
			// long keeps the multiply from wrapping for huge counts.
			if ( (long)iNumEntries * 4 > lBytesRemaining )
			{
				throw new InvalidDataException( "SSF entry count exceeds the size of the data." );
			}

			uint [] aOffsets = new uint[ iNumEntries ];
			for (uint i = 0; i < iNumEntries; i++)
			{
				aOffsets[i] = cReader.ReadUInt32();
			}

			for (uint i = 0; i < iNumEntries; i++)
			{
				// Each record is reached by its own offset. Entries follow offset-table order, not
				// file position.
				cReader.BaseStream.Seek( lOffsetOfStart + aOffsets[i], SeekOrigin.Begin );
				TORMERENResRef cResRef = new TORMERENResRef();
				cResRef.Load( cReader, false, bIs16CharResrefFormat );
				
				uint iStrRefIndex = cReader.ReadUInt32();

				SSFEntry cNewEntry = new SSFEntry();
				cNewEntry.Resource = ResourceManager.Instance.GetEntry( cResRef, BWResourceTypes.GetResourceType("wav") );
				cNewEntry.StringRef = iStrRefIndex;

				Entries.Add(cNewEntry);
			}
		}

		///
		///* Function/Procedure: Save
		///* Version: V1.0
		///* Language: C# .NET
		///* Notes:  none
		///* History: created 1/6/2005, last modified 3/6/2005
		///* Description: saves file to path specified
		///* Input: sFilename - represents the path that is to be saved to
		///
		public void Save(string sFilename)
		{			
			Filename = sFilename;

			using (FileStream cStream = CommonUtils.CreateWriteStreamOverwriteReadOnly(sFilename, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				Save(cStream);
			}
		}

		public void Save(Stream cStream)
		{
			// The writer is not disposed, so the caller's stream stays open.
			BinaryWriter cWriter = new BinaryWriter(cStream);
			cWriter.Write( CommonUtils.ConvertStringToBytes( "SSF " ) ); // Signature
			cWriter.Write( CommonUtils.ConvertStringToBytes( "V1.1" ) ); // Version

			cWriter.Write( (uint)Entries.Count ); // EntryCount
			cWriter.Write( (uint)40 ); // Offset to start of entries
			// The signature, version, count and offset make 16 bytes. The 24 padding bytes bring
			// the total to 40.
			cWriter.Write( new byte[24] ); // Padding to begin entries at offset 40.

			// Sound resources data
			for (int i = 0; i < Entries.Count; i++)
			{
				// Assumes every saved record is 36 bytes. With 51 entries, the first record sits
				// at 40+204 = 244 and the second at 280.
				cWriter.Write( 40 + 4*Entries.Count + 36*i );
			}

			for (int i = 0; i < Entries.Count; i++)
			{
				ResourceEntry.SafeResRef( Entries[i].Resource ).Save( cWriter, false, false );
				cWriter.Write( Entries[i].StringRef );
			}
		}

		#endregion

		/// <summary>
		/// Gets / Sets Entries
		/// </summary>
		public SSFEntryCollection Entries
		{
			get { return this.m_Entries; }
			set { this.m_Entries = value; }
		}
		
		/// <summary>
		/// Gets / Sets Filename
		/// </summary>
		public string Filename
		{
			get { return this.m_sFile; }
			set { this.m_sFile = value; }
		}
	}
}
