/*
 * Wraps a GFFStructCollection and exposes it by index and as a whole. StructList returns the live
 * collection, so changes made through it show through the indexer.
 */
namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// Summary description for GFFList.
	/// </summary>
	public class GFFList
	{
		public GFFList()
		{
		}
		
		public GFFStruct this[int index]
		{
			get
			{
				return m_StructList[index];
			}
			set
			{
				if (m_StructList.Capacity < index)
					m_StructList.Capacity = index + 1;
				// Capacity alone adds no elements, so the list is filled up to the index.
				while (m_StructList.Count <= index)
					m_StructList.Add(new GFFStruct());

				m_StructList[index] = value;
			}
		}

		public GFFStructCollection StructList
		{
			get
			{
				return m_StructList;
			}
		}

		private GFFStructCollection	m_StructList = new GFFStructCollection();
	}
}
