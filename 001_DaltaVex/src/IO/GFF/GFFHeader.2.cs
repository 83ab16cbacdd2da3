/*
 * Keeps the fixed-size header of a GFF resource file: a four-byte type code, a four-byte version,
 * and six offset/count pairs that locate the struct, field, label, field-data, field-indices and
 * list-indices sections. Load fills every field from a BinaryReader, and Save writes them back in
 * the same order, so a header read and then saved unchanged gives the same bytes. Between those
 * calls, editing tools read and change the values through the properties, which store what they
 * are given without checks.
 */
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
  /// <summary>
  /// A class which represents the GFF header
  /// </summary>
  public class GFFHeader
  {
    /// <summary>
    /// The offset in the file of the struct-array part of the file
    /// </summary>
    uint fldStructArrayOffset = 0;

    /// <summary>
    /// The size of the struct-array part of the file
    /// </summary>
    uint fldStructArrayCount = 0;

    /// <summary>
    /// The offset in the file of the field-array part of the file
    /// </summary>
    uint fldFieldArrayOffset = 0;

    /// <summary>
    /// The size of the field-array part of the file
    /// </summary>
    uint fldFieldArrayCount = 0;

    /// <summary>
    /// The offset in the file of the label-array part of the file
    /// </summary>
    uint fldLabelArrayOffset = 0;

    /// <summary>
    /// The size of the label-array part of the file
    /// </summary>
    uint fldLabelArrayCount = 0;

    /// <summary>
    /// The offset in the file of the field-data-array part of the file
    /// </summary>
    uint fldFieldDataArrayOffset = 0;

    /// <summary>
    /// The size of the field-data-array part of the file
    /// </summary>
    uint fldFieldDataArrayCount = 0;

    /// <summary>
    /// The offset in the file of the field-indices-array part of the file
    /// </summary>
    uint fldFieldIndicesArrayOffset = 0;

    /// <summary>
    /// The size of the field-indices-array part of the file
    /// </summary>
    uint fldFieldIndicesArrayCount = 0;

    /// <summary>
    /// The offset in the file of the list-indices-array part of the file
    /// </summary>
    uint fldListIndicesArrayOffset = 0;

    /// <summary>
    /// The size of the list-indices-array part of the file
    /// </summary>
    uint fldListIndicesArrayCount = 0;

    /// <summary>
    /// The file type
    /// </summary>
    byte[] fldFileType = new byte[4];

    /// <summary>
    /// The file version
    /// </summary>
    byte[] fldVersion = new byte[4];

    /// <summary>
    /// Creates a new gff header object
    /// </summary>
    public GFFHeader()
    {
      // A new header starts with a blank type code of four spaces, so FileType reads as spaces
      // until it is set or a file is loaded.
      fldFileType[0] = fldFileType[1] = fldFileType[2] = fldFileType[3] = (byte)32;//space

      // The default version is stored as four single-byte character codes; Load replaces it with
      // whatever the file holds.
      fldVersion[0] = 86; //V
      fldVersion[1] = 51; //3
      fldVersion[2] = 46; //.
      fldVersion[3] = 50; //2
    }

    /// <summary>
    /// Loads a GFF header from a file
    /// </summary>
    /// <param name="cReader">The BinaryReader to read from</param>
    public void Load(System.IO.BinaryReader cReader)
    {
      // Type and version come first, eight bytes in all; ReadBytes returns a shorter array instead
      // of throwing if the stream ends early, so a truncated file can leave these arrays under
      // four bytes.
      fldFileType = cReader.ReadBytes(4);
      fldVersion = cReader.ReadBytes(4);

      // The twelve UInt32 values follow as offset/count pairs, read little-endian by BinaryReader,
      // which makes the header 56 bytes long; a stream that ends inside this block throws
      // EndOfStreamException. This order must stay in step with Save.
      fldStructArrayOffset = cReader.ReadUInt32();
      fldStructArrayCount = cReader.ReadUInt32();
      fldFieldArrayOffset = cReader.ReadUInt32();
      fldFieldArrayCount = cReader.ReadUInt32();
      fldLabelArrayOffset = cReader.ReadUInt32();
      fldLabelArrayCount = cReader.ReadUInt32();
      fldFieldDataArrayOffset = cReader.ReadUInt32();
      fldFieldDataArrayCount = cReader.ReadUInt32();
      fldFieldIndicesArrayOffset = cReader.ReadUInt32();
      fldFieldIndicesArrayCount = cReader.ReadUInt32();
      fldListIndicesArrayOffset = cReader.ReadUInt32();
      fldListIndicesArrayCount = cReader.ReadUInt32();
    }

    /// <summary>
    /// Writes a GFF header to a file
    /// </summary>
    /// <param name="cWriter">The BinaryWriter to write to</param>
    public void Save(System.IO.BinaryWriter cWriter)
    {
      // Byte arrays are written whole with no length prefix, so the output keeps the layout Load
      // expects only while each array holds four bytes.
      cWriter.Write(fldFileType);
      cWriter.Write(fldVersion);

      // Uses the same pair order as Load; reordering either side makes saved files load with their
      // section offsets and counts swapped.
      cWriter.Write(fldStructArrayOffset);
      cWriter.Write(fldStructArrayCount);
      cWriter.Write(fldFieldArrayOffset);
      cWriter.Write(fldFieldArrayCount);
      cWriter.Write(fldLabelArrayOffset);
      cWriter.Write(fldLabelArrayCount);
      cWriter.Write(fldFieldDataArrayOffset);
      cWriter.Write(fldFieldDataArrayCount);
      cWriter.Write(fldFieldIndicesArrayOffset);
      cWriter.Write(fldFieldIndicesArrayCount);
      cWriter.Write(fldListIndicesArrayOffset);
      cWriter.Write(fldListIndicesArrayCount);
    }

    #region Properies

    /// <summary>
    /// Gets and sets the file type
    /// </summary>
    public string FileType
    {
      get
      {
        // Converts the stored type bytes to text through CommonUtils on every read; nothing is
        // cached.
        return CommonUtils.ConvertByteToString(fldFileType);
      }
      set
      {
        // Values shorter than four characters are padded on the right with spaces, so "AB" becomes
        // "AB  "; a null value throws NullReferenceException from PadRight before the field
        // changes.
        fldFileType = CommonUtils.ConvertStringToBytes(value.PadRight(4, (char)32));
      }
    }

    /// <summary>
    /// Gets the file version
    /// </summary>
    public string FileVersion
    {
      get
      {
        // There is no setter, so the version can change only through the constructor default or a
        // Load.
        return CommonUtils.ConvertByteToString(fldVersion);
      }
    }

    /// <summary>
    /// Gets the offset in the file of the struct-array part of the file
    /// </summary>
    public uint StructArrayOffset
    {
      get
      {
        return fldStructArrayOffset;
      }
      set
      {
        // Setters store the value as given, with no check against the file length or the other
        // sections; the new value reaches the stream only on the next Save.
        fldStructArrayOffset = value;
      }
    }

    /// <summary>
    /// Gets the size of the struct-array part of the file
    /// </summary>
    public uint StructArrayCount
    {
      get
      {
        return fldStructArrayCount;
      }
      set
      {
        // Offsets and counts are separate fields, so a tool that moves or resizes a section must
        // update both members of its pair.
        fldStructArrayCount = value;
      }
    }

    /// <summary>
    /// Gets the offset in the file of the field-array part of the file
    /// </summary>
    public uint FieldArrayOffset
    {
      get
      {
        return fldFieldArrayOffset;
      }
      set
      {
        fldFieldArrayOffset = value;
      }
    }

    /// <summary>
    /// Gets the size of the field-array part of the file
    /// </summary>
    public uint FieldArrayCount
    {
      get
      {
        return fldFieldArrayCount;
      }
      set
      {
        fldFieldArrayCount = value;
      }
    }

    /// <summary>
    /// Gets the offset in the file of the label-array part of the file
    /// </summary>
    public uint LabelArrayOffset
    {
      get
      {
        return fldLabelArrayOffset;
      }
      set
      {
        fldLabelArrayOffset = value;
      }
    }

    /// <summary>
    /// Gets the size of the label-array part of the file
    /// </summary>
    public uint LabelArrayCount
    {
      get
      {
        return fldLabelArrayCount;
      }
      set
      {
        fldLabelArrayCount = value;
      }
    }

    /// <summary>
    /// Gets the offset in the file of the field-data-array part of the file
    /// </summary>
    public uint FieldDataArrayOffset
    {
      get
      {
        return fldFieldDataArrayOffset;
      }
      set
      {
        fldFieldDataArrayOffset = value;
      }
    }

    /// <summary>
    /// Gets the size of the field-data-array part of the file
    /// </summary>
    public uint FieldDataArrayCount
    {
      get
      {
        return fldFieldDataArrayCount;
      }
      set
      {
        fldFieldDataArrayCount = value;
      }
    }

    /// <summary>
    /// Gets the offset in the file of the field-indices-array part of the file
    /// </summary>
    public uint FieldIndicesArrayOffset
    {
      get
      {
        return fldFieldIndicesArrayOffset;
      }
      set
      {
        fldFieldIndicesArrayOffset = value;
      }
    }

    /// <summary>
    /// Gets the size of the field-indices-array part of the file
    /// </summary>
    public uint FieldIndicesArrayCount
    {
      get
      {
        return fldFieldIndicesArrayCount;
      }
      set
      {
        fldFieldIndicesArrayCount = value;
      }
    }

    /// <summary>
    /// Gets the offset in the file of the list-indices-array part of the file
    /// </summary>
    public uint ListIndicesArrayOffset
    {
      get
      {
        return fldListIndicesArrayOffset;
      }
      set
      {
        fldListIndicesArrayOffset = value;
      }
    }

    /// <summary>
    /// Gets the size of the list-indices-array part of the file
    /// </summary>
    public uint ListIndicesArrayCount
    {
      get
      {
        return fldListIndicesArrayCount;
      }
      set
      {
        // Like the other setters, this changes only the in-memory header; nothing is written until
        // Save is called with a writer.
        fldListIndicesArrayCount = value;
      }
    }

    #endregion
  }
}
