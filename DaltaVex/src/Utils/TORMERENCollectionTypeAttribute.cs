/*
 * Names the type of the items a collection class holds, with one further value.
 */
using System;

namespace DaltaVex.Utils
{
	[AttributeUsage( AttributeTargets.Class )]
	public class TORMERENCollectionTypeAttribute : Attribute
	{
		public Type ItemType;
		public object Argument;

		public TORMERENCollectionTypeAttribute( Type cItemType, object oArgument )
		{
			this.ItemType = cItemType;
			this.Argument = oArgument;
		}
	}
}
