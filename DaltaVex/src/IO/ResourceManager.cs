/*
 * The one place that knows every open repository: the program adds them to Repositories, and a
 * resource is looked up by name and type through them, first in the order they were added.
 */
using DaltaVex.Utils;

namespace DaltaVex.IO
{
	public class ResourceManager
	{
		private static ResourceManager			s_cInstance = new ResourceManager();
		private ResourceRepositoryCollection	m_cRepositories = new ResourceRepositoryCollection();

		public static ResourceManager Instance
		{
			get
			{
				return s_cInstance;
			}
		}

		public ResourceRepositoryCollection Repositories
		{
			get
			{
				return m_cRepositories;
			}
		}

		/// <summary>
		/// Returns the repository with this name, or null when none has it.
		/// </summary>
		public IResourceRepository GetRepositoryByName( string sName )
		{
			foreach ( IResourceRepository cRepository in m_cRepositories )
			{
				if ( cRepository.Name == sName )
				{
					return cRepository;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the resource of this name and type from the first repository that has it, or
		/// null when none has it.
		/// </summary>
		public IResourceEntry GetEntry( TORMERENResRef cResRef, ushort usResourceType )
		{
			foreach ( IResourceRepository cRepository in m_cRepositories )
			{
				IResourceEntry	cEntry = cRepository.FindResource( cResRef, usResourceType );
				if ( cEntry != null )
				{
					return cEntry;
				}
			}
			return null;
		}
	}
}
