/*
 * A walk packet that adds nothing to its named-packet base. The constructor passes the type code,
 * offset and version numbers straight through.
 */
using DaltaVex.Utils;

namespace DaltaVex.IO.MDB
{		
	/////////////////////////////////////////////////////////////////////////////////////////////
	// MDBWalkPacket Class                                                               	   //
	/////////////////////////////////////////////////////////////////////////////////////////////

	public class MDBWalkPacket : MDBNamedPacket
	{
		public MDBWalkPacket(FourCC cType, int iOffset, ushort usMajorVersion, ushort usMinorVersion) 
			: base( cType, iOffset, usMajorVersion, usMinorVersion )
		{
		}
	}
}
