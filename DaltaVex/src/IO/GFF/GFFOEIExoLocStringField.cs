/*
 * Holds one TORMERENExoLocString. Only Value and ValueCExoLocString read or replace it. Every
 * numeric accessor reads 0 and ignores writes. The string and resource-reference getters return
 * fresh empty objects with no link to the stored value, and the raw-data, struct and list getters
 * return null. Converting this field to plain text through the other accessors therefore always
 * yields empty results; the localized content can only be reached through the two direct
 * accessors.
 */
using System;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing localized string data.
	/// </summary>
	public class GFFOEIExoLocStringField : GFFField
	{
		/// <summary>
		/// Backing localized string; the constructor leaves it null, so both direct accessors
		/// return null until one is assigned.
		/// </summary>
		private DaltaVex.Utils.TORMERENExoLocString _value;

		/// <summary>
		/// Leaves _value null.
		/// </summary>
		public GFFOEIExoLocStringField()
		{
		}

		/// <summary>
		/// The type of field that is represented.
		/// </summary>
		/// <remarks>
		/// This value is a constant -- see the specific field's documentation for details.
		/// </remarks>
		public override GFFFieldType Type
		{
			get
			{
				// Fixed tag for every instance.
				return GFFFieldType.CExoLocString;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// Though the field's value will always be represented as a TORMERENExoLocString when using this property,
		/// it can only be changed by setting it to a TORMERENExoLocString.
		/// <para>Any other value is ignored.</para>
		/// </value>
		[System.ComponentModel.Browsable(false)]
		public override object Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Only TORMERENExoLocString instances pass. Null fails the test, so Value = null
				// keeps the current value, and a plain string is ignored too: Value = "Hello"
				// leaves the field unchanged.
				if (value is DaltaVex.Utils.TORMERENExoLocString)
				{
					_value = (DaltaVex.Utils.TORMERENExoLocString)value;
				}
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a byte value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override byte ValueByte
		{
			get
			{
				// Always 0; the localized text is never read as a number.
				return 0;
			}
			// The written byte is dropped, as in every numeric setter of this class.
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a signed byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a signed byte value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override sbyte ValueChar
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a word (ushort).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a ushortvalue.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override ushort ValueWord
		{
			get
			{
				// Always 0.
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a short.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a signed short.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override short ValueShort
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a dword (uint).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a uint value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override uint ValueDword
		{
			get
			{
				// Always 0.
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as an int.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing an int value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override int ValueInt
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a ulong.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a ulong value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override ulong ValueDword64
		{
			get
			{
				// Always 0; writes are dropped.
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a long.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a long value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override long ValueInt64
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a float.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a float value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override float ValueFloat
		{
			get
			{
				// Always 0.
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a double.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a double value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override double ValueDouble
		{
			get
			{
				// Always 0; writes are dropped.
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENExoString"/> (returns a new instance).
		/// </summary>
		/// <value>
		/// <para>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a <see cref="DaltaVex.Utils.TORMERENExoString"/> value.
		/// When this field is read, an empty string is returned.  Writing this field has no effect.
		/// </para>
		/// <para>
		/// This value is read-only and creates a new instance of <see cref="DaltaVex.Utils.TORMERENExoString"/> whenever it is used.
		/// </para>
		/// </value>
		public override DaltaVex.Utils.TORMERENExoString ValueCExoString
		{
			get
			{
				// A new empty string on every read, even when the localized string holds text, so
				// this getter cannot be used to read its content.
				return new DaltaVex.Utils.TORMERENExoString();
			}
			// Text written here is discarded; the localized string changes only through Value or
			// ValueCExoLocString.
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENResRef"/>.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoLocString structures, it can be used as a shorthand for reading or writing a <see cref="DaltaVex.Utils.TORMERENResRef"/> value.
		/// When this field is read, a new empty resource reference is returned.
		/// Writing this field has no effect.
		/// </value>
		public override DaltaVex.Utils.TORMERENResRef ValueCResRef
		{
			get
			{
				// A new empty resource reference on every read, unrelated to the stored value.
				return new DaltaVex.Utils.TORMERENResRef();
			}
			// Writes are discarded.
			set
			{
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENExoLocString"/>.
		/// </summary>
		/// <remarks>
		/// Specifying the value of this field this way will overwrite the field, so make
		/// certain that it is the desired localized string.
		/// </remarks>
		public override DaltaVex.Utils.TORMERENExoLocString ValueCExoLocString
		{
			get
			{
				// Returns the stored object, or null if nothing was ever assigned.
				return _value;
			}
			set
			{
				// No validation: null is accepted here, although Value would ignore it.
				_value = value;
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as raw data.
		/// </summary>
		/// <remarks>
		/// This always returns null; setting it has no effect.
		/// </remarks>
		public override byte[] ValueVoidData
		{
			get
			{
				// Always null; writes are dropped.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as a struct.
		/// </summary>
		/// <remarks>
		/// This field may not be changed into a struct.  To change the value of this field, 
		/// use <see cref="ValueCExoLocString"/>.
		/// </remarks>
		public override GFFStruct ValueStruct
		{
			get
			{
				// Always null; no struct is built from the localized string.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as a list.
		/// </summary>
		/// <remarks>
		/// This field may not be changed into a list.  To change the value of this field, 
		/// use <see cref="ValueCExoLocString"/>.
		/// </remarks>
		public override GFFList ValueList
		{
			get
			{
				// Always null; no list is built from the localized string.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Whether or not this field depends on information other than its type and value.
		/// </summary>
		/// <value>
		/// In some cases, a field depends on information contained outside the field's
		/// type and value, such as a field's <see cref="GFFField.Label"/>.  In such cases
		/// the field will be considered complex.
		/// </value>
		/// <remarks>
		/// Fields that are complex or compound cannot be stored inside of a list.  Therefore,
		/// attemptting to add a complex or composite field as a member of a <see cref="GFFList"/>
		/// will only result in the list containing the <b>type</b> of the field, not the field itself.
		/// </remarks>
		public override bool IsComplex
		{
			get
			{
				// Returns true, unlike the Int and Float fields.
				return true;
			}
		}

		/// <summary>
		/// Whether or not this field will be represented as a <see cref="GFFStruct"/> in MS Excel format.
		/// </summary>
		public override bool IsComposite
		{
			get
			{
				// Not composite; only the Struct and List fields return true.
				return false;
			}
		}
	}
}
