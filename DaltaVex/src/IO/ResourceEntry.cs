/*
 * Base for resource entries: holds the name, type, owning repository and a reference count that
 * subclasses raise and lower. A static hook, shared by all entries, is told when any entry's name
 * changes. Serializing writes the repository as its name only, and deserializing looks it up again
 * through ResourceManager, so that repository must be registered before entries are read back. Two
 * entries are equal when name, type and repository all match.
 */
using System;
using System.IO;
using DaltaVex.Utils;
using System.Runtime.Serialization;

namespace DaltaVex.IO
{
	/// <summary>
	/// The ResourceEntry class is intended to implement part of the IResourceEntry
	/// interface by providing base functionality and is intended to be used in
	/// conjunction with a derived IResourceRepository.
	/// </summary>
	[ Serializable()]
	public abstract class ResourceEntry : IResourceEntry, ISerializable
	{		
		/// <summary>
		/// Starts at 0; GetRef and ReleaseRef keep it from going negative, and ShouldPurge reports
		/// a loaded entry whose count is 0.
		/// </summary>
		private int									m_iRefCount;

		/// <summary>
		/// The name of this resource.
		/// </summary>
		protected TORMERENResRef							m_cResRef	= new TORMERENResRef();
		/// <summary>
		/// The BW style resource type.
		/// </summary>
		protected ushort				m_usResourceType;
		protected IResourceRepository					m_cRepository;

		/// <summary>
		/// Static, so one handler serves every entry of every subclass.
		/// </summary>
		private static ResourceNameChangedHandler		m_cResourceNameChanged;

		protected ResourceEntry(SerializationInfo cInfo, StreamingContext cContext)
		{
			// Each key read here must match a name written in GetObjectData.
			m_iRefCount = cInfo.GetInt32( "m_iRefCount" );
			m_cResRef = (TORMERENResRef)cInfo.GetValue( "m_cResRef", typeof( TORMERENResRef ) );
			m_usResourceType = cInfo.GetUInt16( "m_usResourceType" );
			string		sRepository = cInfo.GetString( "m_cRepository" );
			// When serializing a repository, we write out just a string containing
			// the repository name.  This allows us to preserve the repository on 
			// reserialize without having to serialize the entire repository.
			m_cRepository = ResourceManager.Instance.GetRepositoryByName( sRepository );
		}

		public ResourceEntry()
		{
		}

		/// <summary>
		/// The constructors here do not call this, so a subclass must call it for name changes to
		/// reach the static handler.
		/// </summary>
		protected virtual void Initialize()
		{
			m_cResRef.ValueChanged += new ResRefChangedHandler( ResRef_ValueChanged );
		}

		private void ResRef_ValueChanged( TORMERENResRef cSender, string sOldValue )
		{
			// A change away from an empty name, such as the first naming, is not reported.
			if ( m_cResourceNameChanged != null && sOldValue != string.Empty )
			{
				m_cResourceNameChanged( this, sOldValue );
			}
		}

		/// <summary>
		/// A reference name that, when combined with the resource type, is guaranteed to be unique
		/// with the repository this resource entry belongs to.  So while we can't guarantee alone
		/// that this reference name will be unique, we can say that the combination of this 
		/// reference name and the resource type will be unique.
		/// </summary>
		public TORMERENResRef ResRef		
		{
			get
			{
				return m_cResRef;
			}
			set
			{
				// Copies the value into the existing ResRef instead of swapping objects, so the
				// ValueChanged subscription stays attached and the change is reported.
				m_cResRef.Value = value.Value;
			}
		}

		/// <summary>
		/// The type of data this resource encompasses, as a uint.  Generally, this value is that
		/// extension (as the extension determines the type of data).
		/// </summary>
		public ushort ResourceType
		{
			get
			{
				return m_usResourceType;
			}
			set
			{
				m_usResourceType = value;
			}
		}

		/// <summary>
		/// The full name of the resource, which is just the reference name and its extension put
		/// together into one unique string.
		/// </summary>
		public string FullName
		{
			get
			{
				// E.g. a name "Door01" whose type maps to the extension "mdb" gives "Door01.mdb".
				return m_cResRef.Value + "." + BWResourceTypes.GetFileExtension(m_usResourceType);
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue( "m_iRefCount", m_iRefCount );
			info.AddValue( "m_cResRef", m_cResRef );
			info.AddValue( "m_usResourceType", m_usResourceType );
			// An empty string is written when there is no repository so the key always exists for
			// the deserializing constructor, which reads it unconditionally.
			if ( m_cRepository != null )
			{
				info.AddValue( "m_cRepository", m_cRepository.Name );
			}
			else
			{
				info.AddValue( "m_cRepository", string.Empty );
			}
		}

		public override string ToString()
		{
			return ResRef.Value;
		}

		/// <summary>
		/// Returns true if the objects are equal, otherwise false.
		/// </summary>
		public override bool Equals( object obj )
		{
			ResourceEntry	e = obj as ResourceEntry;
			if ( e == null )
			{
				return false;
			}

			if ( !ResRef.Equals( e.ResRef ) )
			{
				return false;
			}

			if ( !ResourceType.Equals( e.ResourceType ) )
			{
				return false;
			}

			if ( ((Repository == null) && (e.Repository != null)) || 
				((Repository != null) && (e.Repository == null)) )
			{
				return false;
			}

			if ( Repository != null )
			{
				if ( !Repository.Equals(  e.Repository ) )
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			// Built from the name and type that Equals compares, so equal entries hash alike.
			return ResRef.GetHashCode() ^ ResourceType.GetHashCode();
		}

		/// <summary>
		/// Lets callers read a name from a possibly null entry without a null check.
		/// </summary>
		public static TORMERENResRef SafeResRef( IResourceEntry cEntry )
		{
			if ( cEntry != null )
			{
				return cEntry.ResRef;
			}
			return new TORMERENResRef();	// An empty ResRef
		}

		protected void GetRef()
		{
			// A negative count is treated as a broken state and throws instead of being counted
			// up.
			if ( m_iRefCount < 0 )
			{
				throw new OEIIOException( OEIIOExceptionCause.BadResourceState );
			}

			++m_iRefCount;
		}

		protected void ReleaseRef()
		{
			// Releasing at 0 throws rather than letting the count go negative.
			if ( m_iRefCount <= 0 )
			{
				throw new OEIIOException( OEIIOExceptionCause.BadResourceState );
			}

			--m_iRefCount;
		}

		protected bool ShouldPurge
		{
			get
			{
				// True only when the entry has data loaded and nobody holds a reference.
				return Loaded && (m_iRefCount == 0);
			}
		}

		public abstract Stream	GetStream( bool bWrite );
		public abstract void	Release();
		protected abstract bool	Loaded { get; }

		public IResourceRepository Repository
		{
			get
			{
				return m_cRepository;
			}
		}

		public static ResourceNameChangedHandler StaticResourceNameChanged
		{
			get
			{
				return m_cResourceNameChanged;
			}
			set
			{
				m_cResourceNameChanged = value;
			}
		}
	}
}
