/*
 * One resource of an archive. Its data comes from the archive it was read from (an offset and a
 * size there), from a file on disk when DiskFilename is set, or from what was last written to the
 * stream that GetStream(true) gave. Data read from a file is loaded on GetStream and dropped again
 * once every stream has been released; written data is kept, as nothing else holds it.
 */
using System.IO;
using DaltaVex.Utils;

namespace DaltaVex.IO.ERF
{
	public class ERFResource : ResourceEntry
	{
		private uint							m_uiOffset;
		private uint							m_uiSize;
		private string							m_sDiskFilename;
		private byte[]							m_aData;
		private MemoryStream					m_cWriteStream;
		private bool							m_bWritten;

		public ERFResource()
		{
			Initialize();
		}

		internal ERFResource( TORMERENResRef cResRef, ushort usResourceType, ERFFile cFile, uint uiOffset, uint uiSize )
		{
			m_cResRef.Value = cResRef.Value;
			m_usResourceType = usResourceType;
			m_cRepository = cFile;
			m_uiOffset = uiOffset;
			m_uiSize = uiSize;
			Initialize();
		}

		/// <summary>
		/// The file on disk this resource's data is read from. Setting it names the resource after
		/// the file and takes its type from the file's extension.
		/// </summary>
		public string DiskFilename
		{
			get
			{
				return m_sDiskFilename;
			}
			set
			{
				m_sDiskFilename = value;
				m_aData = null;
				m_bWritten = false;
				// The extension is in the form ".xxx", but BWResourceTypes wants just "xxx".
				string		sExt = Path.GetExtension( value );
				if ( sExt.Length > 1 )
				{
					sExt = sExt.Remove( 0, 1 );
				}
				m_cResRef.Value = Path.GetFileNameWithoutExtension( value );
				m_usResourceType = BWResourceTypes.GetResourceType( sExt );
			}
		}

		/// <summary>
		/// Writes the resource's data to a file, replacing any file of that name.
		/// </summary>
		public void SaveData( string sFilename )
		{
			Stream		cData = GetStream( false );
			try
			{
				using ( FileStream cFile = new FileStream( sFilename, FileMode.Create, FileAccess.Write, FileShare.None ) )
				{
					cData.CopyTo( cFile );
				}
			}
			finally
			{
				Release();
			}
		}

		/// <summary>
		/// With bWrite, returns an empty stream whose contents become the resource's data on
		/// Release; else a read-only stream over the data.
		/// </summary>
		public override Stream GetStream( bool bWrite )
		{
			GetRef();
			if ( bWrite )
			{
				m_cWriteStream = new MemoryStream();
				return m_cWriteStream;
			}

			if ( m_aData == null )
			{
				if ( m_sDiskFilename != null )
				{
					m_aData = System.IO.File.ReadAllBytes( m_sDiskFilename );
				}
				else if ( m_uiSize == 0 )
				{
					m_aData = new byte[ 0 ];
				}
				else
				{
					m_aData = ( (ERFFile)m_cRepository ).ReadData( m_uiOffset, m_uiSize );
				}
			}
			return new MemoryStream( m_aData, false );
		}

		public override void Release()
		{
			ReleaseRef();
			if ( m_cWriteStream != null )
			{
				m_aData = m_cWriteStream.ToArray();
				m_cWriteStream = null;
				m_bWritten = true;
			}
			else if ( ShouldPurge && !m_bWritten )
			{
				m_aData = null;
			}
		}

		protected override bool Loaded
		{
			get
			{
				return m_aData != null;
			}
		}
	}
}
