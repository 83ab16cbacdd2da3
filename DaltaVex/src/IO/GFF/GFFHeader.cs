/*
 * Holds the fixed header of a generic file: 4-byte type and version tags followed by twelve
 * unsigned 32-bit values, an offset and a count for each of six arrays. Load and Save handle the
 * same fields in the same order, so a header of 4+4+48 = 56 bytes round-trips byte for byte.
 */
using System;
using System.IO;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// Summary description for GFFHeader.
	/// </summary>
	public class GFFHeader
	{
		/// <summary>
		/// The tags are kept as raw bytes, so loading and saving preserve them exactly.
		/// </summary>
		private	byte[]		m_lTypeChar		= new byte[4];
		private byte[]		m_lVerChar		= new byte[4];
		private uint		m_iStructOff;
		private uint		m_lStructCount;
		private uint		m_lFieldOff;
		private uint		m_lFieldCount;
		private uint		m_lLabelOff;
		private uint		m_lLabelCount;
		private uint		m_lFieldDataOff;
		private uint		m_lFieldDataCount;
		private uint		m_lFieldIndOff;
		private uint		m_lFieldIndCount;
		private uint		m_iListOff;
		private uint		m_iListCount;

		public GFFHeader()
		{
			// A new header has a blank type of four spaces.
			m_lTypeChar[0] = m_lTypeChar[1] = m_lTypeChar[2] = m_lTypeChar[3] = (byte)' ';
			m_lVerChar[0]  = 86; // V
			m_lVerChar[1]  = 51; // 3
			m_lVerChar[2]  = 46; // .
			m_lVerChar[3]  = 50; // 2
		}

		//* Function/Procedure:  Load
		//* Version: V1.0
		//* Language: C# .NET
		//* Notes:  no error checking (assumes end of file not reached/binaryreader instantiated etc)
		//* History: made 24.03.03
		//* Description:  loads in a file header from the binary stream passed in
		//* Input: cReader-binarystream to read file header from
		//* Returns: nothing
		public void Load( BinaryReader cReader )
		{
			// ReadBytes returns fewer bytes at end of stream without throwing. The first
			// ReadUInt32 throws EndOfStreamException on truncated data.
			m_lTypeChar = cReader.ReadBytes( 4 );
			m_lVerChar = cReader.ReadBytes( 4 );
			m_iStructOff = cReader.ReadUInt32();
			m_lStructCount = cReader.ReadUInt32();
			m_lFieldOff = cReader.ReadUInt32();
			m_lFieldCount = cReader.ReadUInt32();
			m_lLabelOff = cReader.ReadUInt32();
			m_lLabelCount = cReader.ReadUInt32();
			m_lFieldDataOff = cReader.ReadUInt32();
			m_lFieldDataCount = cReader.ReadUInt32();
			m_lFieldIndOff = cReader.ReadUInt32();
			m_lFieldIndCount = cReader.ReadUInt32();
			m_iListOff = cReader.ReadUInt32();
			m_iListCount = cReader.ReadUInt32();
		}

		//* Function/Procedure:  Save
		//* Version: V1.0
		//* Language: C# .NET
		//* Notes:  no error checking (assumes binarywriter instantiated etc)
		//* History: made 24.03.03
		//* Description:  saves this file header to the binary stream passed in
		//* Input: cWriter-binarystream to save file header to
		//* Returns: nothing
		public void Save( BinaryWriter cWriter )
		{
			// The tag arrays are written as held. A tag of another length changes the size of the
			// header.
			cWriter.Write( m_lTypeChar );
			cWriter.Write( m_lVerChar );
			cWriter.Write( m_iStructOff );
			cWriter.Write( m_lStructCount );
			cWriter.Write( m_lFieldOff );
			cWriter.Write( m_lFieldCount );
			cWriter.Write( m_lLabelOff );
			cWriter.Write( m_lLabelCount );
			cWriter.Write( m_lFieldDataOff );
			cWriter.Write( m_lFieldDataCount );
			cWriter.Write( m_lFieldIndOff );
			cWriter.Write( m_lFieldIndCount );
			cWriter.Write( m_iListOff );
			cWriter.Write( m_iListCount );
		}

		public string FileType
		{
			get { return CommonUtils.ConvertByteToString( m_lTypeChar ); }
			// Pads to four characters with spaces, so "UTC" becomes "UTC ". Longer values are not
			// cut. A null value throws.
			set { m_lTypeChar = CommonUtils.ConvertStringToBytes( value.PadRight( 4, ' ' ) ); }
		}

		public string FileVersion
		{
			// Read-only here. Only Load changes the version tag.
			get { return CommonUtils.ConvertByteToString( m_lVerChar ); }
		}

		#region Header Information Accessors

		/// <summary>
		/// The offsets and counts are stored as read. Nothing here checks them against each other
		/// or against the stream length.
		/// </summary>
		public uint StructArrayOffset
		{
			get { return m_iStructOff; }
			set { m_iStructOff = value; }
		}

		public uint StructArrayCount
		{
			get { return m_lStructCount; }
			set { m_lStructCount = value; }
		}

		public uint FieldArrayOffset
		{
			get { return m_lFieldOff; }
			set { m_lFieldOff = value; }
		}

		public uint FieldArrayCount
		{
			get { return m_lFieldCount; }
			set { m_lFieldCount = value; }
		}

		public uint LabelArrayOffset
		{
			get { return m_lLabelOff; }
			set { m_lLabelOff = value; }
		}

		public uint LabelArrayCount
		{
			get { return m_lLabelCount; }
			set { m_lLabelCount = value; }
		}

		public uint FieldDataArrayOffset
		{
			get { return m_lFieldDataOff; }
			set { m_lFieldDataOff = value; }
		}

		public uint FieldDataArrayCount
		{
			get { return m_lFieldDataCount; }
			set { m_lFieldDataCount = value; }
		}

		public uint FieldIndicesArrayOffset
		{
			get { return m_lFieldIndOff; }
			set { m_lFieldIndOff = value; }
		}

		public uint FieldIndicesArrayCount
		{
			get { return m_lFieldIndCount; }
			set { m_lFieldIndCount = value; }
		}

		public uint ListIndicesArrayOffset
		{
			get { return m_iListOff; }
			set { m_iListOff = value; }
		}

		public uint ListIndicesArrayCount
		{
			get { return m_iListCount; }
			set { m_iListCount = value; }
		}

		#endregion
	}
}
