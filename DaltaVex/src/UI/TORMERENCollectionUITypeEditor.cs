/*
 * Lets a property grid edit a collection of items in the standard collection dialog.
 */
using System;
using System.ComponentModel.Design;

namespace DaltaVex.UI
{
	public class TORMERENCollectionUITypeEditor : CollectionEditor
	{
		public TORMERENCollectionUITypeEditor( Type cType ) : base( cType )
		{
		}
	}
}
