/*
 * Describes one downloadable file: its path, SHA-1 content hash, uncompressed and compressed
 * sizes, type, flags and the IDs of the servers that carry it, with most fields exposed as XML
 * attributes. The public constructor hashes and measures a local file. compressTo then writes a
 * compressed copy next to an output path and records that copy's size and hash. SynchronizeToDisk
 * later rehashes a local file and checks the compressed copy to set the status. Server IDs sit in
 * one list that the add, remove and reset methods and the Servers property all edit, and adding
 * refuses duplicates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DaltaVex.IO;
using DaltaVex.Utils;
using SevenZip;

namespace DaltaVex.Downloader
{
    /// <summary>
    /// Represents a file that can be downloaded from a given remote server.
    /// </summary>
    public class DownloadableResource
    {
        /// <summary>
        /// The type of file, with the enum value equating to Aurora's
        /// enum values.
        /// </summary>
        public enum FileType
        {
            DirectoryEntry = 0,
            Hak = 1,
            Tlk = 2,
            Music = 3,
        }

        /// <summary>
        /// Status of the resource with respect to the local file overlay.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// ResourceStatus is excluded from XML, so status is recomputed rather than stored;
            /// compressTo and SynchronizeToDisk set UpToDate, Modified and TargetNotFound here.
            /// </summary>
            New = 0,
            Modified = 1,
            Deleted = 2,
            TargetNotFound = 3,
            UpToDate = 4,
            Invalid = 5,
        }

        private FileType _type;
        /// <summary>
        /// _downloadSize is the byte length of the compressed copy and _size that of the
        /// uncompressed file.
        /// </summary>
        private long _downloadSize;
        private long _size;
        private bool _excluded;
        private List<string> _servers;
        private bool _critical;
        private Status _status;
        /// <summary>
        /// _hash belongs to the uncompressed file and _downloadHash to the compressed copy; both
        /// start empty, and an empty _downloadHash makes SynchronizeToDisk report Modified.
        /// </summary>
        private string _hash = string.Empty;
        private string _name = string.Empty;
        private string _fullName = string.Empty;
        private string _urlOverride = string.Empty;
        private string _downloadHash = string.Empty;

        /// <summary>
        /// Default constructor, initializes status and list of servers.
        /// </summary>
        private DownloadableResource(  )
        {
            // Leaves the object UpToDate with no servers; the public constructor instead leaves
            // _status at the enum default, New, because New is 0.
            this._status = DaltaVex.Downloader.DownloadableResource.Status.UpToDate;
            this._servers = new List<string>();
        }

        /// <summary>
        /// Initializes the resource with the given domain's file name, type and
        /// the remote server that will download the file.
        /// </summary>
        /// <param name="sFullName"></param>
        /// <param name="type"></param>
        /// <param name="sDefaultDownloadServerId"></param>
        public DownloadableResource( string sFullName, FileType type,
            string sDefaultDownloadServerId )
        {
            this._servers = new List<string>();

            this._name = Path.GetFileName( sFullName );
            this._type = type;
            this._fullName = sFullName;
            // Hashes the whole file and then reads its length, so sFullName must name an existing
            // readable file; FileInfo.Length throws FileNotFoundException otherwise.
            this._hash = CommonUtils.GetHashFromFileContent( this._fullName,
                CommonUtils.HashType.SHA1 );

            // set size
            FileInfo cFile = new FileInfo( this._fullName );
            this._size = cFile.Length;

            // add default server id
            this.addServerRef( sDefaultDownloadServerId );
        }

        /// <summary>
        /// Returns the filename of the resource as its string representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this._name;
        }

        /// <summary>
        /// Compresses to output directory and updates appropriate fields
        /// like download hash and compressed size.
        /// </summary>
        /// <param name="sOutputPath"></param>
        public void compressTo( string sOutputPath,
            SevenZip.ICodeProgress progressCallback )
        {
            // The compressed copy is named after the file name plus a fixed suffix inside
            // sOutputPath; SynchronizeToDisk builds the same name to find it again.
            string sOutFile = Path.Combine( sOutputPath, this._name +
                Demeanor.StringEncryptor.ᐁ("ᒗᓕᓣᓖᓊ") );

            SevenZip.SevenZipHandler.CompressFile( this._fullName,
                sOutFile, progressCallback );

            // Both lengths are read after compression finishes: cFileSource points at the
            // compressed output and gives the download size, while cFileTarget points at the
            // original and refreshes the uncompressed size.
            FileInfo cFileTarget = new FileInfo(this._fullName);
            FileInfo cFileSource = new FileInfo(
                Path.Combine( sOutputPath, this._name +
                Demeanor.StringEncryptor.ᐁ("ᒗᓕᓣᓖᓊ") ) );

            this._downloadSize = cFileSource.Length;
            this._size = cFileTarget.Length;

            cFileSource = null;
            cFileTarget = null;

            // set the download hash from the new file written
            this._status = DaltaVex.Downloader.DownloadableResource.Status.UpToDate;
            // Hashing the written compressed file lets a later SynchronizeToDisk detect a
            // compressed copy that changed or was replaced.
            this._downloadHash = CommonUtils.GetHashFromFileContent( sOutFile,
                CommonUtils.HashType.SHA1 );
        }

        /// <summary>
        /// Adds a new server reference.
        /// </summary>
        /// <param name="sServerId"></param>
        public void addServerRef( string sServerId )
        {
            // Adding an ID already present does nothing, so the list holds each ID at most once as
            // long as it is filled only through this method.
            if ( !( this.GetHasServer( sServerId ) ) ) this._servers.Add( sServerId );
        }

        /// <summary>
        /// Tries to remove a server reference.
        /// </summary>
        /// <param name="sServerId"></param>
        public void removeServerRef( string sServerId )
        {
            if ( this.GetHasServer( sServerId ) ) this._servers.Remove( sServerId );
        }

        /// <summary>
        /// Compares a resource to the one on local disk and synchronizes it to that.
        /// </summary>
        public void SynchronizeToDisk( string sCompareTo, string sOutPath )
        {
            // see if the checksums are the same
            string sOtherHash = CommonUtils.GetHashFromFileContent(
                sCompareTo, CommonUtils.HashType.SHA1 );

            // Same path compressTo writes: output folder, resource name, fixed suffix.
            string sFile = Path.Combine( sOutPath, this.Name ) +
                Demeanor.StringEncryptor.ᐁ("ᒗᓕᓣᓖᓊ");

            // Starts from UpToDate and downgrades in order of priority: a changed source hash wins
            // over a missing compressed copy, which wins over a compressed copy whose hash differs
            // or was never recorded.
            this._status = DaltaVex.Downloader.DownloadableResource.Status.UpToDate;

            // if they are not, the resources are modified
            if ( this._hash.CompareTo( sOtherHash ) != 0 )
            {
                // Takes over the new hash and size so the description follows the local file; the
                // download hash and size are left for the next compressTo.
                this._hash = sOtherHash;
                this._size = new FileInfo( sCompareTo ).Length;
                this._status = DaltaVex.Downloader.DownloadableResource.Status.Modified;
            }
            // make sure there's a compressed file to download
            else if ( !( File.Exists( sFile ) ) )
            {
                this._status = DaltaVex.Downloader.DownloadableResource.Status.TargetNotFound;
            }
            // make sure the compressed file matches in hash
            else if ( this._downloadHash.Length == 0 ||
                this._downloadHash.CompareTo( CommonUtils.GetHashFromFileContent( sFile,
                    CommonUtils.HashType.SHA1 ) ) != 0 )
            {
                // if not, we modify it
                this._status = DaltaVex.Downloader.DownloadableResource.Status.Modified;
            }

            // set the file location to compare to
            this.FullName = sCompareTo;
        }

        /// <summary>
        /// Reset the servers list and default to the provided ID if it is not null
        /// </summary>
        /// <param name="sDefaultId"></param>
        public void ResetServers( string sDefaultId )
        {
            // Passing null leaves the resource with no servers, which makes IsDownloadable false.
            this._servers.Clear();

            if ( sDefaultId != null )
            {
                this.addServerRef( sDefaultId );
            }
        }

        /// <summary>
        /// Returns a reference to the list of server ids it refers to
        /// </summary>
        /// <returns></returns>
        public List<string> GetServerIds()
        {
            // Returns the live list, so changes made by the caller skip addServerRef's duplicate
            // check; Servers hands out a copy instead.
            return this._servers;
        }

        /// <summary>
        /// Returns whether or not the file is associated to a given server.
        /// </summary>
        /// <param name="sServerId"></param>
        /// <returns></returns>
        public bool GetHasServer( string sServerId )
        {
            return this._servers.Contains( sServerId );
        }

        /// <summary>
        /// The type of file.
        /// </summary>
        [XmlAttributeAttribute( "type" )]
        public FileType Type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        /// <summary>
        /// The full path to the file.
        /// </summary>
        [XmlIgnore]
        public string FullName
        {
            // FullName is XmlIgnore, so a deserialized resource has an empty path until
            // SynchronizeToDisk or this setter fills it.
            get { return this._fullName; }
            set { this._fullName = value; }
        }

        /// <summary>
        /// The checksum of the file.
        /// </summary>
        [XmlAttribute( "hash" )]
        public string HashString
        {
            get { return this._hash; }
            set { this._hash = value; }
        }

        /// <summary>
        /// The checksum of the downloaded (potentially compressed)
        /// version of the file.
        /// </summary>
        [XmlAttribute( "downloadHash" )]
        public string DownloadHashString
        {
            get { return this._downloadHash; }
            set { this._downloadHash = value; }
        }

        /// <summary>
        /// The filename of the file.
        /// </summary>
        [XmlAttribute( "name" )]
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// The size of the file as it is downloaded.
        /// </summary>
        [XmlAttribute( "dlsize" )]
        public long DownloadSize
        {
            get { return this._downloadSize; }
            set { this._downloadSize = value; }
        }

        /// <summary>
        /// The uncompressed size in bytes of the file.
        /// </summary>
        [XmlAttribute( "size" )]
        public long Size
        {
            get { return this._size; }
            set { this._size = value; }
        }

        /// <summary>
        /// Whether or not the resource is a self-updating client file that
        /// must be processed differently.
        /// </summary>
        [XmlAttribute( "critical" )]
        public bool Critical
        {
            get { return this._critical; }
            set { this._critical = value; }
        }

        /// <summary>
        /// The list of servers that can download this file.
        /// </summary>
        [XmlArray( "server-ref" )]
        public string[] Servers
        {
            // The getter builds a fresh array each time, so editing the returned array leaves the
            // internal list unchanged.
            get {
                string[] aServers = new string[this._servers.Count];
                this._servers.CopyTo( aServers );

                return aServers;
            }
            set {
                // A null array is ignored and the current servers stay; any other array replaces
                // the list as given, duplicates included, because it does not go through
                // addServerRef.
                if ( value == null ) return;

                this._servers.Clear();

                foreach ( string s in value ) this._servers.Add( s );
            }
        }

        /// <summary>
        /// Resource's status.
        /// </summary>
        [XmlIgnore]
        public Status ResourceStatus
        {
            get { return this._status; }
            set { this._status = value; }
        }

        /// <summary>
        /// Whether or not the file can be downloaded from a remote server.
        /// </summary>
        [XmlIgnore]
        public bool IsDownloadable
        {
            // True once at least one server ID is listed; the URL override and the exclude flag
            // play no part.
            get { return this._servers.Count > 0; }
        }

        /// <summary>
        /// Whether or not to exclude the file.
        /// </summary>
        [XmlAttribute( "exclude" )]
        public bool Excluded
        {
            get { return this._excluded; }
            set { this._excluded = value; }
        }

        /// <summary>
        /// The URL override of the resource.
        /// </summary>
        [XmlAttribute( "urlOverride" )]
        public string URLOverride
        {
            get { return this._urlOverride; }
            set { this._urlOverride = value; }
        }
    }
}
