/*
 * Header of an archive file: two 4-byte tags, nine unsigned 32-bit fields and a 116-byte reserved
 * block. The nine fields are language count, string table size, file count, three offsets, build
 * year, build day and description string ref. Load and Save use the same order, so a full header
 * is 4+4+36+116 = 160 bytes. Has16CharResrefs derives the resref width from the version tag.
 * Browsable(false) hides the layout fields from property grids.
 */
using System;
using System.IO;
using DaltaVex.Utils;
using DaltaVex.IO.ERF.File;

namespace DaltaVex.IO.ERF
{
	/////////////////////////////////////////////////////////////////////////////////////////////
	// ERFHeader Class                                                                         //
	/////////////////////////////////////////////////////////////////////////////////////////////
	
	/// <summary>
	/// Models the header of an ERF file.
	/// </summary>
	public class ERFHeader
	{
		private	byte[] m_lTypeChar	= new byte[4];
		private byte[] m_lVerChar	= new byte[4];
		private uint m_lLanguageCount;
		private uint m_lStringTableSize;
		private uint m_lFileCount;
		private uint m_lOffsetToStringTable;
		private uint m_lOffsetToKeyList;
		private uint m_lOffsetToResourceList;
		private uint m_iBuildYr;
		private uint m_iBuildDay;
		private uint m_lDescription;
		/// <summary>
		/// The reserved block is read and written back unchanged, so it round-trips. A new header
		/// writes zeros.
		/// </summary>
		private byte[] m_bDummy		= new byte[116];

		/// <summary>
		/// Constructs and initializes a new instance
		/// </summary>
		public ERFHeader()
		{
			// A new header has a four-space type and a version that Has16CharResrefs reports as
			// true.
			m_lTypeChar[0] = m_lTypeChar[1] = m_lTypeChar[2] = m_lTypeChar[3] = (byte)' ';
			m_lVerChar[0]  = 86; // V
			m_lVerChar[1]  = 49; // 1
			m_lVerChar[2]  = 46; // .
			m_lVerChar[3]  = 49; // 1
		}

		/// <summary>
		/// Loads the ERF header from the provided reader
		/// </summary>
		/// <param name="cReader">Reader used to load</param>
		public void Load( BinaryReader cReader )
		{
			m_lTypeChar = cReader.ReadBytes( 4 );
			m_lVerChar = cReader.ReadBytes( 4 );
			m_lLanguageCount = cReader.ReadUInt32();
			m_lStringTableSize = cReader.ReadUInt32();
			m_lFileCount = cReader.ReadUInt32();
			m_lOffsetToStringTable = cReader.ReadUInt32();
			m_lOffsetToKeyList = cReader.ReadUInt32();
			m_lOffsetToResourceList = cReader.ReadUInt32();
			m_iBuildYr = cReader.ReadUInt32();
			m_iBuildDay = cReader.ReadUInt32();
			m_lDescription = cReader.ReadUInt32();
			// Unlike the ReadUInt32 calls above, this read does not throw at end of stream. It
			// just returns fewer bytes.
			m_bDummy = cReader.ReadBytes( 116 );
		}

		/// <summary>
		/// Saves the ERF header to the provided writer
		/// </summary>
		/// <param name="cWriter">Writer used to save the ERF header</param>
		public void Save( BinaryWriter cWriter )
		{
			cWriter.Write( m_lTypeChar );
			cWriter.Write( m_lVerChar );
			cWriter.Write( m_lLanguageCount );
			cWriter.Write( m_lStringTableSize );
			cWriter.Write( m_lFileCount );
			cWriter.Write( m_lOffsetToStringTable );
			cWriter.Write( m_lOffsetToKeyList );
			cWriter.Write( m_lOffsetToResourceList );
			cWriter.Write( m_iBuildYr );
			cWriter.Write( m_iBuildDay );
			cWriter.Write( m_lDescription );
			// A short reserved block from a truncated load makes the saved header shorter.
			cWriter.Write( m_bDummy );
		}

		/// <summary>
		/// Gets / Sets the File Type
		/// </summary>
		public string FileType
		{
			get { return CommonUtils.ConvertByteToString( m_lTypeChar ); }
			// Unlike the GFF header, this setter does not pad. A value shorter than four
			// characters gives a shorter tag.
			set { m_lTypeChar = CommonUtils.ConvertStringToBytes( value ); }
		}

		/// <summary>
		/// Gets the File Version
		/// </summary>
		public string FileVersion
		{
			get { return CommonUtils.ConvertByteToString( m_lVerChar ); }
		}

		[System.ComponentModel.Browsable( false )]
		public bool Has16CharResrefs
		{
			get
			{
				// The comparison ignores case. Any other version tag gives false.
				return string.Compare( FileVersion, "V1.1", true ) == 0;
			}
		}

		/// <summary>
		/// Gets / Sets the number of language entries in the localized string field
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public uint LanguageCount
		{
			get { return m_lLanguageCount; }
			set { m_lLanguageCount = value; }
		}

		/// <summary>
		/// Gets / Sets the size (in bytes) of the localized string field
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public uint StringTableSize
		{
			get { return m_lStringTableSize; }
			set { m_lStringTableSize = value; }
		}

		/// <summary>
		/// Gets / Sets the number of IResourceEntry instances (files) in the ERF file
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public uint FileCount
		{
			get { return m_lFileCount; }
			set { m_lFileCount = value; }
		}
		
		/// <summary>
		/// Gets / Sets the offset (in bytes) to the localized string field
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public uint OffsetToStringTable
		{
			get { return m_lOffsetToStringTable; }
			set { m_lOffsetToStringTable = value; }
		}

		/// <summary>
		/// Gets / Sets the offset (in bytes) to the IResourceEntry list which maps the files resref to type, and id
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public uint OffsetToKeyList
		{
			get { return m_lOffsetToKeyList; }
			set { m_lOffsetToKeyList = value; }
		}
		
		/// <summary>
		/// Gets / Sets the offset (in bytes) to the IResourceEntry list which maps the files type, and id to its offset,
		/// size, and compressed size
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public uint OffsetToResourceList
		{
			get { return m_lOffsetToResourceList; }
			set { m_lOffsetToResourceList = value; }
		}

		/// <summary>
		/// Gets / Sets the year that the file was built
		/// </summary>
		public uint BuildYear
		{
			// BuildYear and BuildDay are raw numbers. Nothing here turns them into a date.
			get { return m_iBuildYr; }
			set { m_iBuildYr = value; }
		}

		/// <summary>
		/// Gets / Sets the day of the year that the file was built
		/// </summary>
		public uint BuildDay
		{
			get { return m_iBuildDay; }
			set { m_iBuildDay = value; }
		}

		/// <summary>
		/// Gets / Sets the descriptions StrRef in the talk table for this file
		/// </summary>
		public uint DescriptionStringRef
		{
			get { return m_lDescription; }
			set { m_lDescription = value; }
		}
	}
}
