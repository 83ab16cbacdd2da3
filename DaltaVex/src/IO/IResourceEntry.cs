/*
 * A resource held by a repository: its name and type, which together are unique within the
 * repository, and its data, read through a stream taken with GetStream and given back with Release.
 */
using System.IO;
using DaltaVex.Utils;

namespace DaltaVex.IO
{
	public delegate void ResourceNameChangedHandler( IResourceEntry cEntry, string sOldName );

	public interface IResourceEntry
	{
		TORMERENResRef ResRef { get; set; }
		ushort ResourceType { get; set; }
		string FullName { get; }
		IResourceRepository Repository { get; }
		Stream GetStream( bool bWrite );
		void Release();
	}
}
