/*
 * Holds one sound-set slot: a resource entry, tagged for WAV resources, and a string reference
 * number, both freely settable.
 */
namespace DaltaVex.IO.SSF
{
	public class SSFEntry
	{
		private 	IResourceEntry			m_cWAV = null;
		private		uint					m_uiStringRef = 0xffffffff;

		public SSFEntry()
		{
		}

		[ DaltaVex.Utils.ResourceEntry( "WAV" ) ]
        public IResourceEntry Resource
		{
			get
			{
				return m_cWAV;
			}
			set
			{
				m_cWAV = value;
			}
		}

		public uint StringRef
		{
			get
			{
				return m_uiStringRef;
			}
			set
			{
				m_uiStringRef = value;
			}
		}
	}
}
