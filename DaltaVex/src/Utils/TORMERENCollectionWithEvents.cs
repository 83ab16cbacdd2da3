/*
 * Extends CollectionBase so listeners are told about clears, inserts and removals. Clearing,
 * Inserting and Removing fire before a change, and Cleared, Inserted and Removed fire after it,
 * each followed by Changed. Only changes made through CollectionBase's List or Clear raise these;
 * MoveTowardsFront and MoveTowardsBack edit InnerList directly and fire nothing. The class also
 * adds element-wise equality, a comma-joined ToString, a free Tag slot and the two delegate types
 * the handlers use. The delegate fields are NonSerialized, so serializing a collection leaves its
 * subscribers out.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using DaltaVex.UI;

namespace DaltaVex.Utils
{
	/// <summary>
	/// A class intended to replace the CollectionBase class with the ability to notify clients of
	/// changes to the collection.
	/// </summary>
	[Serializable]
	[Editor(typeof(TORMERENCollectionUITypeEditor), typeof(UITypeEditor))]
    [TypeConverter( typeof( CollectionToStringConverter ) )]    
    public abstract class TORMERENCollectionWithEvents : CollectionBase
	{
		/// <summary>
		/// A delegate handler for handling collection events that only pass the collection
		/// as an argument.
		/// </summary>
		[ NonSerialized() ]
		public 			ClearHandler					Clearing;
		/// <summary>
		/// A delegate handler for handling collection events that only pass the collection
		/// as an argument.
		/// </summary>
		[ NonSerialized() ]
		public 			ClearHandler					Cleared;
		/// <summary>
		/// A delegate handler for handling collection events that pass a lot of information.
		/// </summary>
		[ NonSerialized() ]
		public 			ChangeHandler					Inserting;
		/// <summary>
		/// A delegate handler for handling collection events that pass a lot of information.
		/// </summary>
		[ NonSerialized() ]
		public 			ChangeHandler					Inserted;

		/// <summary>
		/// A delegate handler for handling collection events that pass a lot of information.
		/// </summary>
		[ NonSerialized() ]
		public 			ChangeHandler					Removing;

		/// <summary>
		/// A delegate handler for handling collection events that pass a lot of information.
		/// </summary>
		[ NonSerialized() ]
		public 			ChangeHandler					Removed;
		
		/// <summary>
		/// A delegate handler for handling collection events that only pass the collection
		/// as an argument.
		/// </summary>
		[ NonSerialized() ]
		public 			ClearHandler					Changed;

		/// <summary>
		/// Holds any object a caller attaches; this class never reads it.
		/// </summary>
		private object									m_cTag;
		
		public TORMERENCollectionWithEvents()
		{
		}

        /// <summary>
		/// Returns true if two collections contain exactly the same objects,
		/// false otherwise.  THis is obviously not a very efficient test, and
		/// should be used sparingly.
		/// </summary>
		/// <param name="obj">The object to compare to.</param>
		/// <returns>True if the passed object is equal, otherwise false.</returns>
		public override bool Equals(object obj)
		{
			// Equal only when the other object is also this base type, holds the same number of
			// items, and each pair at the same index is Equals, so [a, b] and [b, a] are not
			// equal.
			TORMERENCollectionWithEvents	cCompare = obj as TORMERENCollectionWithEvents;
			if ( cCompare == null )
			{
				return false;
			}

			if ( InnerList.Count != cCompare.InnerList.Count )
			{
				return false;
			}

			for ( int i = 0; i < Count; ++i )
			{
				if ( !InnerList[ i ].Equals( cCompare.InnerList[ i ] ) )
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
		
		/// <summary>
		/// Converts the contents of the collection to an ASCII string.
		/// </summary>
		/// <returns>The string representation of the items in the collection.</returns>
		public override string ToString()
		{
			string result = string.Empty;
			
			bool firstEntry = true;
			// E.g. items "x", "y", "z" give "x, y, z"; an empty collection gives an empty string.
			foreach (object obj in this)
			{
				if ( !firstEntry )
				{
					result += ", ";
				}
				firstEntry = false;
				result += obj.ToString();
			}
			return result;
		}
		
		/// <summary>
		/// Returns an array containing all the elements in the inner list.
		/// </summary>
		/// <returns>An array conatining all the elements in the collection.</returns>
		public object[] ToArray()
		{
			return InnerList.ToArray();
		}
		
		/// <summary>
		/// Moves the specified node one location towards the beginning of the collection.
		/// </summary>
		/// <param name="oValue">The value to move.</param>
		public void MoveTowardsFront(object oValue)
		{
		    // An item at index 0 or not found (-1) leaves the list unchanged; otherwise it swaps
		    // places with its predecessor, e.g. moving c in [a, b, c] gives [a, c, b].
		    int index = IndexOf(oValue);
    		
		    if (index <= 0)
			    return;
    		
		    InnerList.RemoveAt(index);
		    InnerList.Insert(index-1, oValue);
		}
		
		/// <summary>
		/// Moves the specified node one location towards the end of the collection.
		/// </summary>
		/// <param name="oValue">The value to move.</param>
		public void MoveTowardsBack(object oValue)
		{
		    int index = IndexOf(oValue);
    		
		    // An item that is last or not found leaves the list unchanged, e.g. moving a in [a, b,
		    // c] gives [b, a, c].
		    if (index < 0 || index >= Count-1)
			    return;
    		
		    InnerList.RemoveAt(index);
		    InnerList.Insert(index+1, oValue);
		}

		public object Tag
		{
			get
			{
				return m_cTag;
			}
			set
			{
				m_cTag = value;
			}
		}

		public object SyncRoot
		{
			get
			{
				// Forwards to CollectionBase's explicitly implemented ICollection.SyncRoot.
				return ( (ICollection)this ).SyncRoot;
			}
		}

		/// <summary>
		/// CollectionBase calls this before it clears, so Clearing handlers still see the old
		/// contents.
		/// </summary>
		protected override void OnClear()
		{
			if ( Clearing != null )
			{
				Clearing( this );
			}
		}

		/// <summary>
		/// Called once the list is empty; Cleared runs before Changed.
		/// </summary>
		protected override void OnClearComplete()
		{
			if ( Cleared != null )
			{
				Cleared( this );
			}
			if ( Changed != null )
			{
				Changed( this );
			}
		}

		/// <summary>
		/// CollectionBase calls this before the insert, and an exception from a handler stops the
		/// insert.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			if ( Inserting != null )
			{
				Inserting( this, index, value );
			}
		}

		/// <summary>
		/// Called after the item is in place at index; Inserted runs before Changed.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			if ( Inserted != null )
			{
				Inserted( this, index, value );
			}
			if ( Changed != null )
			{
				Changed( this );
			}
		}

		/// <summary>
		/// CollectionBase calls this before the removal, and an exception from a handler stops it.
		/// </summary>
		protected override void OnRemove( int index, object value )
		{
			if ( Removing != null )
			{
				Removing( this, index, value );
			}
		}

		/// <summary>
		/// Called after the item has left the list; index is where it was.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			if ( Removed != null )
			{
				Removed( this, index, value );
			}
			if ( Changed != null )
			{
				Changed( this );
			}
	    }

		/// <summary>
		/// Returns the index of the specified object.
		/// </summary>
		/// <param name="oObject">The object to get the index of.</param>
		/// <returns>The index of the passed object, or -1 if not found.</returns>
		public int IndexOf( object oObject )
		{
			return InnerList.IndexOf( oObject );
		}

		/// <summary>
		/// index is the item's position in the list and value is the item itself.
		/// </summary>
		public delegate void ChangeHandler( TORMERENCollectionWithEvents cList, int index, object value );

		public delegate void ClearHandler( TORMERENCollectionWithEvents cList );
	}
}
