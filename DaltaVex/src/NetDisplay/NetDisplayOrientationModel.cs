/*
 * A display object with no data of its own that reports its type as the orientation-model kind.
 */
namespace DaltaVex.NetDisplay
{
	public class NetDisplayOrientationModel : NetDisplayObject
	{
		public NetDisplayOrientationModel()
		{
		}

		public override NetDisplayType GetDisplayType()
		{
			return NetDisplayType.NETDISPLAY_TYPE_ORIENTATION_MODEL;
		}		
	}
}
