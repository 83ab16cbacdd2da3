/*
 * Opens a ZIP archive from a file path and fills the repository with one entry per file in it,
 * named by file name without extension and typed by the extension. A map from lower-cased file
 * name to the archive's full entry path lets GetStreamAndLength turn a resource name back into an
 * archive entry and open a stream on it. The archive stays open until Dispose closes it.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using DaltaVex.Utils;
using System.Collections.Specialized;

namespace DaltaVex.IO
{
	public class ZIPResourceRepository : ResourceRepository
	{
		private ZipFile							m_cZipFile = null;
		private StringDictionary				m_cLowerCaseNameDictionary = new StringDictionary();

		public ZIPResourceRepository( string sFilename )
		{
			m_sName = sFilename;
			// The archive is opened and read at once, so the constructor fails if the file cannot
			// be opened as a ZIP.
			m_cZipFile = new ZipFile( sFilename );

			PopulateRepository();
		}

		public override void Dispose()
		{
			Dispose(true);
		}

		public override void Dispose(bool bDisposing)
		{
			if ( bDisposing && m_cZipFile != null )
			{
				m_cZipFile.Close();
				m_cZipFile = null;
			}
			base.Dispose(bDisposing);
		}

		public override void PopulateRepository()
		{
			// Clearing first lets the method be run again without duplicates; the list's Cleared
			// event also empties the base class's tables.
			Resources.Clear();
			m_cLowerCaseNameDictionary.Clear();
			foreach ( ZipEntry entry in m_cZipFile )
			{
				if (!entry.IsDirectory)
				{
					// Keep a lower case mapping to the actual name in the archive so that we
					// can find the entry faster
					string		sFullNameLower = Path.GetFileName( entry.Name ).ToLower();
					if ( !m_cLowerCaseNameDictionary.ContainsKey( sFullNameLower ) )
					{
						m_cLowerCaseNameDictionary.Add( sFullNameLower, entry.Name );
					}
					else
					{
						m_cLowerCaseNameDictionary[ sFullNameLower ] = entry.Name;
					}

					// E.g. "doors/Door01.mdb" gives ".mdb", trimmed to "mdb"; a name with no
					// extension gives an empty string, which is left as is.
					string		sExt = Path.GetExtension( entry.Name );
					// The extension is actually in the form of ".xxx", but we only want the "xxx" for our calls
					// to BWResourceTypes
					if ( sExt.Length > 1 )
					{
						sExt = sExt.Remove( 0, 1 );
					}
					ZIPResourceEntry	cEntry = new ZIPResourceEntry( new TORMERENResRef( Path.GetFileNameWithoutExtension( entry.Name ) ), 
						BWResourceTypes.GetResourceType( sExt ), this );
					// Adding raises Inserted, which is what indexes the entry in the base class's
					// tables.
					Resources.Add( cEntry );
				}
			}
		}

		public override IResourceEntry CreateResource( TORMERENResRef cName, ushort usResourceType )
		{
			// The entry is only added to the list; nothing is written into the archive.
			ZIPResourceEntry	cEntry = new ZIPResourceEntry( cName, usResourceType, this );
			Resources.Add( cEntry );
			return cEntry;
		}

		public override IResourceEntry CopyResource( IResourceEntry cEntry )
		{
			return CopyResource( cEntry, cEntry.ResRef );
		}

		public override IResourceEntry CopyResource( IResourceEntry cEntry, TORMERENResRef cNewName )
		{
			// Both CopyResource overloads end here and always throw.
			throw new Exception("Can't copy a resource in a ZIP file.  You don't have that power!");
		}

		/// <summary>
		/// Retrieves a Stream object representing the underlying data of the requested resource,
		/// along with the length of that data.
		/// </summary>
		/// <param name="sFullName">The full name of the resource to retrieve</param>
		/// <param name="cStream">A stream of the resource, or null if it could not be found</param>
		/// <param name="lLength">The length of the resource data</param>
		public void GetStreamAndLength( string sFullName, out Stream cStream, out long lLength )
		{
			// The outputs are reset first so that every early return leaves a null stream and a
			// length of 0.
			cStream = null;
			lLength = 0;

            if ( m_cZipFile == null )
            {
                return;
            }

            // We should always find the file in the dictionary because we should
			// have populated them both at the same time.
			if ( !m_cLowerCaseNameDictionary.ContainsKey( sFullName ) )
			{
				return;
			}
			// This is the actual name of the entry in the archive
			string			sEntryName = m_cLowerCaseNameDictionary[ sFullName ];

			ZipEntry		entry = m_cZipFile.GetEntry( sEntryName );

			if ( entry != null )
			{
				// The stream reads from the open archive, so it must be used before Dispose closes
				// the file.
				cStream = m_cZipFile.GetInputStream( entry );
				lLength = entry.Size;
			}
		}
	}
}
