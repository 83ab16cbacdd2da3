/*
 * Reads and writes a field label as a fixed 16-byte block: on load, trailing NUL characters are
 * stripped, and on save the label is padded back to 16 characters with NULs, so "Tag" is stored as
 * "Tag" followed by 13 NULs and read back as "Tag".
 */
using System;
using System.IO;

using DaltaVex.Utils;

namespace DaltaVex.IO.GFF.File
{
    /// <summary>
    /// Read/Write a GFFLabel.
    /// </summary>
    internal struct GFFIOLabel
    {
        #region Private Variables

        private string m_sLabel;

        #endregion

        #region Read/Write Methods

        /// <summary>
        /// Load a GFFIOLabel from the specified reader.
        /// </summary>
        /// <param name="cReader">The reader to use</param>  
        public void Load(BinaryReader cReader)
        {
            // The block is always 16 bytes, whatever the label's length.
            byte[] iBytes = new byte[16];
            cReader.Read(iBytes, 0, iBytes.Length);
            m_sLabel = CommonUtils.ConvertByteToString(iBytes).TrimEnd(new char[]{'\0'});
        }

        /// <summary>
        /// Save a GFFIOLabel to the specified BinaryWriter
        /// </summary>
        /// <param name="cWriter">The writer to use</param>
        public void Save(BinaryWriter cWriter)
        {
            // PadRight only adds characters, so a label of 16 or more characters is written
            // unpadded.
            byte[] iBytes = CommonUtils.ConvertStringToBytes(m_sLabel.PadRight(16, '\0'));
            cWriter.Write(iBytes);
        }

        #endregion

        #region Properties

        public string Label
        {
            get
            {
                return m_sLabel;
            }
            set
            {
                m_sLabel = value;
            }
        }
        #endregion
    }
}
