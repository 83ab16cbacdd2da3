/*
 * Models one labelled, typed value of a structured game data file. The abstract base holds the
 * label and the owning struct, re-adds the field to its owner when the label changes, and offers a
 * factory that picks the concrete class from the runtime type of a value. Each concrete class
 * stores one primitive and answers every typed accessor: numeric ones go through System.Convert
 * both ways, so values that do not fit throw OverflowException, the string accessor formats and
 * parses, and non-numeric accessors read null and drop writes. The object-typed Value setter
 * stores only the class's own type.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
    #region GFFField Base

    /// <summary>
    /// A GFFField is essentially a class that encapsulates raw GFF data.  It is a required building block 
    /// for a GFFStruct object, which acts as the root building block for any GFF file.
    /// 
    /// The reason for abstracting such a simple concept is to make the GFF interface easier to work with, and to
    /// allow for a manner of changing GFFField types that would not be implicitly possible.
    /// </summary>
    [Serializable]
    [TypeConverter( typeof( GroupEnablerTypeConverter ) )]
    [GroupEnabler( "Type", true, GFFFieldType.CExoLocString, "ValueCExoLocString" )]
    [GroupEnabler( "Type", true, GFFFieldType.Dword, "ValueDword" )]
    [GroupEnabler( "Type", true, GFFFieldType.VoidData, "ValueVoidData" )]
    [GroupEnabler( "Type", true, GFFFieldType.Byte, "ValueByte" )]
    [GroupEnabler( "Type", true, GFFFieldType.Char, "ValueChar" )]
    [GroupEnabler( "Type", true, GFFFieldType.Word, "ValueWord" )]
    [GroupEnabler( "Type", true, GFFFieldType.Short, "ValueShort" )]
    [GroupEnabler( "Type", true, GFFFieldType.Int64, "ValueInt64" )]
    [GroupEnabler( "Type", true, GFFFieldType.Int, "ValueInt" )]
    [GroupEnabler( "Type", true, GFFFieldType.Dword64, "ValueDword64" )]
    [GroupEnabler( "Type", true, GFFFieldType.Double, "ValueDouble" )]
    [GroupEnabler( "Type", true, GFFFieldType.CResRef, "ValueCResRef" )]
    [GroupEnabler( "Type", true, GFFFieldType.Float, "ValueFloat" )]
    [GroupEnabler( "Type", true, GFFFieldType.CExoString, "ValueCExoString" )]
    public abstract class GFFField : IGFFField
    {
        #region Misc Constant Data Representations

        /// <summary>
        /// The required length of all GFF data labels
        /// </summary>
        public const int LabelLength = 16;

        #endregion

        #region Private Storage

        /// <summary>
        /// Label as stored, at most LabelLength characters; null until first set, so Label and
        /// renaming need StringLabel assigned beforehand.
        /// </summary>
        private string _Label;
        private object _Value;
        /// <summary>
        /// Struct holding this field; the StringLabel setter uses it to move the field under its
        /// new label.
        /// </summary>
        private GFFStruct _Owner;

        #endregion
        #region Abstract Properties

        /// <summary>
        /// Read-only; every concrete class shown returns a constant, so the kind is fixed by which
        /// class is instantiated.
        /// </summary>
        public abstract GFFFieldType Type { get; }

        /// <summary>
        /// Untyped access to the stored value, hidden from property grids; the shown setters store
        /// only a value whose boxed type is exactly the class's own and ignore any other, e.g. a
        /// boxed int 5 given to a Byte field.
        /// </summary>
        [Browsable( false )]
        public abstract object Value { get; set; }

        /// <summary>
        /// Each typed view reads and writes the same single stored value, converting as needed;
        /// every class exposes all of them whatever its Type.
        /// </summary>
        public abstract byte ValueByte { get; set; }

        public abstract sbyte ValueChar { get; set; }

        public abstract ushort ValueWord { get; set; }

        public abstract short ValueShort { get; set; }

        public abstract uint ValueDword { get; set; }

        public abstract int ValueInt { get; set; }

        public abstract ulong ValueDword64 { get; set; }

        public abstract long ValueInt64 { get; set; }

        public abstract float ValueFloat { get; set; }

        public abstract double ValueDouble { get; set; }

        public abstract TORMERENExoString ValueCExoString { get; set; }

        public abstract TORMERENResRef ValueCResRef { get; set; }

        public abstract TORMERENExoLocString ValueCExoLocString { get; set; }

        public abstract byte[] ValueVoidData { get; set; }

        public abstract GFFStruct ValueStruct { get; set; }

        public abstract GFFList ValueList { get; set; }

        /// <summary>
        /// Matches IsComplexFieldType for the class's Type in the classes shown.
        /// </summary>
        public abstract bool IsComplex { get; }

        /// <summary>
        /// Matches IsCompositeFieldType; the shown numeric classes return false.
        /// </summary>
        public abstract bool IsComposite { get; }

        #endregion Abstract Properties
        #region Constructors

        public GFFField() { }

        /// <summary>
        /// Sets the label before the value; Owner is still null here, so the rename step in
        /// StringLabel does nothing. Value goes through the subclass setter, which ignores an
        /// object of another type.
        /// </summary>
        public GFFField( string sLabel, object oValue )
        {
            this.StringLabel = sLabel;
            this.Value = oValue;
        }

        #endregion Constructors
        #region Properties

        [Browsable( false )]
        public char[] Label
        {
            get
            {
                // Pads to the fixed 16-character width with NUL characters, so Tag comes back as
                // T, a, g and thirteen NULs; a label already 16 long is returned as is.
                return _Label.PadRight( LabelLength, '\0' ).ToCharArray();
            }

            set
            {
                // Trailing NULs are trimmed, so the padded array from the getter maps back to the
                // same string; the StringLabel setter then caps the length.
                this.StringLabel = new string( value ).TrimEnd( '\0' );
            }
        }

        public string StringLabel
        {
            get
            {
                return _Label;
            }

            set
            {
                // Longer labels are cut to their first 16 characters, so a 20-character name keeps
                // 16; a null value throws here when Length is read.
                string sLabel = value;
                if ( value.Length > LabelLength )
                {
                    sLabel = value.Substring( 0, LabelLength );
                }

                string sOldLabel = _Label;
                _Label = sLabel;

                // since the label changed, we need to update the parent node
                if ( this.Owner != null )
                {
                    // The struct is kept in oTemp because Owner is cleared once the old key is
                    // removed; the field is then added back to that same struct, so its entry
                    // follows the new label. If the old label was not a key, Owner stays set and
                    // Fields.Add is still called.
                    GFFStruct oTemp = this.Owner;
                    if ( this.Owner.Fields.ContainsKey( sOldLabel ) )
                    {
                        Owner.Fields.Remove( sOldLabel );
                        this.Owner = null;
                    }

                    oTemp.Fields.Add( this );
                }
            }
        }

        public GFFStruct Owner
        {
            get
            {
                // Plain read and write; setting Owner does not add the field to that struct's
                // Fields.
                return _Owner;
            }

            set
            {
                _Owner = value;
            }
        }

        #endregion Properties
        #region Methods

        public static bool IsComplexFieldType( GFFFieldType eType )
        {
            // True for every kind except these seven fixed-size types, so Dword64, Int64, Double,
            // the string kinds, VoidData, GFFStruct and GFFList all count as complex, as does any
            // other enum value.
            if (eType == GFFFieldType.Byte
                || eType == GFFFieldType.Char
                || eType == GFFFieldType.Word
                || eType == GFFFieldType.Short
                || eType == GFFFieldType.Dword
                || eType == GFFFieldType.Int
                || eType == GFFFieldType.Float)
            {
                return false;
            }
            return true;
        }

        public static bool IsCompositeFieldType(GFFFieldType eType)
        {
            // Only GFFList and GFFStruct are composite; every other kind returns false.
            if(eType == GFFFieldType.GFFList || eType == GFFFieldType.GFFStruct)
            {
                return true;
            }

            return false;
        }

        public static GFFField CreateGFFField(string sFieldName, object oValue)
        {
            // Maps the runtime type of oValue to a field class, so literals must carry the
            // intended type: 5 makes an Int field and (byte)5 a Byte field. A char maps to the
            // Char field, and a string or null to the ExoString field; any other type, such as
            // bool or decimal, matches nothing.
            GFFField oField = null;
            if (oValue is byte)
            {
                oField = new GFFByteField();
            }

            else if (oValue is sbyte || oValue is char)
            {
                oField = new GFFCharField();
            }

            else if (oValue is ushort)
            {
                oField = new GFFWordField();
            }

            else if (oValue is short)
            {
                oField = new GFFShortField();
            }

            else if (oValue is uint)
            {
                oField = new GFFDwordField();
            }

            else if (oValue is int)
            {
                oField = new GFFIntField();
            }

            else if (oValue is float)
            {
                oField = new GFFFloatField();
            }

            else if (oValue is GFFStruct)
            {
                oField = new GFFStructField();
            }

            else if (oValue is GFFList)
            {
                oField = new GFFListField();
            }

            else if (oValue is double)
            {
                oField = new GFFDoubleField();
            }

            else if (oValue is TORMERENExoString || oValue is string || oValue == null)
            {
                oField = new GFFOEIExoStringField();
            }

            else if (oValue is TORMERENExoLocString)
            {
                oField = new GFFOEIExoLocStringField();
            }

            else if (oValue is TORMERENResRef)
            {
                oField = new GFFResRefField();
            }

            else if (oValue is long)
            {
                oField = new GFFInt64Field();
            }

            else if (oValue is ulong)
            {
                oField = new GFFDword64Field();
            }

            else if (oValue is byte[])
            {
                oField = new GFFVoidDataField();
            }

            // No class matched; null is returned before any label is set.
            if (oField == null)
            {
                return oField;
            }

            // Label first, then value; for each primitive branch above, the chosen class's Value
            // setter accepts the exact type that was matched, so the value is kept.
            oField.StringLabel = sFieldName;
            oField.Value = oValue;

            return oField;
        }
        #endregion Methods
    }

    #endregion
    #region GFF Field Types

    #region Byte
    /// <summary>
    /// Exposes a GFF Byte Field
    /// </summary>
    public class GFFByteField : GFFField
    {
        /// <summary>
        /// The single byte that Value, every numeric view and the string view read and write.
        /// </summary>
        private byte _Value;

        public GFFByteField() { }

        public override GFFFieldType Type
        {
            get
            {
                return GFFFieldType.Byte;
            }
        }

        [Browsable( false )]
        public override object Value
        {
            get
            {
                return _Value;
            }

            set
            {
                // Only a boxed byte is stored; any other object, including null or a boxed int,
                // leaves the value unchanged.
                if ( value is byte )
                {
                    _Value = ( byte )value;
                }
            }
        }

        public override byte ValueByte
        {
            get
            {
                return _Value;
            }

            set
            {
                _Value = value;
            }
        }

        public override sbyte ValueChar
        {
            get
            {
                // Convert.ToSByte throws OverflowException for stored values above 127, e.g. 200.
                return Convert.ToSByte( _Value );
            }

            set
            {
                // Negative input throws OverflowException, as a byte holds only 0 to 255.
                _Value = Convert.ToByte( value );
            }
        }

        public override ushort ValueWord
        {
            get
            {
                return Convert.ToUInt16( _Value );
            }
            set
            {
                _Value = Convert.ToByte( value );
            }
        }

        public override short ValueShort
        {
            get
            {
                return Convert.ToInt16( _Value );
            }

            set
            {
                _Value = Convert.ToByte( value );
            }
        }

        public override uint ValueDword
        {
            get
            {
                return Convert.ToUInt32( _Value );
            }
            set
            {
                _Value = Convert.ToByte( value );
            }
        }

        public override int ValueInt
        {
            get
            {
                return Convert.ToInt32( _Value );
            }
            set
            {
                // Every numeric setter narrows through Convert.ToByte, so ValueInt = 300 or
                // ValueInt = -1 throws instead of wrapping.
                _Value = Convert.ToByte( value );
            }
        }

        public override ulong ValueDword64
        {
            get
            {
                return Convert.ToUInt64( _Value );
            }
            set
            {
                _Value = Convert.ToByte( value );
            }
        }

        public override long ValueInt64
        {
            get
            {
                return Convert.ToInt64( _Value );
            }
            set
            {
                _Value = Convert.ToByte( value );
            }
        }

        public override float ValueFloat
        {
            get
            {
                return Convert.ToSingle( _Value );
            }
            set
            {
                // Convert.ToByte rounds a float to the nearest whole number, ties to even: 2.5
                // stores 2, 3.5 stores 4, 3.7 stores 4.
                _Value = Convert.ToByte( value );
            }
        }

        public override double ValueDouble
        {
            get
            {
                return Convert.ToDouble( _Value );
            }
            set
            {
                _Value = Convert.ToByte( value );
            }
        }

        public override TORMERENExoString ValueCExoString
        {
            get
            {
                // Formats the current value into a new string on every read.
                return new TORMERENExoString( _Value.ToString() );
            }
            set
            {
                // Text that fails to parse, such as abc or 256, leaves the value unchanged; a null
                // argument throws when its Value is read.
                byte bValue;
                if ( byte.TryParse( value.Value, out bValue ) )
                    _Value = bValue;
            }
        }

        public override TORMERENResRef ValueCResRef
        {
            get
            {
                // This and the following reference-typed views do not apply to a byte: reads give
                // null and writes are dropped.
                return null;
            }
            set
            {
            }
        }

        public override TORMERENExoLocString ValueCExoLocString
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override byte[] ValueVoidData
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFStruct ValueStruct
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFList ValueList
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override bool IsComplex
        {
            get
            {
                return false;
            }
        }

        public override bool IsComposite
        {
            get
            {
                return false;
            }
        }
    }
    #endregion
    #region Char
    /// <summary>
    /// Exposes a GFF character field type
    /// </summary>
    public class GFFCharField : GFFField
    {
        /// <summary>
        /// Signed 8-bit storage, -128 to 127.
        /// </summary>
        private sbyte _Value;

        public GFFCharField() { }

        public override GFFFieldType Type
        {
            get
            {
                return GFFFieldType.Char;
            }
        }

        [Browsable( false )]
        public override object Value
        {
            get
            {
                // Returns a boxed sbyte even when the value was set from a char.
                return _Value;
            }

            set
            {
                // A boxed sbyte is stored as is; a boxed char is converted by code point, and
                // Convert.ToSByte throws OverflowException for a char above 127, such as é (233).
                // Other objects are ignored.
                if ( value is sbyte )
                {
                    _Value = ( sbyte )value;
                }

                else if ( value is char )
                {
                    _Value = Convert.ToSByte( value );
                }
            }
        }

        public override byte ValueByte
        {
            get
            {
                // Negative values throw OverflowException, e.g. -1; the ValueWord, ValueDword and
                // ValueDword64 reads behave the same, as those targets are unsigned too.
                return Convert.ToByte( _Value );
            }

            set
            {
                // Byte input above 127 throws, e.g. 200.
                _Value = Convert.ToSByte( value );
            }
        }

        public override sbyte ValueChar
        {
            get
            {
                return _Value;
            }

            set
            {
                _Value = value;
            }
        }

        public override ushort ValueWord
        {
            get
            {
                return Convert.ToUInt16( _Value );
            }
            set
            {
                // Numeric setters narrow through Convert.ToSByte, so anything outside -128 to 127
                // throws, e.g. ValueWord = 200.
                _Value = Convert.ToSByte( value );
            }
        }

        public override short ValueShort
        {
            get
            {
                return Convert.ToInt16( _Value );
            }
            set
            {
                _Value = Convert.ToSByte( value );
            }
        }

        public override uint ValueDword
        {
            get
            {
                return Convert.ToUInt32( _Value );
            }
            set
            {
                _Value = Convert.ToSByte( value );
            }
        }

        public override int ValueInt
        {
            get
            {
                return Convert.ToInt32( _Value );
            }
            set
            {
                _Value = Convert.ToSByte( value );
            }
        }

        public override ulong ValueDword64
        {
            get
            {
                return Convert.ToUInt64( _Value );
            }
            set
            {
                _Value = Convert.ToSByte( value );
            }
        }

        public override long ValueInt64
        {
            get
            {
                return Convert.ToInt64( _Value );
            }
            set
            {
                _Value = Convert.ToSByte( value );
            }
        }

        public override float ValueFloat
        {
            get
            {
                return Convert.ToSingle( _Value );
            }
            set
            {
                // Floats are rounded to nearest, ties to even, before the range check: -1.5 stores
                // -2.
                _Value = Convert.ToSByte( value );
            }
        }

        public override double ValueDouble
        {
            get
            {
                return Convert.ToDouble( _Value );
            }
            set
            {
                _Value = Convert.ToSByte( value );
            }
        }

        public override TORMERENExoString ValueCExoString
        {
            get
            {
                return new TORMERENExoString( _Value.ToString() );
            }
            set
            {
                // Accepts signed text such as -5; text that fails to parse, such as 200 or abc,
                // leaves the value unchanged.
                sbyte cValue;
                if ( sbyte.TryParse( value.Value, out cValue ) )
                    _Value = cValue;
            }
        }

        public override TORMERENResRef ValueCResRef
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override TORMERENExoLocString ValueCExoLocString
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override byte[] ValueVoidData
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFStruct ValueStruct
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFList ValueList
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override bool IsComplex
        {
            get
            {
                return false;
            }
        }

        public override bool IsComposite
        {
            get
            {
                return false;
            }
        }
    }
    #endregion
    #region Word
    /// <summary>
    /// Exposes a GFF word field type
    /// </summary>
    public class GFFWordField : GFFField
    {
        /// <summary>
        /// Unsigned 16-bit storage, 0 to 65535.
        /// </summary>
        private ushort _Value;

        public GFFWordField() { }

        public override GFFFieldType Type
        {
            get
            {
                return GFFFieldType.Word;
            }
        }

        [Browsable( false )]
        public override object Value
        {
            get
            {
                return _Value;
            }

            set
            {
                // Only a boxed ushort is stored; a boxed int such as 5 is ignored, so callers must
                // pass the exact type.
                if ( value is ushort )
                {
                    _Value = ( ushort )value;
                }
            }
        }

        public override byte ValueByte
        {
            get
            {
                // Reads into smaller types throw when the value does not fit: 300 fails as Byte
                // and as Char, and 40000 also fails as Short.
                return Convert.ToByte( _Value );
            }

            set
            {
                _Value = Convert.ToUInt16( value );
            }
        }

        public override sbyte ValueChar
        {
            get
            {
                return Convert.ToSByte( _Value );
            }

            set
            {
                // Setters go through Convert.ToUInt16, so negative input throws OverflowException,
                // e.g. ValueChar = -1.
                _Value = Convert.ToUInt16( value );
            }
        }

        public override ushort ValueWord
        {
            get
            {
                return _Value;
            }

            set
            {
                _Value = value;
            }
        }

        public override short ValueShort
        {
            get
            {
                return Convert.ToInt16( _Value );
            }
            set
            {
                _Value = Convert.ToUInt16( value );
            }
        }

        public override uint ValueDword
        {
            get
            {
                return Convert.ToUInt32( _Value );
            }
            set
            {
                _Value = Convert.ToUInt16( value );
            }
        }

        public override int ValueInt
        {
            get
            {
                return Convert.ToInt32( _Value );
            }
            set
            {
                // Both negative values and values above 65535, such as 70000, throw.
                _Value = Convert.ToUInt16( value );
            }
        }

        public override ulong ValueDword64
        {
            get
            {
                return Convert.ToUInt64( _Value );
            }
            set
            {
                _Value = Convert.ToUInt16( value );
            }
        }

        public override long ValueInt64
        {
            get
            {
                return Convert.ToInt64( _Value );
            }
            set
            {
                _Value = Convert.ToUInt16( value );
            }
        }

        public override float ValueFloat
        {
            get
            {
                return Convert.ToSingle( _Value );
            }
            set
            {
                // Fractional input is rounded to nearest, ties to even, before storing: 1.5 stores
                // 2 and 2.5 stores 2.
                _Value = Convert.ToUInt16( value );
            }
        }

        public override double ValueDouble
        {
            get
            {
                return Convert.ToDouble( _Value );
            }
            set
            {
                _Value = Convert.ToUInt16( value );
            }
        }

        public override TORMERENExoString ValueCExoString
        {
            get
            {
                return new TORMERENExoString( _Value.ToString() );
            }
            set
            {
                // Parses unsigned text only; -1 or 65536 fail and leave the value unchanged.
                ushort usValue;
                if ( ushort.TryParse( value.Value, out usValue ) )
                    _Value = usValue;
            }
        }

        public override TORMERENResRef ValueCResRef
        {
            get
            {
                // Non-numeric views read null and ignore writes.
                return null;
            }
            set
            {
            }
        }

        public override TORMERENExoLocString ValueCExoLocString
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override byte[] ValueVoidData
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFStruct ValueStruct
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFList ValueList
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override bool IsComplex
        {
            get
            {
                return false;
            }
        }

        public override bool IsComposite
        {
            get
            {
                return false;
            }
        }
    }
    #endregion
    #region Short
    /// <summary>
    /// Exposes a GFF short field type
    /// </summary>
    public class GFFShortField : GFFField
    {
        /// <summary>
        /// Signed 16-bit storage, -32768 to 32767.
        /// </summary>
        private short _Value;

        public GFFShortField() { }

        public override GFFFieldType Type
        {
            get
            {
                return GFFFieldType.Short;
            }
        }

        [Browsable( false )]
        public override object Value
        {
            get
            {
                return _Value;
            }

            set
            {
                // Only a boxed short is stored; a boxed int of the same value is ignored.
                if ( value is short )
                {
                    _Value = ( short )value;
                }
            }
        }

        public override byte ValueByte
        {
            get
            {
                // Reads throw for values outside the target range: -1 fails as Byte, any negative
                // value fails as Word, Dword and Dword64, and 200 fails as Char.
                return Convert.ToByte( _Value );
            }

            set
            {
                _Value = Convert.ToInt16( value );
            }
        }

        public override sbyte ValueChar
        {
            get
            {
                return Convert.ToSByte( _Value );
            }

            set
            {
                // Setters narrow through Convert.ToInt16, so an out-of-range argument throws
                // instead of wrapping.
                _Value = Convert.ToInt16( value );
            }
        }

        public override ushort ValueWord
        {
            get
            {
                return Convert.ToUInt16( _Value );
            }
            set
            {
                // ValueWord = 40000 throws, being above 32767.
                _Value = Convert.ToInt16( value );
            }
        }

        public override short ValueShort
        {
            get
            {
                return _Value;
            }

            set
            {
                _Value = value;
            }
        }

        public override uint ValueDword
        {
            get
            {
                return Convert.ToUInt32( _Value );
            }
            set
            {
                _Value = Convert.ToInt16( value );
            }
        }

        public override int ValueInt
        {
            get
            {
                return Convert.ToInt32( _Value );
            }
            set
            {
                _Value = Convert.ToInt16( value );
            }
        }

        public override ulong ValueDword64
        {
            get
            {
                return Convert.ToUInt64( _Value );
            }
            set
            {
                _Value = Convert.ToInt16( value );
            }
        }

        public override long ValueInt64
        {
            get
            {
                return Convert.ToInt64( _Value );
            }
            set
            {
                _Value = Convert.ToInt16( value );
            }
        }

        public override float ValueFloat
        {
            get
            {
                // Every short fits exactly in a float, so this read keeps the value exactly.
                return Convert.ToSingle( _Value );
            }
            set
            {
                // Floats are rounded to nearest, ties to even: 0.5 stores 0 and 1.5 stores 2.
                _Value = Convert.ToInt16( value );
            }
        }

        public override double ValueDouble
        {
            get
            {
                return Convert.ToDouble( _Value );
            }
            set
            {
                _Value = Convert.ToInt16( value );
            }
        }

        public override TORMERENExoString ValueCExoString
        {
            get
            {
                return new TORMERENExoString( _Value.ToString() );
            }
            set
            {
                // Failed parses such as 40000 or abc leave the value unchanged.
                short sValue;
                if ( short.TryParse( value.Value, out sValue ) )
                    _Value = sValue;
            }
        }

        public override TORMERENResRef ValueCResRef
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override TORMERENExoLocString ValueCExoLocString
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override byte[] ValueVoidData
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFStruct ValueStruct
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFList ValueList
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override bool IsComplex
        {
            get
            {
                return false;
            }
        }

        public override bool IsComposite
        {
            get
            {
                return false;
            }
        }
    }
    #endregion
    #region Dword
    /// <summary>
    /// Exposes a GFF dword field type
    /// </summary>
    public class GFFDwordField : GFFField
    {
        /// <summary>
        /// Unsigned 32-bit storage, 0 to 4294967295.
        /// </summary>
        private uint _Value;

        public GFFDwordField() { }

        public override GFFFieldType Type
        {
            get
            {
                return GFFFieldType.Dword;
            }
        }

        [Browsable( false )]
        public override object Value
        {
            get
            {
                return _Value;
            }

            set
            {
                // Only a boxed uint is stored; a boxed int such as 5 is ignored.
                if ( value is uint )
                {
                    _Value = ( uint )value;
                }
            }
        }

        public override byte ValueByte
        {
            get
            {
                // Values above 255 throw; likewise ValueChar above 127, ValueWord above 65535 and
                // ValueShort above 32767.
                return Convert.ToByte( _Value );
            }

            set
            {
                _Value = Convert.ToUInt32( value );
            }
        }

        public override sbyte ValueChar
        {
            get
            {
                return Convert.ToSByte( _Value );
            }

            set
            {
                _Value = Convert.ToUInt32( value );
            }
        }

        public override ushort ValueWord
        {
            get
            {
                return Convert.ToUInt16( _Value );
            }
            set
            {
                _Value = Convert.ToUInt32( value );
            }
        }

        public override short ValueShort
        {
            get
            {
                return Convert.ToInt16( _Value );
            }
            set
            {
                _Value = Convert.ToUInt32( value );
            }
        }

        public override uint ValueDword
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        public override int ValueInt
        {
            get
            {
                // Values above int.MaxValue throw, e.g. 0x80000000 (2147483648).
                return Convert.ToInt32( _Value );
            }
            set
            {
                // Negative ints throw OverflowException, so ValueInt = -1 cannot store 0xFFFFFFFF.
                _Value = Convert.ToUInt32( value );
            }
        }

        public override ulong ValueDword64
        {
            get
            {
                return Convert.ToUInt64( _Value );
            }
            set
            {
                // Input above 4294967295 throws; the same holds for the Int64 setter, which also
                // rejects negatives.
                _Value = Convert.ToUInt32( value );
            }
        }

        public override long ValueInt64
        {
            get
            {
                return Convert.ToInt64( _Value );
            }
            set
            {
                _Value = Convert.ToUInt32( value );
            }
        }

        public override float ValueFloat
        {
            get
            {
                // Above 16777216 a float cannot hold every integer, so the read may round, e.g.
                // 16777217 reads as 16777216.
                return Convert.ToSingle( _Value );
            }
            set
            {
                // Floats are rounded to nearest, ties to even, and must land in 0 to 4294967295:
                // 2.5 stores 2, -1 throws.
                _Value = Convert.ToUInt32( value );
            }
        }

        public override double ValueDouble
        {
            get
            {
                return Convert.ToDouble( _Value );
            }
            set
            {
                _Value = Convert.ToUInt32( value );
            }
        }

        public override TORMERENExoString ValueCExoString
        {
            get
            {
                return new TORMERENExoString( _Value.ToString() );
            }
            set
            {
                // Failed parses such as -1 or abc leave the value unchanged.
                uint uiValue;
                if ( uint.TryParse( value.Value, out uiValue ) )
                    _Value = uiValue;
            }
        }

        public override TORMERENResRef ValueCResRef
        {
            get
            {
                // Non-numeric views read null and ignore writes, as in the other numeric classes.
                return null;
            }
            set
            {
            }
        }

        public override TORMERENExoLocString ValueCExoLocString
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override byte[] ValueVoidData
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFStruct ValueStruct
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override GFFList ValueList
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override bool IsComplex
        {
            get
            {
                // Dword is one of the seven non-complex kinds in IsComplexFieldType.
                return false;
            }
        }

        public override bool IsComposite
        {
            get
            {
                return false;
            }
        }
    }
    #endregion
    #endregion
}
