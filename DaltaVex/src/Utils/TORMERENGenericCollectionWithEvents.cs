/*
 * The generic form of TORMERENCollectionWithEvents: a list that tells listeners, through public
 * delegate fields, after it has been cleared, after an item is inserted and after one is removed.
 * The fields are NonSerialized, so a serialized list leaves its subscribers out.
 */
using System;
using System.Collections.ObjectModel;

namespace DaltaVex.Utils
{
	[Serializable]
	public class TORMERENGenericCollectionWithEvents<T> : Collection<T>
	{
		[ NonSerialized() ]
		public 			ClearHandler					Cleared;
		[ NonSerialized() ]
		public 			ChangeHandler					Inserted;
		[ NonSerialized() ]
		public 			ChangeHandler					Removed;

		protected override void ClearItems()
		{
			base.ClearItems();
			if ( Cleared != null )
			{
				Cleared( this );
			}
		}

		protected override void InsertItem( int index, T value )
		{
			base.InsertItem( index, value );
			if ( Inserted != null )
			{
				Inserted( this, index, value );
			}
		}

		/// <summary>
		/// index is where the item was before it left the list.
		/// </summary>
		protected override void RemoveItem( int index )
		{
			T			value = this[ index ];
			base.RemoveItem( index );
			if ( Removed != null )
			{
				Removed( this, index, value );
			}
		}

		public delegate void ChangeHandler( TORMERENGenericCollectionWithEvents<T> cList, int index, T value );

		public delegate void ClearHandler( TORMERENGenericCollectionWithEvents<T> cList );
	}
}
