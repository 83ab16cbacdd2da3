/*
 * Keeps downloadable resources in two views kept in step: a list in insertion order and a
 * dictionary keyed by resource name. XmlSerializer reads and writes it as a "content" root with
 * one "resource" element per entry, through the Resources array property. On load, that setter
 * rebuilds both views. ClearDeletedResources prunes entries whose file is not on disk.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace DaltaVex.Downloader
{
    [XmlRoot("content")]
    public class DownloadableContentList
    {
        private List<DownloadableResource> Resc = new List<DownloadableResource>();
        private Dictionary<string, DownloadableResource> Map = new Dictionary<string, DownloadableResource>();
        private string m_sShortName = Demeanor.StringEncryptor.ᐁ("");

        public DownloadableContentList(string sName)
        {
            m_sShortName = sName;
        }

        public DownloadableContentList()
        {
        }

        /// <summary>
        /// An unknown name gives null instead of throwing.
        /// </summary>
        public DownloadableResource getResourceByName(string sName)
        {
            if (Map.ContainsKey(sName))
            {
                return Map[sName];
            }
            return null;
        }

        /// <summary>
        /// For a name already present, the old resource leaves the list and the map entry is
        /// overwritten, so lookups by name return the resource added last.
        /// </summary>
        public void AddResource(DownloadableResource res)
        {
            if (Map.ContainsKey(res.Name))
            {
                Resc.Remove(Map[res.Name]);
            }
            Resc.Add(res);
            Map[res.Name] = res;
        }

        /// <summary>
        /// Any index outside 0 to Count-1, negatives included, gives null.
        /// </summary>
        public DownloadableResource GetAt(int index)
        {
            if (index > -1 && index < Resc.Count)
            {
                return Resc[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy; changes made through it do not reach the map.
        /// </summary>
        public List<DownloadableResource> GetResourceList()
        {
            return Resc;
        }

        public Dictionary<string, DownloadableResource> GetResourceMap()
        {
            return Map;
        }

        /// <summary>
        /// Walks from the end so each RemoveAt does not shift entries still to be visited. Null
        /// entries leave the list only. Entries with an empty FullName, or with no file at that
        /// path, leave both the list and the map.
        /// </summary>
        public void ClearDeletedResources()
        {
            int i = Resc.Count - 1;
            for (int j = i; j >= 0; j--)
            {
                DownloadableResource r = Resc[j];
                if (r == null)
                {
                    Resc.RemoveAt(j);
                }
                else if (r.FullName.Length == 0 || !(File.Exists(r.FullName)))
                {
                    Map.Remove(r.Name);
                    Resc.RemoveAt(j);
                }
            }
        }

        [XmlIgnore]
        public int NumDownloadable
        {
            get { return Resc.Count; }
        }

        [XmlIgnore]
        public string ShortName
        {
            get { return m_sShortName; }
            set { m_sShortName = value; }
        }

        /// <summary>
        /// The getter returns a fresh copy, so serialization writes a snapshot. The setter ignores
        /// null; otherwise it empties both views and refills them, and a later entry with a
        /// repeated name takes that name's map slot.
        /// </summary>
        [XmlElement("resource")]
        public DownloadableResource[] Resources
        {
            get
            {
                DownloadableResource[] a = new DownloadableResource[Resc.Count];
                Resc.CopyTo(a);
                return a;
            }

            set
            {
                if (value == null)
                {
                    return;
                }
                DownloadableResource[] arr = value;
                Resc.Clear();
                Map.Clear();
                foreach (DownloadableResource res in arr)
                {
                    Map[res.Name] = res;
                    Resc.Add(res);
                }
            }
        }
    }
}
