/*
 * A store of resources, known by a unique name, where a resource is found by its name and type.
 */
using DaltaVex.Utils;

namespace DaltaVex.IO
{
	public interface IResourceRepository
	{
		string Name { get; }
		IResourceEntry FindResource( TORMERENResRef cResRef, ushort usResourceType );
	}
}
