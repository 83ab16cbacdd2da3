/*
 * Holds the settings of one download server: id, base URL, credentials, root and a display name.
 * XmlSerializer maps the type to a "server" element, and Id, BaseURL, Password and UserName map to
 * attributes. Loading through BaseURL normalises the URL's ending. ToString gives the base URL,
 * and a static check tests whether a URL string is acceptable.
 */
using System;
using System.Xml.Serialization;

namespace DaltaVex.Downloader
{
    [XmlType("server")]
    public class DownloadServer : IDisposable
    {
        private string sId = Demeanor.StringEncryptor.ᐁ("ᒙ");
        private string sBaseUrl = Demeanor.StringEncryptor.ᐁ("");
        private string sUserName = Demeanor.StringEncryptor.ᐁ("");
        private string sPassword = Demeanor.StringEncryptor.ᐁ("");
        private string sRoot = Demeanor.StringEncryptor.ᐁ("");
        private string sFriendlyName = Demeanor.StringEncryptor.ᐁ("ᒱᒽᒽᒹ");

        public DownloadServer()
        {
        }

        /// <summary>
        /// Assigns the fields directly, so a URL passed here skips the trailing-suffix step the
        /// BaseURL setter applies.
        /// </summary>
        public DownloadServer(string sId, string sURL, string sRoot)
        {
            this.sId = sId;
            this.sBaseUrl = sURL;
            this.sRoot = sRoot;
        }

        public override string ToString()
        {
            return sBaseUrl;
        }

        /// <summary>
        /// Accepts a URL only when it is longer than 14 characters and begins with one of two fixed
        /// prefixes, compared ignoring case under the current culture; null gives false.
        /// </summary>
        public static bool IsURLValid( string sURL )
        {
            if ( sURL != null && sURL.Length > 14 )
            {
                if ( sURL.StartsWith( Demeanor.StringEncryptor.ᐁ("ᓑᓝᓝᓙᒣᒘᒘ") , StringComparison.CurrentCultureIgnoreCase ) || sURL.StartsWith( Demeanor.StringEncryptor.ᐁ("ᓏᓝᓙᒣᒘᒘ"), StringComparison.CurrentCultureIgnoreCase ) )
                    return true;
            }

            return false;
        }

        [XmlAttribute("id")]
        public string Id
        {
            get { return sId; }
            set { sId = value; }
        }

        [XmlAttribute("url")]
        public string BaseURL
        {
            get { return sBaseUrl; }
            // Appends a fixed suffix when the value lacks it, so after this setter the stored URL
            // always ends with that suffix; a value that already ends with it is stored unchanged.
            set
            {
                sBaseUrl = value;
                if ( !sBaseUrl.EndsWith( Demeanor.StringEncryptor.ᐁ("ᒘ") ) )
                    sBaseUrl += Demeanor.StringEncryptor.ᐁ("ᒘ");
            }
        }

        [XmlAttribute("password")]
        public string Password
        {
            get { return sPassword; }
            set { sPassword = value; }
        }

        [XmlAttribute("username")]
        public string UserName
        {
            get { return sUserName; }
            set { sUserName = value; }
        }

        public void Dispose()
        {
            
        }

    }
}
