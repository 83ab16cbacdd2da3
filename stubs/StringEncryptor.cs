/*
 * Stand-in for Demeanor.StringEncryptor, the obfuscator's runtime that hides the library's own
 * strings. It decodes nothing: it hands each hidden string back unchanged, so the code that calls
 * it compiles and runs.
 */
namespace Demeanor
{
	public static class StringEncryptor
	{
		public static string ᐁ( string sValue )
		{
			return sValue;
		}
	}
}
