/*
 * Collects the sizes a structured game data file needs, then allocates its buffers from them.
 * GFFSaveFileMetrics holds struct, field and label counts plus byte sizes for three data blocks.
 * GFFSaveFileData reads those numbers once, in its constructor, so the metrics must be complete
 * before it is built; later changes to them resize nothing.
 */
using System.IO;

namespace DaltaVex.IO.GFF
{
    #region GFFSaveFileMetrics Helper Class
    internal class GFFSaveFileMetrics
    {
        #region Public Member Variables
        public int StructCount = 0;
        public int FieldCount = 0;
        public int LabelCount = 0;
        public int FieldDataSize = 0;
        public int FieldIndicesSize = 0;
        public int ListIndicesSize = 0;
        #endregion

        #region Constructors
        internal GFFSaveFileMetrics()
        {
        }
        #endregion
    }
    #endregion

    #region GFFSaveFileData Helper Class
    internal class GFFSaveFileData
    {
        #region Public Member Variables
        public int StructIndex = 0;
        public int FieldIndex = 0;
        public int LabelIndex = 0;
        public int FieldDataPointer = 0;
        public int FieldIndicesPointer = 0;
        public int ListIndicesPointer = 0;
        public File.GFFIOStruct[] StructList = null;
        public File.GFFIOField[] FieldList = null;
        public File.GFFIOLabel[] LabelList = null;
        public byte[] FieldData = null;
        public uint[] FieldIndicesData = null;
        public byte[] ListIndicesData = null;
        #endregion

        #region Constructors
        internal GFFSaveFileData(GFFSaveFileMetrics cMetrics)
        {
            // Initialize
            StructList = new File.GFFIOStruct[cMetrics.StructCount];
            FieldList = new File.GFFIOField[cMetrics.FieldCount];
            LabelList = new File.GFFIOLabel[cMetrics.LabelCount];

            FieldData = new byte[cMetrics.FieldDataSize];
            // FieldIndicesSize is a byte count but this array holds 4-byte entries, so it is
            // divided by sizeof(uint): 12 bytes gives 3 entries, and 10 bytes truncates to 2.
            FieldIndicesData = new uint[cMetrics.FieldIndicesSize / sizeof(uint)];
            ListIndicesData = new byte[cMetrics.ListIndicesSize];
        } 
        #endregion
    }
    #endregion
}
