/*
 * Wraps the base collection's List with TalkTableElement-typed Add, Remove, Contains and an
 * indexer. Remove by element does nothing when the element is absent, yet still returns the
 * argument.
 */
using System;

namespace DaltaVex.IO.TalkTable
{
	/// <summary>
	/// Collection of TalkTableElements.
	/// </summary>
	public class TalkTableElementCollection : DaltaVex.Utils.TORMERENCollectionWithEvents
	{
		public TalkTableElementCollection() : base()
		{
		}


		public int Add(TalkTableElement cElement)
		{
			return this.List.Add(cElement);
		}
		
		
		public TalkTableElement Remove(TalkTableElement cElement)
		{
			if (this.List.Contains(cElement))
				this.List.Remove(cElement);
			
			return cElement;
		}
		
		public TalkTableElement Remove(int iIndex)
		{
			TalkTableElement cElement = this[iIndex];
			this.List.RemoveAt(iIndex);
			
			return cElement;
		}
		
		public bool Contains(TalkTableElement cElement)
		{
			return this.List.Contains(cElement);
		}
		
		public TalkTableElement this[int iIndex]
		{
			get
			{
				// Out-of-range reads return a fresh empty element instead of throwing, so
				// Remove(int) with a bad index gets past this read and then throws in RemoveAt.
				if (iIndex >= 0 && iIndex < this.List.Count)
				{
					return this.List[iIndex] as TalkTableElement;
				}
				else
				{
					return new TalkTableElement();
				}
			}
			set
			{
				this.List[iIndex] = value;
			}
		}

	}
}
