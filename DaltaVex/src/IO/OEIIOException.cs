/*
 * Thrown when a resource is used in a state it cannot be in; the cause says which.
 */
using System;

namespace DaltaVex.IO
{
	public enum OEIIOExceptionCause
	{
		BadResourceState
	}

	public class OEIIOException : Exception
	{
		public OEIIOException( OEIIOExceptionCause eCause ) : base( eCause.ToString() )
		{
		}
	}
}
