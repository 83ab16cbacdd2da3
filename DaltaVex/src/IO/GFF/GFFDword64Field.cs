/*
 * Holds one unsigned 64-bit integer behind the shared set of typed accessors. Each numeric setter
 * sends its argument through Convert.ToUInt64 into _value, and each numeric getter converts
 * outward with the matching Convert method, so a negative input or a stored value too large for
 * the requested type raises OverflowException at the point of conversion. Text goes in and out as
 * decimal digits through ulong parsing and formatting. The resource reference, localized string,
 * raw data, struct and list accessors return null and drop writes.
 */
using System;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing an unsigned 64-bit integer.
	/// </summary>
	public class GFFDword64Field : GFFField
	{
		/// <summary>
		/// Backing value for all accessors; it starts at 0 and can hold 0..18446744073709551615.
		/// </summary>
		private ulong _value;

		/// <summary>
		/// Leaves _value at 0 until a value is assigned.
		/// </summary>
		public GFFDword64Field()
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
				// Fixed tag; writing through ValueInt or ValueFloat never changes it to another
				// field type.
				return GFFFieldType.Dword64;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// The field's value will always be represented as a ulong when using this property,
		/// and it can only be changed by setting it to a ulong.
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
				// Only an exactly boxed ulong passes the test: Value = 5UL stores 5, while Value =
				// 5 (a boxed int) and Value = null are both ignored.
				if (value is ulong)
				{
					_value = (ulong)value;
				}
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving a byte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override byte ValueByte
		{
			get
			{
				// Throws OverflowException for any stored value above 255.
				return Convert.ToByte(_value);
			}
			set
			{
				// Every byte fits in a ulong, so this cannot fail.
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an sbyte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving an sbyte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override sbyte ValueChar
		{
			get
			{
				// Throws for stored values above 127, since the result must be a signed byte.
				return Convert.ToSByte(_value);
			}
			set
			{
				// A negative sbyte cannot become unsigned: Convert.ToUInt64 throws
				// OverflowException for -1 and the field keeps its previous value.
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a word (ushort).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving a word value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ushort ValueWord
		{
			get
			{
				// Throws for stored values above 65535.
				return Convert.ToUInt16(_value);
			}
			set
			{
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a short.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving a short value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override short ValueShort
		{
			get
			{
				// Throws for stored values above 32767; there are no negative stored values to
				// map.
				return Convert.ToInt16(_value);
			}
			set
			{
				// Negative shorts throw OverflowException; 0..32767 are stored exactly.
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a dword (uint).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving a dword value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override uint ValueDword
		{
			get
			{
				// Throws above 4294967295, so 4294967296 cannot be read as a dword.
				return Convert.ToUInt32(_value);
			}
			set
			{
				// Every uint fits, so there is no failure case.
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an int.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving an int value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override int ValueInt
		{
			get
			{
				// Throws above 2147483647, because an int cannot hold larger unsigned values.
				return Convert.ToInt32(_value);
			}
			set
			{
				// Negative ints throw OverflowException, so setting -1 never stores
				// 18446744073709551615.
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a ulong.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving a ulong value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ulong ValueDword64
		{
			get
			{
				// Direct read; the only numeric getter that never throws.
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a long.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving a long value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override long ValueInt64
		{
			get
			{
				// Values above 9223372036854775807 throw rather than turning negative.
				return Convert.ToInt64(_value);
			}
			set
			{
				// Negative longs throw; zero and positive longs are stored exactly.
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a float.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving a float value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override float ValueFloat
		{
			get
			{
				// Always succeeds but rounds to float precision: 16777217 reads as 16777216.
				return Convert.ToSingle(_value);
			}
			set
			{
				// Rounds to the nearest integer with ties to even, so 2.5f stores 2 and 3.5f
				// stores 4. Negative values such as -1f throw OverflowException, as do NaN,
				// infinity and values of 2^64 or more.
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a double.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Dword Structures, it can be used as a shorthand for setting or retrieving a double value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override double ValueDouble
		{
			get
			{
				// Always succeeds, but above 2^53 neighbouring values collapse: 9007199254740993
				// reads as 9007199254740992.
				return Convert.ToDouble(_value);
			}
			set
			{
				// Same rounding and range rules as the float setter, checked against the ulong
				// range.
				_value = Convert.ToUInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a string.
		/// </summary>
		/// <remarks>
		/// When setting the value of this field, if the value passed is not parsable as a value of this field's
		/// native type, the field will not change.
		/// </remarks>
		public override TORMERENExoString ValueCExoString
		{
			get
			{
				// Returns a new string object on each read, holding only digits: 42 yields "42".
				return new TORMERENExoString(_value.ToString());
			}
			set
			{
				// Parses value.Value as an unsigned integer in the current culture, with
				// surrounding whitespace allowed, so " 7 " stores 7; text that fails to parse leaves
				// the value unchanged. A null argument throws NullReferenceException when its Value
				// is read.
				ulong ulValue;
				if (ulong.TryParse(value.Value, out ulValue))
					_value = ulValue;
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a resource reference.
		/// </summary>
		/// <remarks>
		/// When setting the value of this field, if the value passed is not parsable as a value of this field's
		/// native type, the field will not change.
		/// </remarks>
		public override TORMERENResRef ValueCResRef
		{
			get
			{
				// Always null, since a number has no resource-reference form.
				return null;
			}
			// The written reference is discarded silently.
			set
			{
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a localized string.
		/// </summary>
		/// <remarks>
		/// When setting the value of this field, if the value passed is not parsable as a value of this field's
		/// native type, the field will not change.
		/// </remarks>
		public override TORMERENExoLocString ValueCExoLocString
		{
			get
			{
				// Always null; no localized string is built from the number.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as raw data.
		/// </summary>
		/// <remarks>
		/// When setting the value of this field, if the value passed is not parsable as a value of this field's
		/// native type, the field will not change.
		/// </remarks>
		public override byte[] ValueVoidData
		{
			get
			{
				// Null on every read; the number is never exposed as raw bytes.
				return null;
			}
			// Writes are dropped here and in the struct and list setters below.
			set
			{
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a struct.
		/// </summary>
		/// <remarks>
		/// When setting the value of this field, if the value passed is not parsable as a value of this field's
		/// native type, the field will not change.
		/// </remarks>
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

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a list.
		/// </summary>
		/// <remarks>
		/// When setting the value of this field, if the value passed is not parsable as a value of this field's
		/// native type, the field will not change.
		/// </remarks>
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
				// Returns true, whereas the 32-bit Int field returns false.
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
