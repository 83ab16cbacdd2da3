/*
 * Helpers shared by the file formats: text moves to and from bytes one byte a character, in the
 * Windows-1252 code page the files use.
 */
using System.ComponentModel;
using System.IO;
using System.Text;

namespace DaltaVex.Utils
{
	public class CommonUtils
	{
		private static Encoding			s_cCodePage = Encoding.GetEncoding( 1252 );

		public static string ConvertByteToString( byte[] aBytes )
		{
			return s_cCodePage.GetString( aBytes );
		}

		public static byte[] ConvertStringToBytes( string sValue )
		{
			return s_cCodePage.GetBytes( sValue );
		}

		/// <summary>
		/// True while the code runs inside a forms designer.
		/// </summary>
		public static bool DesignMode
		{
			get
			{
				return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
			}
		}

		/// <summary>
		/// Opens a file for writing, first clearing its read-only flag when it has one.
		/// </summary>
		public static FileStream CreateWriteStreamOverwriteReadOnly( string sFilename, FileMode eMode, FileAccess eAccess, FileShare eShare )
		{
			if ( File.Exists( sFilename ) )
			{
				File.SetAttributes( sFilename, File.GetAttributes( sFilename ) & ~FileAttributes.ReadOnly );
			}
			return new FileStream( sFilename, eMode, eAccess, eShare );
		}
	}
}
