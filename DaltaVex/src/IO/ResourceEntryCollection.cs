/*
 * A typed list of IResourceEntry items built on TORMERENCollectionWithEvents, with every operation
 * going through the base's List. Add accepts duplicates, while Merge adds only items that
 * List.Contains does not already find. The second Contains overload matches by resref and resource
 * type instead of by the object itself.
 */
using System;

using DaltaVex.Utils;

namespace DaltaVex.IO
{
	/////////////////////////////////////////////////////////////////////////////////////////////
	// ResourceEntryCollection Class                                                           //
	/////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Provides an event-driven, strongly typed collection that holds IResourceEntry instances. Useful for 
	/// when reading from the ERF file.
	/// </summary>
	[Serializable] 
	public class ResourceEntryCollection : TORMERENCollectionWithEvents
	{
		#region Constructor / Destructor

		/// <summary>
		/// Constructs and initializes a new instance
		/// </summary>
		public ResourceEntryCollection(  ) 
		{
		}

		/// <summary>
		/// Constructs and initializes a new instance with the provided IResourceEntry objects
		/// </summary>
		/// <param name="cEntries">IResourceEntry objects that will be inserted in the collection</param>
		public ResourceEntryCollection( params IResourceEntry [] cEntries ) 
		{
			// Calling with no arguments passes an empty array, so nothing is added.
			foreach (IResourceEntry oItem in cEntries) 
			{
				this.Add( oItem );
			}
		}

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Adds the provided IResourceEntry object to the collection
		/// </summary>
		/// <param name="cResource">an IResourceEntry object to add to the collection</param>
		/// <returns>The position into which the new element was inserted, or -1 to indicate that the item was not inserted into the collection</returns>
		public int Add( IResourceEntry cResource ) 
		{
			// There is no duplicate check here. Merge does its own.
			return this.List.Add( cResource );
		}

		/// <summary>
		/// Merges another collection into this one, so that it contains the items from both collection. All items from
		/// the other collection are added to this one, however items from the orignal collection are not added to the
		/// other collection
		/// </summary>
		/// <param name="cOtherCollection">Collection to merge into this collection</param>
        public void Merge( ResourceEntryCollection cOtherCollection )
        {
            // Duplicates inside cOtherCollection are also added only once, because each add is
            // visible to the next Contains. Merging a collection into itself adds nothing.
            foreach ( IResourceEntry cEntry in cOtherCollection )
            {
                if ( !this.Contains( cEntry ) )
                {
                    this.Add( cEntry );
                }
            }
        }

		/// <summary>
		/// Removes the provided IResourceEntry object from the collection
		/// </summary>
		/// <param name="cResource">the IResourceEntry object to remove</param>
		/// <returns>the provided IResourceEntry object</returns>
		public IResourceEntry Remove( IResourceEntry cResource ) 
		{
			// A missing item is not an error. The argument is returned either way, so the caller
			// cannot tell whether anything was removed.
			if ( this.List.Contains( cResource ) ) 
			{
				this.List.Remove( cResource );
			}
			return cResource;
		}

		/// <summary>
		/// Removes the IResourceEntry object at the provided index
		/// </summary>
		/// <param name="iIndex">the zero-based index of the item to remove</param>
		/// <returns>the IResourceEntry object that was removed from the collection</returns>
		public IResourceEntry Remove( int iIndex ) 
		{
			// The entry is read before RemoveAt, so a bad index throws before anything is removed.
			IResourceEntry cEntry  = this[iIndex];
			this.List.RemoveAt( iIndex );
			return cEntry;
		}

		/// <summary>
		/// Determines wether the collection contains the provided IResourceEntry object
		/// </summary>
		/// <param name="cResource">the IResourceEntry to look for</param>
		/// <returns>true if the provided IResourceEntry object is in the collection, false otherwise</returns>
		public bool Contains( IResourceEntry cResource ) 
		{
			return this.List.Contains( cResource );
		}

		public bool Contains( TORMERENResRef cResRef, ushort usResourceType )
		{
			foreach (IResourceEntry entry in this )
			{
				// The first entry with an equal ResRef and the same numeric type returns true.
				if ( entry.ResRef.Equals( cResRef ) && entry.ResourceType == usResourceType )
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Provides access to indexing
		/// </summary>
		public IResourceEntry this[ int iIndex ]
		{
			// Read-only. Items that are not IResourceEntry come back as null.
			get { return this.List[iIndex] as IResourceEntry; }
		}

		#endregion
	}
}
