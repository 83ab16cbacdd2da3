/*
 * An archive file as a repository: the header, the localized description strings, then one key
 * (name and type) and one resource record (offset and size of the data) for each resource. The
 * file read from stays open until Dispose, as its resources read their data from it when asked.
 * Save writes the whole archive anew, with counts and offsets worked out from what it holds.
 */
using System.Collections.Generic;
using System.IO;
using DaltaVex.Utils;
using DaltaVex.IO.ERF.File;

namespace DaltaVex.IO.ERF
{
	public class ERFFile : ResourceRepository
	{
		private const uint						HeaderSize = 160;

		private ERFHeader						m_cHeader = new ERFHeader();
		private List<ERFLocalizedString>		m_cStrings = new List<ERFLocalizedString>();
		private FileStream						m_cStream = null;

		/// <summary>
		/// An empty archive, whose file type the caller sets on FileHeader.
		/// </summary>
		public ERFFile()
		{
		}

		public ERFFile( string sFilename, bool bPopulate )
		{
			m_sName = sFilename;
			m_cStream = new FileStream( sFilename, FileMode.Open, FileAccess.Read, FileShare.Read );

			if ( bPopulate )
			{
				PopulateRepository();
			}
		}

		public ERFHeader FileHeader
		{
			get
			{
				return m_cHeader;
			}
		}

		/// <summary>
		/// "V1.0" archives hold 16-character names and "V1.1" archives 32-character ones, although
		/// the header reports the latter as Has16CharResrefs.
		/// </summary>
		private bool Old16SizeResRefs
		{
			get
			{
				return !m_cHeader.Has16CharResrefs;
			}
		}

		public override void PopulateRepository()
		{
			Resources.Clear();
			m_cStrings.Clear();

			BinaryReader		cReader = new BinaryReader( m_cStream );
			m_cStream.Seek( 0, SeekOrigin.Begin );
			m_cHeader.Load( cReader );

			m_cStream.Seek( m_cHeader.OffsetToStringTable, SeekOrigin.Begin );
			for ( uint i = 0; i < m_cHeader.LanguageCount; ++i )
			{
				ERFLocalizedString	cString = new ERFLocalizedString();
				cString.Load( cReader );
				m_cStrings.Add( cString );
			}

			ERFKeyInfo[]		aKeys = new ERFKeyInfo[ m_cHeader.FileCount ];
			m_cStream.Seek( m_cHeader.OffsetToKeyList, SeekOrigin.Begin );
			for ( uint i = 0; i < m_cHeader.FileCount; ++i )
			{
				aKeys[ i ] = new ERFKeyInfo();
				aKeys[ i ].Load( cReader, Old16SizeResRefs );
			}

			// The resource records are in the same order as the keys.
			m_cStream.Seek( m_cHeader.OffsetToResourceList, SeekOrigin.Begin );
			foreach ( ERFKeyInfo cKey in aKeys )
			{
				uint			uiOffset = cReader.ReadUInt32();
				uint			uiSize = cReader.ReadUInt32();
				Resources.Add( new ERFResource( cKey.ResRef, cKey.ResourceType, this, uiOffset, uiSize ) );
			}
		}

		internal byte[] ReadData( uint uiOffset, uint uiSize )
		{
			m_cStream.Seek( uiOffset, SeekOrigin.Begin );
			return new BinaryReader( m_cStream ).ReadBytes( (int)uiSize );
		}

		public void Save( string sFilename )
		{
			uint				uiStringTableSize = 0;
			foreach ( ERFLocalizedString cString in m_cStrings )
			{
				uiStringTableSize += 8 + (uint)cString.Value.Length;
			}
			uint				uiKeySize = ( Old16SizeResRefs ? 16u : 32u ) + 8;

			m_cHeader.LanguageCount = (uint)m_cStrings.Count;
			m_cHeader.StringTableSize = uiStringTableSize;
			m_cHeader.FileCount = (uint)Resources.Count;
			m_cHeader.OffsetToStringTable = HeaderSize;
			m_cHeader.OffsetToKeyList = HeaderSize + uiStringTableSize;
			m_cHeader.OffsetToResourceList = m_cHeader.OffsetToKeyList + uiKeySize * m_cHeader.FileCount;

			using ( FileStream cStream = new FileStream( sFilename, FileMode.Create, FileAccess.Write, FileShare.None ) )
			{
				BinaryWriter	cWriter = new BinaryWriter( cStream );
				m_cHeader.Save( cWriter );
				foreach ( ERFLocalizedString cString in m_cStrings )
				{
					cString.Save( cWriter );
				}

				byte[][]		aData = new byte[ Resources.Count ][];
				for ( int i = 0; i < Resources.Count; ++i )
				{
					ERFKeyInfo	cKey = new ERFKeyInfo();
					cKey.ResRef = Resources[ i ].ResRef;
					cKey.ResourceID = (uint)i;
					cKey.ResourceType = Resources[ i ].ResourceType;
					cKey.Save( cWriter, Old16SizeResRefs );

					MemoryStream	cData = new MemoryStream();
					Resources[ i ].GetStream( false ).CopyTo( cData );
					Resources[ i ].Release();
					aData[ i ] = cData.ToArray();
				}

				uint			uiOffset = m_cHeader.OffsetToResourceList + 8 * m_cHeader.FileCount;
				foreach ( byte[] aResource in aData )
				{
					cWriter.Write( uiOffset );
					cWriter.Write( (uint)aResource.Length );
					uiOffset += (uint)aResource.Length;
				}
				foreach ( byte[] aResource in aData )
				{
					cWriter.Write( aResource );
				}
			}
		}

		public override IResourceEntry CreateResource( TORMERENResRef cName, ushort usResourceType )
		{
			// The new resource holds no data until something is written to it.
			ERFResource			cEntry = new ERFResource( cName, usResourceType, this, 0, 0 );
			Resources.Add( cEntry );
			return cEntry;
		}

		public override IResourceEntry CopyResource( IResourceEntry cEntry )
		{
			return CopyResource( cEntry, cEntry.ResRef );
		}

		public override IResourceEntry CopyResource( IResourceEntry cEntry, TORMERENResRef cNewName )
		{
			IResourceEntry		cCopy = CreateResource( cNewName, cEntry.ResourceType );
			cEntry.GetStream( false ).CopyTo( cCopy.GetStream( true ) );
			cEntry.Release();
			cCopy.Release();
			return cCopy;
		}

		public override void Dispose( bool bDisposing )
		{
			if ( bDisposing && m_cStream != null )
			{
				m_cStream.Close();
				m_cStream = null;
			}
			base.Dispose( bDisposing );
		}
	}
}
