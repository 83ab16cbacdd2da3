/*
 * Keeps the list of download servers for XML serialization under a "serverlist" root. The Servers
 * array copies the inner list out on get and replaces it on set. The default server id and the
 * next id are stored as attributes. The path constructor seeds one server with id "_" and starts
 * numbering at 1. addServer hands out ids from that counter, which never goes down, so removed ids
 * are not reused.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace DaltaVex.Downloader
{
	[XmlRoot("serverlist")]
	public class DownloadServerList
	{
		#region Class Data

		private string m_FileName;
		private List<DownloadServer> m_DownloadServers = new List<DownloadServer>();
		private string m_sDefaultServerId;
		private int m_iNextServerId;

		#endregion

		public DownloadServerList()
		{
		}

		public DownloadServerList(string sFile)
		{
			m_FileName = sFile;
			m_DownloadServers.Add(new DownloadServer("_", "http://download.mivedorunbound.com/", ""));
			m_sDefaultServerId = "_";
			m_iNextServerId = 1;
		}

		public DownloadServer getServerById(string sId)
		{
			foreach(DownloadServer server in m_DownloadServers)
			{
				// The comparison is case-sensitive. The first matching server is returned, or null
				// if none matches.
				if(server.Id.CompareTo(sId) == 0)
				{
					return server;
				}
			}
			return null;
		}

		public void addServer(DownloadServer newServer)
		{
			// Overwrites any id the caller set. Ids stay unique unless NextServerId is set lower.
			newServer.Id = m_iNextServerId.ToString();
			m_iNextServerId++;
			m_DownloadServers.Add(newServer);
		}

		public void removeServerById(string sId)
		{
			DownloadServer server = getServerById(sId);
			if(server != null)
			{
				// The default server cannot be removed. The check uses the lowercased
				// DefaultServerId. An unknown id is silently ignored.
				if(sId.CompareTo(DefaultServerId) == 0)
					throw new InvalidOperationException();

				m_DownloadServers.Remove(server);
			}
		}

		public List<DownloadServer> GetServerList()
		{
			// Returns the live list. Servers returns a copy.
			return m_DownloadServers;
		}

		#region Serializer Access

		[XmlIgnore]
		public string FileName
		{
			get { return m_FileName; }
			set { m_FileName = value; }
		}

		[XmlArray("servers")]
		public DownloadServer[] Servers
		{
			get 
			{
				DownloadServer[] servers = new DownloadServer[ m_DownloadServers.Count ];
				m_DownloadServers.CopyTo( servers );
				return servers;
			}
			set 
			{
				// A null value leaves the current list untouched.
				if ( value == null )
				{
					return;
				}

				DownloadServer [] servers = value;
				m_DownloadServers.Clear();
				foreach( DownloadServer server in servers )
				{
					m_DownloadServers.Add( server );
				}
			}
		}

		[XmlIgnore]
		public int NumServers
		{
			get { return m_DownloadServers.Count; }
		}

		[XmlAttribute("defaultServer")]
		public string DefaultServerId
		{
			// The id is always returned lowercased, or null while none is set. The stored value is
			// kept as set.
			get { return m_sDefaultServerId == null ? null : m_sDefaultServerId.ToLower(); }
			set { m_sDefaultServerId = value; }
		}

		[XmlAttribute("nextServerId")]
		public int NextServerId
		{
			get { return m_iNextServerId; }
			set { m_iNextServerId = value; }
		}

		#endregion

	}
}
