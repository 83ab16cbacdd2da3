/*
 * Keeps a list of resource entries plus two lookup tables that stay in step with it through the
 * list's Cleared, Inserted and Removed events. One table is keyed by the hash code of the name
 * string and holds lists of entries. The other is keyed by resource type and holds a table from
 * name to entry. Subclasses fill the list in PopulateRepository and add entries through
 * CreateResource, while lookups by name, type or regex read the tables rather than the list. When
 * an entry's name or type changes, RenameResource must be called so the tables drop the old key
 * and pick up the new one.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using DaltaVex.Utils;
namespace DaltaVex.IO
{
    	public abstract class ResourceRepository : IResourceRepository, IDisposable
	{
		/// <summary>
		/// A unique name for this repository, as chosen by the repository.  Each repository should
		/// assign a name to itself such that they can be uniquely identified by that name.
		/// </summary>
		protected string				m_sName = string.Empty;
		/// <summary>
		/// The master list: adding to or removing from it is what updates the two tables below,
		/// through the handlers hooked up in the constructor.
		/// </summary>
		TORMERENGenericCollectionWithEvents<IResourceEntry>	m_cResources = new TORMERENGenericCollectionWithEvents<IResourceEntry>();
		/// <summary>
		/// Maps a name string's hash code to an ArrayList of entries whose names have that hash
		/// code, so entries of different types with the same name share one list; starts with room
		/// for 4093 keys.
		/// </summary>
		Hashtable						m_cResourcesByHash = new Hashtable(4093);
		/// <summary>
		/// Maps a resource type to a Hashtable whose keys are copies of entry ResRefs and whose
		/// values are the entries.
		/// </summary>
		Hashtable						m_cResourcesByType = new Hashtable();

		public ResourceRepository()
		{
			// The handlers are hooked up here, before any subclass can add entries, so that every
			// insert is indexed.
			m_cResources.Cleared += new TORMERENGenericCollectionWithEvents<IResourceEntry>.ClearHandler( RepositoryCleared );
			m_cResources.Inserted += new TORMERENGenericCollectionWithEvents<IResourceEntry>.ChangeHandler( RepositoryItemInserted );
			m_cResources.Removed += new TORMERENGenericCollectionWithEvents<IResourceEntry>.ChangeHandler( RepositoryItemRemoved );
		}

		/// <summary>
		/// A collection of all resources in this repository.
		/// </summary>
		public TORMERENGenericCollectionWithEvents<IResourceEntry> Resources
		{
			get
			{
				return m_cResources;
			}
		}

		/// <summary>
		/// A unique name for this repository, as chosen by the repository.  Each repository should
		/// assign a name to itself such that they can be uniquely identified by that name.
		/// </summary>
		public string Name
		{
			get
			{
				return m_sName;
			}
		}		

		/// <summary>
		/// A function to find and return a single resource matching the passed name and resource
		/// type.
		/// </summary>
		public IResourceEntry FindResource( TORMERENResRef cResRef, ushort usResourceType )
		{
			// Returns null when no name with this hash code has been indexed; otherwise returns
			// the first entry in that list whose name and type match.
			if ( !m_cResourcesByHash.Contains( cResRef.Value.GetHashCode() ) )
			{
				return null;
			}

			ArrayList			list = m_cResourcesByHash[ cResRef.Value.GetHashCode() ] as ArrayList;

			foreach ( IResourceEntry entry in list )
			{
				if ( entry.ResourceType == usResourceType && entry.ResRef.Equals( cResRef ) )
				{
					return entry;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns all resource entries with the specified resource type.
		/// </summary>
		/// <param name="usResourceType">The resource type to search for.</param>
		/// <returns>A collection containing all resource entries of the specified type.</returns>
	    public TORMERENGenericCollectionWithEvents<IResourceEntry> FindResourcesByType( ushort usResourceType )
		{
        	// A new collection is built on each call, so changing it does not touch the
        	// repository; it comes back empty when the type has never been indexed.
        	TORMERENGenericCollectionWithEvents<IResourceEntry>   entries = new TORMERENGenericCollectionWithEvents<IResourceEntry>();	

			if ( !m_cResourcesByType.Contains( usResourceType ) )
			{
				return entries;
			}
			
			Hashtable		erefs = m_cResourcesByType[ usResourceType ] as Hashtable;
        			
			// Entries come out in the Hashtable's enumeration order, not the order they were
			// added.
			foreach ( IResourceEntry entry in erefs.Values )
			{
				entries.Add( entry );
			}
			
	        return entries;
	    }

	    /// <summary>
		/// Returns all resource entries with a resource name matching the specified regular 
		/// expression.
		/// </summary>
		/// <param name="cRegex">The regular expression to match to the various resouce names.</param>
		/// <param name="usResourceType">The type of resource to match the name against.</param>
		public TORMERENGenericCollectionWithEvents<IResourceEntry> FindResourcesByRegex( Regex cRegex, ushort usResourceType )
		{
			TORMERENGenericCollectionWithEvents<IResourceEntry>   entries = new TORMERENGenericCollectionWithEvents<IResourceEntry>();	

			if ( !m_cResourcesByType.Contains( usResourceType ) )
			{
				return entries;
			}
			
			Hashtable		erefs = m_cResourcesByType[ usResourceType ] as Hashtable;
        			
			foreach ( IResourceEntry entry in erefs.Values )
			{
				// IsMatch succeeds on a match anywhere in the name unless the pattern is anchored
				// with ^ and $.
				if ( cRegex.IsMatch( entry.ResRef.Value ) )
				{
					entries.Add( entry );
				}
			}
			
	        return entries;
		}

		/// <summary>
		/// Returns a resref that can be used for a temporary object.  A temporary object is 
		/// just that: you shouldn't try to save an object with a temporary resoref.  You 
		/// should use GetTempResRef to get the name when you make any temporary object, 
		/// and then later use your in-game NewResRef function when the time comes to actually
		/// save the thing.
		/// </summary>
		/// <param name="cBaseName">The base name to derive the temporary name from.</param>
		/// <param name="usResourceType">The resource type for the temporary name.</param>
		/// <returns>The temporary resource name for the specified resource.</returns>
		public TORMERENResRef GetTempResRef( TORMERENResRef cBaseName, ushort usResourceType )
		{
			// One ResRef object is reused across the loop and only its Value changes; it is the
			// object returned on success.
			TORMERENResRef	cResRef = new TORMERENResRef( cBaseName.Value );

			// Tries suffixes 0 through 9999 in order and returns the first candidate whose hash
			// code is not yet in the name table.
			for ( int i = 0; i < 10000; ++i )
			{
				// Since the ResRef is limited to 32 chars in length, we must
				// be sure here that we limit its length to 32 chars.  So first
				// find out the length of the number we're about to append, then 
				// truncate the base string something guaranteed to be of a shorter, 
				// or possibly equal, length.
				int	iLengthOfAppendedNumber = 1; // At the very least, it will be 1 character long
				int	iNumberCopy = i;
				// Counts the decimal digits of i, e.g. i = 123 divides to 12, then 1, then 0,
				// giving a length of 3.
				while ( (iNumberCopy /= 10) > 0 )
				{
				    ++iLengthOfAppendedNumber;
				}

				// See if doing the straight append is too long
				if ( ( cBaseName.Value.Length + iLengthOfAppendedNumber ) < 32 )
				{
				    cResRef.Value = cBaseName.Value + i.ToString();
				}
				else
				{
				    // Yep, it's too long, so we must be careful
				    string  sNewBase = cBaseName.Value.Substring( 0, 
				        cBaseName.Value.Length - ( ( cBaseName.Value.Length + iLengthOfAppendedNumber ) - 32 ) );
				    cResRef.Value = sNewBase + i.ToString();
				}

				// The test uses only the hash table, so a candidate is refused if an entry of any
				// type has a name with that hash code.
				if ( !m_cResourcesByHash.Contains( cResRef.Value.GetHashCode() ) )
				{
					return cResRef;
				}
			}
			// There appear to be more than 10,000 resources here that match this name, so either you have a lot
			// of resources, or we've got a big problem.
			return null;
		}

	    public IResourceEntry CreateResource(string sName, ushort usResourceType)
	    {
		    // Wraps the string in a new ResRef and defers to the subclass overload.
		    return CreateResource(new TORMERENResRef(sName), usResourceType);
	    }

		public abstract IResourceEntry CreateResource( TORMERENResRef cName, ushort usResourceType );

		/// <summary>
		/// Copies the specified resource into this repository.
		/// </summary>
		public abstract IResourceEntry CopyResource( IResourceEntry cEntry );

		/// <summary>
		/// Copies the specified resource into this repository under a new name.
		/// </summary>
		public abstract IResourceEntry CopyResource( IResourceEntry cEntry, TORMERENResRef cNewName );

		public virtual void Dispose()
		{
			// The base Dispose(bool) does nothing; subclasses override it to release what they
			// hold.
			Dispose(true);
		}

		public virtual void Dispose(bool bDisposing)
		{
		}

		public abstract void PopulateRepository();

		public virtual void RenameResource( IResourceEntry cEntry, TORMERENResRef cOldName, ushort usOldResourceType )
		{
			// Passes true for bMoveResource.
			RenameResource(cEntry, cOldName, usOldResourceType, true);
		}

		public virtual void RenameResource( IResourceEntry cEntry, TORMERENResRef cOldName, ushort usOldResourceType, bool bMoveResource )
		{
			// Call this after the entry's name or type has changed: the old name and type are
			// removed from both tables first, then the entry is indexed under its current values,
			// so the new keys are not taken out by the removal.
			RemoveResRefFromResourcesByResRefTable( cOldName, usOldResourceType );
			RemoveResRefFromResourcesByTypeTable(cOldName, usOldResourceType);
			AddResRefToResourcesByResRefTable( cEntry.ResRef, cEntry );
			HashEntry(cEntry);
		}

		protected void AddResRefToResourcesByResRefTable( TORMERENResRef cResource, object oValue )
		{
			// Entries are bucketed by the name string's hash code.
			int				iHashCode = cResource.Value.GetHashCode();
			
			if ( !m_cResourcesByHash.Contains( iHashCode ) )
			{				
				m_cResourcesByHash.Add( iHashCode, new ArrayList() );
			}			
			
			ArrayList		alReferences = m_cResourcesByHash[ iHashCode ] as ArrayList;
			// The duplicate test uses Equals, which for ResourceEntry compares name, type and
			// repository, so each equal entry is stored once per list.
			foreach ( object val in alReferences )
			{
				if ( val.Equals( oValue ) )
				{
					// If the value already exists in the collection, don't add it again
					return;
				}
			}
			alReferences.Add( oValue );
		}
		
		private void HashEntry(IResourceEntry entry)
		{
			if (!m_cResourcesByType.Contains(entry.ResourceType))
			{
				m_cResourcesByType.Add(entry.ResourceType, new Hashtable());
			}
			
			Hashtable	type = m_cResourcesByType[ entry.ResourceType ] as Hashtable;
			
			// If the type table already holds this name, the first entry keeps the slot and the
			// new one is not indexed by type; the key is a clone, so later edits to the entry's
			// ResRef do not change it.
			if (!type.Contains(entry.ResRef))
			{
				type.Add( entry.ResRef.Clone(), entry );
			}
		}

		protected void RemoveResRefFromResourcesByResRefTable( TORMERENResRef cResource, ushort usResourceType )
		{
			int				iHashCode = cResource.Value.GetHashCode();
			
			if ( !m_cResourcesByHash.Contains( iHashCode ) )
			{
				// The hash doesn't exist, so the value couldn't exist.
				return;
			}

			ArrayList		alReferences = m_cResourcesByHash[ iHashCode ] as ArrayList;
			// Only the first entry of the given type is removed; the break is needed because
			// changing an ArrayList while enumerating it would throw on the next step.
			foreach ( IResourceEntry entry in alReferences )
			{
				if ( entry.ResourceType == usResourceType )
				{
					alReferences.Remove( entry );
					break;
				}
			}
		}
		
		private void RemoveResRefFromResourcesByTypeTable(TORMERENResRef repo, ushort type)
		{
			if (!m_cResourcesByType.Contains(type))
			{
				return;
			}
			
			Hashtable	typedrefs = m_cResourcesByType[ type ] as Hashtable;
			
			if (typedrefs.Contains(repo))
			{
				typedrefs.Remove(repo);
			}
		}

		private void RepositoryItemInserted(TORMERENGenericCollectionWithEvents<IResourceEntry> cList, int iIndex, IResourceEntry cValue)
		{
			// Runs after the list has completed an insert, indexing the new entry in both tables.
			AddResRefToResourcesByResRefTable( cValue.ResRef, cValue );
			HashEntry(cValue);
		}

		private void RepositoryItemRemoved(TORMERENGenericCollectionWithEvents<IResourceEntry> cList, int iIndex, IResourceEntry cValue)
		{
			// Runs after the list has completed a removal, using the entry's current name and type
			// as the keys.
			RemoveResRefFromResourcesByResRefTable( cValue.ResRef, cValue.ResourceType );
			RemoveResRefFromResourcesByTypeTable(cValue.ResRef, cValue.ResourceType);
		}

		private void RepositoryCleared( TORMERENGenericCollectionWithEvents<IResourceEntry> cList ) 		
		{
			// Runs after the list is emptied; both tables are dropped whole rather than entry by
			// entry.
			m_cResourcesByHash.Clear();
			m_cResourcesByType.Clear();			
		}
	}
}
