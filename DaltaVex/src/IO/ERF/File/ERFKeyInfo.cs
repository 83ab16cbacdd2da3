/*
 * Holds one fixed-layout key record of an archive and moves it to and from binary streams. Load
 * and Save handle the same fields in the same order: the resource reference, a 32-bit identifier,
 * a 16-bit type and two padding bytes. A record that is loaded and saved therefore writes back the
 * same field sequence. The bOld16Size flag is passed through unchanged to TORMERENResRef.
 */
using System.IO;

using DaltaVex.Utils;

namespace DaltaVex.IO.ERF.File
{
	/// <summary>	Information describing an Resource Key. </summary>
	internal class ERFKeyInfo
	{
		/// <summary>	The resource reference. </summary>
		TORMERENResRef m_cResRef = new TORMERENResRef();

		/// <summary>	Identifier for the resource. </summary>
		uint m_iResourceID;

		/// <summary>	Type of the resource. </summary>
		ushort m_sResourceType;

		/// <summary>	A padding for the structure. </summary>
		byte[] m_Unused = new byte[2];

		/// <summary>	Constructor. </summary>
		public ERFKeyInfo()
		{
		}

		/// <summary>	Loads the key info. </summary>
		/// <param name="cReader">		The reader. </param>
		/// <param name="bOld16Size">	true to old 16 size. </param>
		public void Load(BinaryReader cReader, bool bOld16Size)
		{
			m_cResRef.Load(cReader, false, bOld16Size);
			m_iResourceID = cReader.ReadUInt32();
			m_sResourceType = cReader.ReadUInt16();
			// The padding bytes are kept as read rather than zeroed, so Save writes them back
			// unchanged.
			m_Unused = cReader.ReadBytes(2);
		}

		/// <summary>	Saves the key info. </summary>
		/// <param name="cWriter">		The writer. </param>
		/// <param name="bOld16Size">	true to old 16 size. </param>
		public void Save(BinaryWriter cWriter, bool bOld16Size)
		{
			// The write order must stay identical to the read order in Load, or saved records will
			// not load back.
			m_cResRef.Save(cWriter, false, bOld16Size);
			cWriter.Write(m_iResourceID);
			cWriter.Write(m_sResourceType);
			cWriter.Write(m_Unused);
		}

		/// <summary>	Gets or sets the ResRef. </summary>
		/// <value>	The ResRef. </value>
		public TORMERENResRef ResRef
		{
			get { return m_cResRef; }
			set { m_cResRef = value; }
		}

		/// <summary>	Gets or sets the Identifier for the resource. </summary>
		/// <value>	The resource identifier. </value>
		public uint ResourceID
		{
			get { return m_iResourceID; }
			set { m_iResourceID = value; }
		}

		/// <summary>	Gets or sets the Type of the resource. </summary>
		/// <value>	The type of the resource. </value>
		public ushort ResourceType
		{
			get { return m_sResourceType; }
			set { m_sResourceType = value; }
		}
	}
}
