/*
 * Holds one TORMERENResRef. Only Value, ValueCResRef and ValueCExoString read or change it; the
 * string accessor translates through the reference's Value text in both directions and creates a
 * new object each time. All numeric accessors read 0 and drop writes, the localized-string getter
 * returns a fresh empty object, and the raw-data, struct and list accessors return null, so a
 * reference can only enter the field as a reference or as text.
 */
using System;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing a resource reference.
	/// </summary>
	public class GFFResRefField : GFFField
	{
		/// <summary>
		/// Backing reference; the constructor leaves it null, so Value and ValueCResRef return null
		/// and ValueCExoString throws until one is assigned.
		/// </summary>
		private DaltaVex.Utils.TORMERENResRef _value;

		/// <summary>
		/// Leaves _value null.
		/// </summary>
		public GFFResRefField()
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
				return GFFFieldType.CResRef;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// Though the field's value will always be represented as a TORMERENResRef when using this property,
		/// it can only be changed by setting it to a TORMERENResRef.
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
				// Only TORMERENResRef instances pass. Null fails the type test, so Value = null
				// cannot clear the field, while ValueCResRef = null can. Strings are ignored as
				// well: Value = "abc" keeps the old reference; use ValueCExoString for text.
				if (value is DaltaVex.Utils.TORMERENResRef)
				{
					_value = (DaltaVex.Utils.TORMERENResRef)value;
				}
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a byte value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override byte ValueByte
		{
			get
			{
				// Always 0, whatever the reference holds; its text is never parsed as a number.
				return 0;
			}
			// The written byte is discarded and the reference is unchanged.
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a signed byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a signed byte value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override sbyte ValueChar
		{
			get
			{
				// Constant 0, as for every numeric getter in this class.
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
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a ushortvalue.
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
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a signed short.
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
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a uint value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override uint ValueDword
		{
			get
			{
				// Always 0; writes in this and the other numeric setters are dropped.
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
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing an int value.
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
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a ulong value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override ulong ValueDword64
		{
			get
			{
				// Always 0, even for a reference whose text is made of digits.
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
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a long value.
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
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a float value.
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
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a double value.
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
		/// Explicitly retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENExoString"/>.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a <see cref="DaltaVex.Utils.TORMERENExoString"/> value.
		/// When this field is read, the ResRef is converted to a string and returned.  When this field is written, the supplied string is converted into a ResRef.
		/// </value>
		public override DaltaVex.Utils.TORMERENExoString ValueCExoString
		{
			get
			{
				// Wraps the reference's text in a new string object. On a field never assigned,
				// _value is null and this throws NullReferenceException.
				return new DaltaVex.Utils.TORMERENExoString(_value.Value);
			}
			set
			{
				// Replaces the reference with a new one built from the string's text, so any
				// length or character rules are those of the TORMERENResRef constructor. A null
				// argument throws before _value changes.
				_value = new DaltaVex.Utils.TORMERENResRef(value.Value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENResRef"/>.
		/// </summary>
		/// <remarks>
		/// Specifying the value of this field this way will overwrite the field, so make
		/// certain that it is the desired ResRef.
		/// </remarks>
		public override DaltaVex.Utils.TORMERENResRef ValueCResRef
		{
			get
			{
				// Returns the stored reference, or null if nothing was ever assigned.
				return _value;
			}
			set
			{
				// Accepts null without complaint, after which the string getter throws.
				_value = value;
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a localized string (creates a new instance).
		/// </summary>
		/// <value>
		/// <para>
		/// Though this field is primarily intended to store CResRef structures, it can be used as a shorthand for reading or writing a TORMERENExoLocString value.
		/// When this field is read, an empty localized string is returned.
		/// Writing this field has no effect.
		/// </para>
		/// <para>
		/// This value is read-only and creates a new instance of <see cref="DaltaVex.Utils.TORMERENExoLocString"/> whenever it is used.
		/// </para>
		/// </value>
		public override DaltaVex.Utils.TORMERENExoLocString ValueCExoLocString
		{
			get
			{
				// A fresh empty localized string on each read; the reference's text is not copied
				// into it.
				return new DaltaVex.Utils.TORMERENExoLocString();
			}
			// The written localized string is discarded.
			set
			{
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
		/// use <see cref="ValueCResRef"/>.
		/// </remarks>
		public override GFFStruct ValueStruct
		{
			get
			{
				// Always null; no struct is built from the reference.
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
		/// use <see cref="ValueCResRef"/>.
		/// </remarks>
		public override GFFList ValueList
		{
			get
			{
				// Always null; no list is built from the reference.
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
