/*
 * Base for DictionaryBase collections that report changes through public delegate fields, raised
 * from the DictionaryBase hooks before and after a clear, insert or remove. Because these are
 * plain fields, any code holding the dictionary can invoke or replace them, and assigning with =
 * drops the other handlers. They are NonSerialized, so a deserialized dictionary starts with none
 * attached. Derived classes add typed members over the protected Dictionary view, which is what
 * routes calls through the hooks. A renaming flag mutes every hook while Rename works.
 */
using System;
using System.Collections;

namespace DaltaVex.Utils
{
	/// <summary>	Dictionary with events. </summary>
	[Serializable]
	public abstract class OEIDictionaryWithEvents : DictionaryBase
	{
		/// <summary>	Handler, called when the clear. </summary>
		public delegate void ClearHandler(OEIDictionaryWithEvents cDictionary);
		/// <summary>	Handler, called when the change. </summary>
		public delegate void ChangeHandler(OEIDictionaryWithEvents cDictionary, Object key, Object value);

		/// <summary>	true while a rename is in progress. </summary>
		bool m_bIsRenaming = false;

		/// <summary>	Constructor. </summary>
		public OEIDictionaryWithEvents()
		{
		}

		/// <summary>
		/// Tag is not marked NonSerialized, so whatever it holds is serialized with the dictionary
		/// and must itself be serializable.
		/// </summary>
		public object Tag;

		/// <summary>	Event queue for all listeners interested in Clearing events. </summary>
		[NonSerialized]
		public ClearHandler Clearing = null;

		/// <summary>	Event queue for all listeners interested in Cleared events. </summary>
		[NonSerialized]
		public ClearHandler Cleared;

		/// <summary>	Event queue for all listeners interested in Inserting events. </summary>
		[NonSerialized]
		public ChangeHandler Inserting;

		/// <summary>	Event queue for all listeners interested in Inserted events. </summary>
		[NonSerialized]
		public ChangeHandler Inserted;

		/// <summary>	Event queue for all listeners interested in Removing events. </summary>
		[NonSerialized]
		public ChangeHandler Removing;

		/// <summary>	Event queue for all listeners interested in Removed events. </summary>
		[NonSerialized]
		public ChangeHandler Removed;

		/// <summary>	Performs additional custom processes before clearing the contents of the DictionaryBase instance. </summary>
		protected override void OnClear()
		{
			// Clearing fires before the hashtable is emptied, so handlers can still read every
			// entry.
			if (m_bIsRenaming) return;
			
			if (Clearing != null)
				Clearing(this);
		}

		/// <summary>	Performs additional custom processes when clearing the contents of the
		/// 			DictionaryBase instance. </summary>
		protected override void OnClearComplete()
		{
			// Cleared fires after the entries are gone.
			if (m_bIsRenaming) return;
			
			if (Cleared != null)
				Cleared(this);
		}

		/// <summary>	Performs additional custom processes before inserting a new element into the DictionaryBase instance. </summary>
		/// <param name="key">  			The key of the element to insert. </param>
		/// <param name="value">			The value of the element to insert. </param>
		protected override void OnInsert(Object key, Object value)
		{
			// DictionaryBase calls this hook for Dictionary.Add; indexer assignments go through
			// OnSet instead, which is not overridden here, so they raise no event.
			if (m_bIsRenaming) return;
			
			if (Inserting != null)
				Inserting(this, key, value);
		}

		/// <summary>	Performs additional custom processes after inserting a new element into the DictionaryBase instance. </summary>
		/// <param name="key">  			The key of the new element. </param>
		/// <param name="value">			The value of the new element. </param>
		protected override void OnInsertComplete(Object key, Object value)
		{
			// Inserted fires once the entry is stored.
			if (m_bIsRenaming) return;
			
			if (Inserted != null)
				Inserted(this, key, value);
		}
		
		/// <summary>	Performs additional custom processes before removing an element from the
		/// 			DictionaryBase instance. </summary>
		/// <param name="key">  			The key of the element to remove. </param>
		/// <param name="value">			The value of the element to remove. </param>
		protected override void OnRemove(Object key, Object value)
		{
			// Removing receives the value that is about to be removed, while it is still in the
			// dictionary.
			if (m_bIsRenaming) return;
			
			if (Removing != null)
				Removing(this, key, value);
		}

		/// <summary>	Performs additional custom processes after removing an element from the
		/// 			DictionaryBase instance. </summary>
		/// <param name="key">  			The key of the removed element. </param>
		/// <param name="value">			The value of the removed element. </param>
		protected override void OnRemoveComplete(Object key, Object value)
		{
			if (m_bIsRenaming) return;
			
			if (Removed != null)
				Removed(this, key, value);
		}
		
		/// <summary>	Determines whether the DictionaryBase contains a specific value.
		/// 			</summary>
		/// <param name="oValue">	The value to locate in the DictionaryBase. The value can be null. </param>
		/// <returns>	true if the DictionaryBase contains an element with the specified value;
		/// 			otherwise, false. </returns>
		public bool Contains(object oValue)
		{
			// IDictionary.Contains tests keys, so this checks whether oValue is a key. The null
			// test returns false before the hashtable is reached, since the hashtable rejects a
			// null key with an exception.
			return ((oValue != null) && (Dictionary.Contains(oValue)));
		}

		/// <summary>	Query if this object contains the given contains case insensitive.
		/// 			</summary>
		/// <param name="sKey">	The key. </param>
		/// <returns>	true if it contains case insensitive, false if not. </returns>
		public bool ContainsCaseInsensitive(string sKey)
		{
			// The foreach casts each key to string, so a non-string key throws
			// InvalidCastException; the scan is linear in the number of keys.
			foreach (string sAssetName in Keys)
			{
				if (String.Compare(sAssetName, sKey, true) == 0)
					return true;
			}

			return false;
		}

		/// <summary>	Renames the given oldkey.
		/// 			</summary>
		/// <param name="oldkey">	The oldkey. </param>
		/// <param name="newkey">	The newkey. </param>
		public void Rename(Object oldkey, Object newkey)
		{
			//Prevent infinite recursion by setting a flag to tell the
			//events to ignore clears and re-add.
			m_bIsRenaming = true;
			// A missing oldkey yields null here, so the rename then stores null under newkey.
			// Writing to InnerHashtable bypasses the DictionaryBase hooks entirely, so listeners
			// get no notice that the key changed.
			Object oValue = Dictionary[oldkey];
			
			//Warning I am *not* firing events.  DictionaryBase doesn't Require me to do so,
			//so this shouldn't be a booboo.
			InnerHashtable.Remove(oldkey);
			// newkey must not already be present, because Hashtable.Add throws on a duplicate key.
			InnerHashtable.Add(newkey, oValue);
			
			//Release the lock
			m_bIsRenaming = false;
		}

		/// <summary>	Gets the values. </summary>
		/// <value>	The values. </value>
		public ICollection Values
		{
			get
			{
				// These are live views of the hashtable rather than copies, so changing the
				// dictionary while enumerating them throws.
				return Dictionary.Values;
			}
		}

		/// <summary>	Gets the keys. </summary>
		/// <value>	The keys. </value>
		public ICollection Keys
		{
			get
			{
				return Dictionary.Keys;
			}
		}
	}
}
