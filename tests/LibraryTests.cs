/*
 * Exercises the library: a sound set saved and reloaded through a registered archive, a GFF header
 * round trip, FourCC packing, an archive's name-and-type lookups, stream releases, and an edit
 * history with a limit.
 */
using System;
using System.IO;
using DaltaVex.Actions;
using DaltaVex.IO;
using DaltaVex.IO.ERF;
using DaltaVex.IO.GFF;
using DaltaVex.IO.SSF;
using DaltaVex.Utils;
using Xunit;

namespace Tests
{
	public class LibraryTests
	{
		[Fact]
		public void SoundSetSavedToAFileLoadsAndSavesBackTheSame()
		{
			ERFFile cSounds = new ERFFile();
			IResourceEntry cSound = cSounds.CreateResource( "a_sound_name_longer_than_16", BWResourceTypes.GetResourceType( "wav" ) );
			// The reloaded set finds cSound again by name and type through the shared
			// ResourceManager, and the finally block takes the archive back out so the singleton
			// does not carry it into other tests.
			ResourceManager.Instance.Repositories.Add( cSounds );
			try
			{
				SSFFile cSet = new SSFFile();
				cSet.Entries[ 0 ].Resource = cSound;
				cSet.Entries[ 1 ].StringRef = 1234;
				string sPath = Path.GetTempFileName();
				cSet.Save( sPath );

				SSFFile cLoaded = new SSFFile( sPath );
				Assert.Equal( 51, cLoaded.Entries.Count );
				Assert.Same( cSound, cLoaded.Entries[ 0 ].Resource );
				Assert.Equal( 1234u, cLoaded.Entries[ 1 ].StringRef );
				MemoryStream cAgain = new MemoryStream();
				cLoaded.Save( cAgain );
				// Saving what was loaded gives back the very bytes of the first save.
				Assert.Equal( File.ReadAllBytes( sPath ), cAgain.ToArray() );
				File.Delete( sPath );
			}
			finally
			{
				ResourceManager.Instance.Repositories.Remove( cSounds );
			}
		}

		[Fact]
		public void GFFHeaderWrittenReadsBackWithItsPaddedType()
		{
			GFFHeader cHeader = new GFFHeader();
			cHeader.FileType = "UTC";
			cHeader.StructArrayOffset = 56;
			cHeader.ListIndicesArrayCount = 7;
			MemoryStream cStream = new MemoryStream();
			cHeader.Save( new BinaryWriter( cStream ) );
			Assert.Equal( 56, cStream.Length );

			cStream.Position = 0;
			GFFHeader cLoaded = new GFFHeader();
			cLoaded.Load( new BinaryReader( cStream ) );
			// The three-letter type comes back padded with a space to four characters, and the
			// version is filled in without being set.
			Assert.Equal( "UTC ", cLoaded.FileType );
			Assert.Equal( "V3.2", cLoaded.FileVersion );
			Assert.Equal( 56u, cLoaded.StructArrayOffset );
			Assert.Equal( 7u, cLoaded.ListIndicesArrayCount );
		}

		[Fact]
		public void FourCCPacksItsCharactersFirstIntoTheLowestByte()
		{
			FourCC cCode = new FourCC( "MDB1" );
			// 'M', 'D', 'B' and '1' are 0x4D, 0x44, 0x42 and 0x31; the first goes to the lowest
			// byte, giving 0x3142444D.
			Assert.Equal( 0x3142444D, cCode.IntValue );
			Assert.Equal( "MDB1", cCode.ToString() );
			Assert.Equal( cCode, new FourCC( new[] { 'M', 'D', 'B', '1' } ) );
		}

		[Fact]
		public void RepositoryIndexFollowsItsResourceList()
		{
			ERFFile cFile = new ERFFile();
			IResourceEntry cEntry = cFile.CreateResource( "door", BWResourceTypes.GetResourceType( "mdb" ) );
			// mdb maps to 4000 in BWResourceTypes, and the same name with type 10 counts as
			// another resource.
			Assert.Same( cEntry, cFile.FindResource( new TORMERENResRef( "door" ), 4000 ) );
			Assert.Null( cFile.FindResource( new TORMERENResRef( "door" ), 10 ) );
			Assert.Single( cFile.FindResourcesByType( 4000 ) );

			// Removing the entry from the list is enough to take it out of both lookups.
			cFile.Resources.Remove( cEntry );
			Assert.Null( cFile.FindResource( new TORMERENResRef( "door" ), 4000 ) );
			Assert.Empty( cFile.FindResourcesByType( 4000 ) );

			// Entries equal by name and type hash alike.
			ERFResource cA = new ERFResource(), cB = new ERFResource();
			cA.DiskFilename = "a/door.mdb";
			cB.DiskFilename = "b/door.mdb";
			// Both get the name door and type 4000 from their file names; only the folders differ.
			Assert.Equal( cA, cB );
			Assert.Equal( cA.GetHashCode(), cB.GetHashCode() );
		}

		[Fact]
		public void ResourceReleasedMoreOftenThanTakenThrows()
		{
			ERFFile cFile = new ERFFile();
			// The source has size 0, so the copy's data is empty; CopyResource releases both after
			// copying, so the one GetStream here allows just one Release.
			IResourceEntry cCopy = cFile.CopyResource( cFile.CreateResource( "a", 10 ), new TORMERENResRef( "b" ) );
			Stream cData = cCopy.GetStream( false );
			Assert.Equal( 0, cData.Length );
			cCopy.Release();
			Assert.Throws<OEIIOException>( () => cCopy.Release() );
		}

		private class CountedAction : IEditAction
		{
			public int Done = 1;
			public bool Disposed;
			public bool Undo() { Done--; return true; }
			public bool Redo() { Done++; return true; }
			public bool CanUndo { get { return true; } }
			public bool CanRedo { get { return true; } }
			public void Dispose() { Disposed = true; }
		}

		[Fact]
		public void EditHistoryUndoesRedoesAndDropsWhatCanNoLongerBeRedone()
		{
			// A history of at most 2 actions: adding c after undoing b drops b, adding d pushes
			// out a, and two undos then leave nothing to undo.
			ActionManagerContext cHistory = new ActionManagerContext( 2 );
			CountedAction a = new CountedAction(), b = new CountedAction(), c = new CountedAction(), d = new CountedAction();
			cHistory.AddAction( a );
			cHistory.AddAction( b );
			cHistory.UndoAction();
			Assert.Equal( 0, b.Done );
			cHistory.RedoAction();
			Assert.Equal( 1, b.Done );
			Assert.False( cHistory.HasRedoAction );

			cHistory.UndoAction();
			cHistory.AddAction( c );
			Assert.True( b.Disposed );
			cHistory.AddAction( d );
			Assert.True( a.Disposed );
			cHistory.UndoAction();
			cHistory.UndoAction();
			Assert.Equal( 0, c.Done );
			Assert.False( cHistory.HasUndoAction );
		}
	}
}
