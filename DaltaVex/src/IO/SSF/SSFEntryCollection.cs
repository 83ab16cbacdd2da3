/*
 * Wraps sound-set entries in the event-raising collection, so each add or remove made through
 * these methods fires the base class's insert or remove events.
 */
using System;
using System.Drawing.Design;

namespace DaltaVex.IO.SSF
{
	[Serializable]
	[DaltaVex.Utils.TORMERENCollectionType( typeof( SSFEntry ), null )]
	public class SSFEntryCollection : DaltaVex.Utils.TORMERENCollectionWithEvents
	{
		public SSFEntryCollection()
		{
		}

		public int Add( SSFEntry cEntry )
		{
			// Returns the index at which the entry was stored.
			return List.Add( cEntry );
		}

		public SSFEntry Remove( SSFEntry cEntry )
		{
			// Removing an entry that is not in the list does nothing and still returns it.
			if ( List.Contains( cEntry ) )
			{
				List.Remove( cEntry );
			}
			return cEntry;
		}

		public SSFEntry Remove( int iIndex )
		{
			// The indexer throws on an out-of-range index before anything is removed.
			SSFEntry	cEntry = this[ iIndex ] as SSFEntry;
			List.RemoveAt( iIndex );
			return cEntry;
		}

		public bool Contains( SSFEntry cEntry )
		{
			return List.Contains( cEntry );
		}

		public SSFEntry this[ int iIndex ]
		{
			get
			{
				return List[ iIndex ] as SSFEntry;
			}
		}
	}
}
