/*
 * Runs the packistani tool's Main through reflection, capturing what it prints, to check that TO
 * extracts an archive into a folder and FROM builds a new archive or updates an existing one. Each
 * test works in its own temporary folder, and the archives it reads first are written byte by byte
 * in the V1.0 layout with 16-byte names.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using DaltaVex.IO.ERF;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Runs packistani's own Main, as a user's command line does, in a folder of its own.
	/// </summary>
	public class PackistaniTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own GUID-named folder,
		/// which Dispose deletes with all it holds.
		/// </summary>
		private readonly string m_sDir = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );

		public PackistaniTests()
		{
			Directory.CreateDirectory( m_sDir );
		}

		public void Dispose()
		{
			Directory.Delete( m_sDir, true );
		}

		private string PathOf( string sName )
		{
			return Path.Combine( m_sDir, sName );
		}

		private string WriteFile( string sName, string sText )
		{
			File.WriteAllText( PathOf( sName ), sText );
			return PathOf( sName );
		}

		private static string Run( params string[] aArgs )
		{
			MethodInfo cMain = Assembly.Load( "packistani" ).GetType( "packistani.Program" )
				.GetMethod( "Main", BindingFlags.Static | BindingFlags.NonPublic );
			TextWriter cOld = Console.Out;
			StringWriter cOut = new StringWriter();
			Console.SetOut( cOut );
			try
			{
				// The arguments are wrapped in an object array so the string array is passed as
				// Main's one parameter.
				cMain.Invoke( null, new object[] { aArgs } );
			}
			finally
			{
				// Restored in finally so a throwing Main does not leave later console output
				// captured.
				Console.SetOut( cOld );
			}
			return cOut.ToString();
		}

		/// <summary>
		/// A "V1.0" archive, with 16-character names, written byte by byte as the format lays it
		/// out: header, one localized string, keys, resource list, data.
		/// </summary>
		private void WriteV10Archive( string sPath, params string[] aNamesAndTexts )
		{
			int iCount = aNamesAndTexts.Length / 2;
			using ( BinaryWriter w = new BinaryWriter( File.Create( sPath ) ) )
			{
				byte[] aDesc = Encoding.ASCII.GetBytes( "desc" );
				// Keys follow the 160-byte header and the one localized string, whose language id
				// and length take 8 bytes: 160 + 8 + 4 = 172.
				uint uiKeys = 160 + 8 + (uint)aDesc.Length;
				// Each V1.0 key takes 24 bytes: a 16-byte name, a 4-byte id and two 2-byte fields.
				uint uiList = uiKeys + 24 * (uint)iCount;
				w.Write( Encoding.ASCII.GetBytes( "HAK V1.0" ) );
				foreach ( uint v in new uint[] { 1, 8 + (uint)aDesc.Length, (uint)iCount, 160, uiKeys, uiList, 124, 1, 0 } )
				{
					w.Write( v );
				}
				// The 8 bytes of type and version plus nine 4-byte values make 44, and 116 zero
				// bytes bring the header to 160.
				w.Write( new byte[ 116 ] );
				w.Write( 0 );
				w.Write( aDesc.Length );
				w.Write( aDesc );
				for ( int i = 0; i < iCount; ++i )
				{
					string sName = aNamesAndTexts[ 2 * i ];
					byte[] aRef = new byte[ 16 ];
					// The name without its extension, zero padded to 16 bytes; ../up keeps its
					// folder part.
					Encoding.ASCII.GetBytes( Path.ChangeExtension( sName, null ) ).CopyTo( aRef, 0 );
					w.Write( aRef );
					w.Write( (uint)i );
					// Type 10 is txt and 2017 is 2da in BWResourceTypes.
					w.Write( Path.GetExtension( sName ) == ".txt" ? (ushort)10 : (ushort)2017 );
					w.Write( (ushort)0 );
				}
				// Data follows the 8-byte offset and size pairs; for three entries the list starts
				// at 172 + 72 = 244 and the data at 268.
				uint uiData = uiList + 8 * (uint)iCount;
				for ( int i = 0; i < iCount; ++i )
				{
					w.Write( uiData );
					w.Write( (uint)aNamesAndTexts[ 2 * i + 1 ].Length );
					uiData += (uint)aNamesAndTexts[ 2 * i + 1 ].Length;
				}
				for ( int i = 0; i < iCount; ++i )
				{
					w.Write( Encoding.ASCII.GetBytes( aNamesAndTexts[ 2 * i + 1 ] ) );
				}
			}
		}

		[Fact]
		public void ToExtractsEveryResourceWithItsNameAndBytes()
		{
			WriteV10Archive( PathOf( "x.hak" ), "readme.txt", "hello", "spells.2da", "2DA V2.0\n", "../up.txt", "up" );

			// TO prints nothing when it succeeds.
			Assert.Equal( "", Run( PathOf( "x.hak" ), "TO", PathOf( "out" ) ) );

			Assert.Equal( 3, Directory.GetFiles( PathOf( "out" ) ).Length );
			Assert.Equal( "hello", File.ReadAllText( PathOf( "out/readme.txt" ) ) );
			Assert.Equal( "2DA V2.0\n", File.ReadAllText( PathOf( "out/spells.2da" ) ) );
			// An entry named with folder parts stays inside the output folder.
			Assert.Equal( "up", File.ReadAllText( PathOf( "out/up.txt" ) ) );
			Assert.False( File.Exists( PathOf( "up.txt" ) ) );
		}

		[Fact]
		public void ToWithAMissingArchiveSaysSoAndWritesNothing()
		{
			Assert.Equal( "i don't understand your commandline..." + Environment.NewLine, Run( PathOf( "none.hak" ), "to", PathOf( "out" ) ) );
			Assert.False( Directory.Exists( PathOf( "out" ) ) );
		}

		[Fact]
		public void FromBuildsANewArchiveThatExtractsBackToTheSameFiles()
		{
			string sA = WriteFile( "a.2da", "2DA V2.0\n\nx" );
			string sB = WriteFile( "b.txt", "bee" );
			Directory.CreateDirectory( PathOf( "folder" ) );
			WriteFile( "folder/c.nss", "void main() {}" );

			// The folder is taken in for the file it holds, and the missing file is only reported.
			string sOut = Run( PathOf( "new.mod" ), "FROM", sA, sB, PathOf( "folder" ), PathOf( "missing.txt" ) );

			Assert.Equal( "skipping " + PathOf( "missing.txt" ) + Environment.NewLine, sOut );
			ERFFile cFile = new ERFFile( PathOf( "new.mod" ), true );
			// The type comes from the .mod extension in capitals, padded to four characters.
			Assert.Equal( "MOD ", cFile.FileHeader.FileType );
			// The build year is counted from 1900.
			Assert.Equal( (uint)( DateTime.Now.Year - 1900 ), cFile.FileHeader.BuildYear );
			cFile.Dispose();
			Run( PathOf( "new.mod" ), "TO", PathOf( "out" ) );
			Assert.Equal( "bee", File.ReadAllText( PathOf( "out/b.txt" ) ) );
			Assert.Equal( "2DA V2.0\n\nx", File.ReadAllText( PathOf( "out/a.2da" ) ) );
			Assert.Equal( "void main() {}", File.ReadAllText( PathOf( "out/c.nss" ) ) );
		}

		[Fact]
		public void FromRefusesAnUnknownExtensionAndSavesNothingWhenAllInputsAreMissing()
		{
			Assert.Equal( "unsupported file extension!" + Environment.NewLine, Run( PathOf( "new.zip" ), "FROM", WriteFile( "a.txt", "a" ) ) );
			Run( PathOf( "new.hak" ), "FROM", PathOf( "missing.txt" ) );
			// With every input missing, no archive file is written.
			Assert.Empty( Directory.GetFiles( m_sDir, "new.*" ) );
		}

		[Fact]
		public void FromUpdatesAnExistingArchive()
		{
			WriteV10Archive( PathOf( "x.hak" ), "readme.txt", "old", "spells.2da", "2DA V2.0\n" );
			string sNew = WriteFile( "c.txt", "sea" );
			string sReplaced = WriteFile( "readme.txt", "new text" );
			// Its name ends with "readme.txt", yet it is another entry and replaces none.
			string sLonger = WriteFile( "myreadme.txt", "mine" );

			Run( PathOf( "x.hak" ), "FROM", sNew, sReplaced, sLonger );

			ERFFile cFile = new ERFFile( PathOf( "x.hak" ), true );
			Assert.Equal( "V1.0", cFile.FileHeader.FileVersion );
			// The two entries of the old archive plus c and myreadme make 4, as readme is replaced
			// rather than added.
			Assert.Equal( 4, cFile.Resources.Count );
			cFile.Dispose();
			Run( PathOf( "x.hak" ), "TO", PathOf( "out" ) );
			Assert.Equal( "new text", File.ReadAllText( PathOf( "out/readme.txt" ) ) );
			Assert.Equal( "sea", File.ReadAllText( PathOf( "out/c.txt" ) ) );
			Assert.Equal( "mine", File.ReadAllText( PathOf( "out/myreadme.txt" ) ) );
			Assert.Equal( "2DA V2.0\n", File.ReadAllText( PathOf( "out/spells.2da" ) ) );
		}
	}
}
