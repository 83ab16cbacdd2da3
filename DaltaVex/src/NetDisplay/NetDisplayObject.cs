/*
 * Abstract base for display objects. A subclass, such as the orientation model, only has to report
 * its NetDisplayType through GetDisplayType.
 */
using Microsoft.DirectX;

using DaltaVex.IO.ITP;
using DaltaVex.IO.GFF;
using DaltaVex.UI;

namespace DaltaVex.NetDisplay
{
/////////////////////////////////////////////////////////////////////////////////////////////
// NetDisplayObject Class                                                                  //
/////////////////////////////////////////////////////////////////////////////////////////////

	public abstract class NetDisplayObject
	{
		public NetDisplayObject()
		{
		}

		public abstract NetDisplayType GetDisplayType();
	}
}
