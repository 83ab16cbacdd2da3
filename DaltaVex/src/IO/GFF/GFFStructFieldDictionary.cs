/*
 * Stores struct fields in a hashtable keyed by their string label, setting each field's Owner to
 * the struct held in Tag on add and clearing it on remove.
 */
using System.Collections;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A hash table of fields indexed by their string label.
	/// </summary>
	public class GFFStructFieldDictionary : Hashtable
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public GFFStructFieldDictionary()
		{}

		/// <summary>
		/// Add a field ot the dictionary
		/// </summary>
		public void Add(GFFField cField)
		{
            // Owner becomes null when Tag does not hold a GFFStruct; it is set before the insert,
            // so a duplicate label that makes Hashtable.Add throw still leaves Owner changed.
            cField.Owner = Tag as GFFStruct;

            this.Add(cField.StringLabel, cField);
		}

        /// <summary>
        /// Expected to hold the owning struct, which Add assigns to every field it stores.
        /// </summary>
        public object Tag;

		/// <summary>
		/// Remove a field from the dictionary
		/// </summary>
		public void Remove(GFFField cField)
		{
			cField.Owner = null;

            base.Remove(cField.StringLabel);
		}
	}
}
