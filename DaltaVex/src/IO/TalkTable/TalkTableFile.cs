/*
 * Loads and saves a localized string table, either reading every string at once or leaving strings
 * to be read later from the source ("virtualized"). Open reads a header and one element record per
 * entry into a collection whose insert event sets each element's Parent to this file. Save writes
 * a header, the element records with recomputed string offsets, and then the string bytes. When
 * virtualized, Save first pulls every string into memory, writes the file, then drops the strings
 * that were not loaded before and points each element at the new file.
 */
using System;
using System.IO;
using DaltaVex.Utils;
using DaltaVex.Utils.BWLanguages;

namespace DaltaVex.IO.TalkTable 
{
    public class TalkTableFile : IDisposable
    {
        #region Private Variables
        
	    /// <summary>
	    /// Is the TalkTable file virtualized
	    /// </summary>
	    private bool m_bVirtualized = false;

	    /// <summary>
	    /// File stream for the virtualized file
	    /// </summary>
	    private Stream mcVirtualizedFile = null;

	    /// <summary>
	    /// Which language is the file in
	    /// </summary>
	    private BWLanguage m_eLanguage;

	    /// <summary>
	    /// Offset to the string data, as read from the header
	    /// </summary>
	    private uint m_iStringOffset;

	    /// <summary>
	    /// What is the 8 character file extension of the original file
	    /// </summary>
	    private string m_sExtension;

	    /// <summary>
	    /// List of the talk table elements
	    /// </summary>
	    private TalkTableElementCollection m_cElements = new TalkTableElementCollection();

        #endregion

        #region Constructor/Destructor
        
        public TalkTableFile()
        {
            // Every element added to the collection, including those added in Open, gets this file
            // as its Parent through this handler.
            m_cElements.Inserted += new TORMERENCollectionWithEvents.ChangeHandler(m_cElements_Inserted);
        }

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region IO Methods

        /// <summary>
	    /// Open a talk table from disk
	    /// </summary>
	    public void Open(string sFilename, bool bVirtualized)
        {
            //Create the read-only stream
            FileStream cStream = new FileStream(sFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Non-virtualized loading reads every string inside this call, so the stream can be
            // closed afterwards; when virtualized the strings were skipped and the stream is left
            // open, kept for Close to release.
            Open(cStream, bVirtualized);
            
            //Close the stream if we're not virtualized
            if (bVirtualized == false)
            {
                cStream.Close();
                cStream.Dispose();
            }
            else
                mcVirtualizedFile = cStream;
        }

        public void Open(Stream cStream, bool bVirtualized)
        {

            //Record if we're virtualized
            m_bVirtualized = bVirtualized;

            //Create the reader
            BinaryReader cReader = new BinaryReader(cStream);

            //Read the TLK header
            CommonUtils.ConvertByteToString(cReader.ReadBytes(4));
            // The first four header bytes are read only to advance the reader and are not kept.
            m_sExtension = CommonUtils.ConvertByteToString(cReader.ReadBytes(4));
            m_eLanguage = (BWLanguage)cReader.ReadUInt32();
            uint iEntryCount = cReader.ReadUInt32();
            // After the 20-byte header come the element records, read in order, so the reader must
            // sit just past the header.
            m_iStringOffset = cReader.ReadUInt32();

            //Load the elements
            m_cElements.Clear();
            // The collection is cleared first, so opening again replaces the elements rather than
            // adding to them.
            for (uint x = 0; x < iEntryCount; x++)
            {
                TalkTableElement cElement = new TalkTableElement();
                cElement.Load(cReader);

                //Add the element
                m_cElements.Add(cElement);
            }

            //Load the strings if we're not virtualized.
            if (m_bVirtualized == false)
            {
                for (uint x = 0; x < iEntryCount; x++)
                {
                    m_cElements[(int)x].LoadString();
                }
            }
        }

        /// <summary>
        /// Close the virtualized file
        /// </summary>
        public void Close()
        {
            //Close the virtualized file
            if (m_bVirtualized == true &&
                mcVirtualizedFile != null)
            {
                // Only a virtualized file holds a read stream here; clearing the field lets a
                // second Close do nothing.
                mcVirtualizedFile.Close();
                mcVirtualizedFile = null;
            }
        }

        /// <summary>
        /// Loads every string into memory and returns each element's prior Loaded flag, indexed the
        /// same as the collection, so RestoreElementSourceStream can undo only the loads made here.
        /// </summary>
        private bool[] SetSourceStreamToDisk()
        {
            bool[] bValues = new bool[m_cElements.Count];
            for (int i = 0; i < m_cElements.Count; i++)
            {
                bValues[i] = m_cElements[i].Loaded;
                m_cElements[i].LoadString();
            }

            return bValues;
        }

        private void RestoreElementSourceStream(bool[] bLoadedValues)
        {
            for (int i = 0; i < m_cElements.Count; i++)
            {
                // Only elements that were unloaded before the save are unloaded again; strings
                // already in memory stay loaded.
                if (!bLoadedValues[i])
                {
                    m_cElements[i].UnLoadStringDeep();
                }
            }
        }

        /// <summary>
        /// Save the talk table to disk
        /// </summary>
        /// <param name="sFilename">The place to store the file</param>
        public void Save(string sFilename)
        {
            //Back up the source stream to disk
            bool[] bLoadedValues = null;
            if (m_bVirtualized == true)
            {
                // Strings must be in memory before the target is overwritten, because the target
                // may be the very file they would be read from.
                bLoadedValues = SetSourceStreamToDisk();
            }

            //Close the current file
            Close();

            //Create the new file
            using (FileStream cStream = CommonUtils.CreateWriteStreamOverwriteReadOnly(sFilename, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // Close has already released the read stream, which matters because the write
                // stream is opened with FileShare.None.
                Save(cStream);

                //Close the write stream
                cStream.Close();
            }

            //Reopen the file if we're virutalized
            if (m_bVirtualized == true)
            {
                RestoreElementSourceStream(bLoadedValues);

                // The freshly written file becomes the new read source; each element then reloads
                // its own record from it.
                mcVirtualizedFile = new FileStream(sFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader cReader = new BinaryReader(mcVirtualizedFile);
                for (int x = 0; x < m_cElements.Count; x++)
                {
                    m_cElements[x].LoadPermanantFromStream(cReader);
                }
            }
        }

        private void Save(Stream cStream)
        {
            BinaryWriter cWriter = new BinaryWriter(cStream);

            //Write the TLK header
            cWriter.Write(CommonUtils.ConvertStringToBytes("TLK "));
            cWriter.Write(CommonUtils.ConvertStringToBytes("V3.0"));
            cWriter.Write((uint)m_eLanguage);
            cWriter.Write((uint)m_cElements.Count);
            // The string data starts after the 20-byte header and 40 bytes per element record; for
            // 3 elements it starts at 140.
            uint iOffsetToStrings = (uint)(20 + 40 * m_cElements.Count);
            cWriter.Write(iOffsetToStrings);

            //Update the offset to the strings
            uint iOffset = 0;
            for (int x = 0; x < m_cElements.Count; x++)
            {
                // Offsets are relative to the start of the string data and are running sums of
                // MBCS lengths: lengths 5, 0, 7 give offsets 0, 5, 5.
                m_cElements[x].OffsetToString = iOffset;
                iOffset += (uint)CommonUtils.GetMBCSLength(m_cElements[x].String);
            }

            //Save the table elements
            for (int x = 0; x < m_cElements.Count; x++)
            {
                m_cElements[x].Save(cWriter);
            }

            //Save the strings
            for (int x = 0; x < m_cElements.Count; x++)
            {
                // Empty strings write no bytes.
                if (m_cElements[x].String.Length > 0)
                {
                    cWriter.Write(CommonUtils.ConvertStringToMBCS(m_cElements[x].String));
                }
            }

            //Flush the stream
            cStream.Flush();
        }
        #endregion

        #region Operators
        private void m_cElements_Inserted(TORMERENCollectionWithEvents sender, int Index, object Value)
        {
            TalkTableElement cElement = Value as TalkTableElement;
            cElement.Parent = this;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Returns the string of the element at that position in the collection.
        /// </summary>
        public string this[int iStringID]
        {
            get
            {
                return m_cElements[iStringID].String;
            }
        }

        public BWLanguage Language
        {
            get
            {
                return m_eLanguage;
            }
            set
            {
                m_eLanguage = value;
            }
        }

        public TalkTableElementCollection Elements
        {
            get
            {
                return m_cElements;
            }
        }

        internal uint OriginalFileSize
        {
            get
            {
                return m_iStringOffset;
            }
            set
            {
                m_iStringOffset = value;
            }
        }
        #endregion
    }
}
