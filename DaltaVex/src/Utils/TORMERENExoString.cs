/*
 * A string of the game's files, as far as ExoStringCollection uses it: an item it holds.
 */
using System;

namespace DaltaVex.Utils
{
	[Serializable]
	public class TORMERENExoString
	{
	}
}
