/*
 * Holds one TORMERENExoString and lets numeric and reference values be written into it as text.
 * Numeric setters replace the stored string with the number's ToString form in the current
 * culture, and numeric getters parse that text back. The reference setter copies the reference's
 * text, and the localized-string setter stores that object's ToString output. The object setter
 * accepts a string or an TORMERENExoString and resets the field to an empty string for any other
 * input. Reading as a resource reference wraps the current text in a new reference;
 * localized-string reads return a fresh empty object, and raw-data, struct and list accessors
 * return null and ignore writes.
 */
using System;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing a standard string.
	/// </summary>
	public class GFFOEIExoStringField : GFFField
	{
		/// <summary>
		/// Current text object; the constructor leaves it null, so until something is assigned,
		/// accessors that read _value.Value, such as ValueCResRef, throw NullReferenceException.
		/// </summary>
		private DaltaVex.Utils.TORMERENExoString _value;

		/// <summary>
		/// Leaves _value null; assign through Value or ValueCExoString before reading.
		/// </summary>
		public GFFOEIExoStringField()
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
				// Stays CExoString even when a number is written, because numeric setters store
				// text.
				return GFFFieldType.CExoString;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// Though the field's value will always be represented as a string when using this property,
		/// it can be changed with a string or an <see cref="DaltaVex.Utils.TORMERENExoString"/>.
		/// Any other will cause the field to become an empty string.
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
				// A plain string is wrapped in a new TORMERENExoString.
				if (value is string)
				{
					_value = new DaltaVex.Utils.TORMERENExoString((string)value);
				}
				else if (value is DaltaVex.Utils.TORMERENExoString)
				{
					// An TORMERENExoString is stored as given, without building a new one.
					_value = (DaltaVex.Utils.TORMERENExoString)value;
				}
				else
				{
					// Any other input, including null or a boxed number, clears the field to a new
					// empty string instead of being ignored: Value = 5 leaves empty text, not "5".
					_value = new DaltaVex.Utils.TORMERENExoString();
				}
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an byte value.
		/// When written, the byte is stored as its string form.
		/// </value>
		public override byte ValueByte
		{
			get
			{
				return Convert.ToByte(_value.Value);
			}
			set
			{
				// Stores the decimal text: 200 becomes "200".
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an sbyte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an sbyte value.
		/// When written, the sbyte is stored as its string form.
		/// </value>
		public override sbyte ValueChar
		{
			get
			{
				return Convert.ToSByte(_value.Value);
			}
			set
			{
				// The sign is kept in the text: -5 becomes "-5".
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a word (ushort).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an ushortvalue.
		/// When written, the ushort is stored as its string form.
		/// </value>
		public override ushort ValueWord
		{
			get
			{
				return Convert.ToUInt16(_value.Value);
			}
			set
			{
				// Digits only, since a ushort is never negative: 65535 becomes "65535".
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a short.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an short value.
		/// When written, the short is stored as its string form.
		/// </value>
		public override short ValueShort
		{
			get
			{
				return Convert.ToInt16(_value.Value);
			}
			set
			{
				// -32768 becomes "-32768".
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a dword (uint).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an uint value.
		/// When written, the uint is stored as its string form.
		/// </value>
		public override uint ValueDword
		{
			get
			{
				return Convert.ToUInt32(_value.Value);
			}
			set
			{
				// 4294967295 becomes "4294967295".
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an int.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an int value.
		/// When written, the int is stored as its string form.
		/// </value>
		public override int ValueInt
		{
			get
			{
				return Convert.ToInt32(_value.Value);
			}
			set
			{
				// -2147483648 becomes "-2147483648".
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a ulong.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an ulongvalue.
		/// When written, the ulong is stored as its string form.
		/// </value>
		public override ulong ValueDword64
		{
			get
			{
				return Convert.ToUInt64(_value.Value);
			}
			set
			{
				// Stores the full 20-digit text for ulong.MaxValue, with no rounding.
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a long.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an long value.
		/// When written, the long is stored as its string form.
		/// </value>
		public override long ValueInt64
		{
			get
			{
				return Convert.ToInt64(_value.Value);
			}
			set
			{
				// A negative long keeps its minus sign: -9 becomes "-9".
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a float.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an float value.
		/// When written, the float is stored as its string form.
		/// </value>
		public override float ValueFloat
		{
			get
			{
				return Convert.ToSingle(_value.Value);
			}
			set
			{
				// Uses the current culture and, under .NET Framework, at most seven significant
				// digits: 1.5f becomes "1.5" under en-US but "1,5" under a culture with a comma
				// decimal mark.
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a double.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an double value.
		/// When written, the double is stored as its string form.
		/// </value>
		public override double ValueDouble
		{
			get
			{
				return Convert.ToDouble(_value.Value);
			}
			set
			{
				// Same culture rules with up to 15 significant digits: 1.0/3 becomes
				// "0.333333333333333".
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENExoString"/>.
		/// </summary>
		/// <remarks>
		/// Specifying the value of this field this way will overwrite the field, so make
		/// certain that it is the desired string.
		/// </remarks>
		public override DaltaVex.Utils.TORMERENExoString ValueCExoString
		{
			get
			{
				// Returns _value as held, which is null on a field that was never assigned.
				return _value;
			}
			set
			{
				// No check is made, so null can be stored here, whereas Value would replace null
				// with an empty string.
				_value = value;
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a resource reference (creates a new instance).
		/// </summary>
		/// <value>
		/// <para>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an TORMERENResRef value.
		/// When written, the text of the resource reference becomes the value of this field.
		/// </para>
		/// <para>
		/// Reading this value creates a new instance of <see cref="DaltaVex.Utils.TORMERENResRef"/> whenever it is used.
		/// </para>
		/// </value>
		public override DaltaVex.Utils.TORMERENResRef ValueCResRef
		{
			get
			{
				// Builds a new resource reference from the current text on every read; on a field
				// never assigned this throws NullReferenceException because _value is null.
				return new DaltaVex.Utils.TORMERENResRef(_value.Value);
			}
			set
			{
				// Copies only the reference's text. A null reference throws NullReferenceException
				// and the field keeps its old text.
				_value = new DaltaVex.Utils.TORMERENExoString(value.Value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a localized string (creates a new instance).
		/// </summary>
		/// <value>
		/// <para>
		/// Though this field is primarily intended to store CExoString structures, it can be used as a shorthand for an TORMERENLocString value.
		/// When read, an empty localized string is returned.  When written, the localized string's text form becomes the value of this field.
		/// </para>
		/// <para>
		/// Reading this value creates a new instance of <see cref="DaltaVex.Utils.TORMERENExoLocString"/> whenever it is used.
		/// </para>
		/// </value>
		public override DaltaVex.Utils.TORMERENExoLocString ValueCExoLocString
		{
			get
			{
				// Ignores the stored text and returns a fresh empty localized string on every
				// read.
				return new DaltaVex.Utils.TORMERENExoLocString();
			}
			set
			{
				// Stores whatever the localized string's ToString returns; a null argument throws
				// NullReferenceException before the field changes.
				_value = new DaltaVex.Utils.TORMERENExoString(value.ToString());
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
				// Always null; the text is never exposed as bytes, and writes are dropped.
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
		/// use <see cref="ValueCExoString"/>.
		/// </remarks>
		public override GFFStruct ValueStruct
		{
			get
			{
				// Always null; no struct is built from the text.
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
		/// use <see cref="ValueCExoString"/>.
		/// </remarks>
		public override GFFList ValueList
		{
			get
			{
				// Always null; no list is built from the text.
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
