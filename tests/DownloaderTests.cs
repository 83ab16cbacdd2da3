/*
 * Checks that a server list starts with a default server, numbers the servers it is given, and
 * removes them by id.
 */
using System;
using DaltaVex.Downloader;
using Xunit;

namespace Tests
{
	public class DownloaderTests
	{
		[Fact]
		public void ServerListNumbersAddedServersAndKeepsItsDefault()
		{
			DownloadServerList list = new DownloadServerList( "servers.xml" );
			Assert.Equal( 1, list.NumServers );
			Assert.NotNull( list.getServerById( list.DefaultServerId ) );

			DownloadServer first = new DownloadServer();
			DownloadServer second = new DownloadServer();
			list.addServer( first );
			list.addServer( second );
			Assert.Equal( "1", first.Id );
			Assert.Equal( "2", second.Id );
			Assert.Same( second, list.getServerById( "2" ) );

			list.removeServerById( "1" );
			Assert.Null( list.getServerById( "1" ) );
			// An id the list does not hold throws.
			Assert.Throws<InvalidOperationException>( () => list.removeServerById( "_" ) );
			// One server at the start, plus two added, less one removed, leaves 2.
			Assert.Equal( 2, list.NumServers );
		}
	}
}
