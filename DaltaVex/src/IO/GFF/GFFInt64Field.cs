/*
 * Holds one signed 64-bit integer and exposes it through every typed accessor. Each numeric setter
 * converts its argument with Convert.ToInt64 into _value, and each numeric getter converts outward
 * with the matching Convert method. Narrower or unsigned targets therefore throw OverflowException
 * when the stored number does not fit, and float or double inputs are rounded on the way in. Text
 * round-trips as decimal digits with an optional leading minus, and the reference, localized
 * string, raw data, struct and list accessors return null and ignore writes.
 */
using System;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing a signed 64-bit integer.
	/// </summary>
	public class GFFInt64Field : GFFField
	{
		/// <summary>
		/// Backing value for all accessors, starting at 0, with range
		/// -9223372036854775808..9223372036854775807.
		/// </summary>
		private long _value;

		/// <summary>
		/// Leaves _value at 0 until a value is assigned.
		/// </summary>
		public GFFInt64Field()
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
				// Fixed tag, independent of which accessor last wrote the value.
				return GFFFieldType.Int64;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// The field's value will always be represented as a long when using this property,
		/// and it can only be changed by setting it to a long.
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
				// Only an exactly boxed long passes: Value = 5L stores 5, but Value = 5 (a boxed
				// int) and Value = null are ignored.
				if (value is long)
				{
					_value = (long)value;
				}
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving a byte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override byte ValueByte
		{
			get
			{
				// Throws OverflowException outside 0..255, for example for -1.
				return Convert.ToByte(_value);
			}
			set
			{
				// Widening from byte, so this always succeeds.
				_value = Convert.ToInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an sbyte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving an sbyte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override sbyte ValueChar
		{
			get
			{
				// Throws outside -128..127.
				return Convert.ToSByte(_value);
			}
			set
			{
				// Widening from sbyte; the sign is kept, so -5 stores -5.
				_value = Convert.ToInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a word (ushort).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving a word value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ushort ValueWord
		{
			get
			{
				// Negative values or values above 65535 throw.
				return Convert.ToUInt16(_value);
			}
			set
			{
				_value = Convert.ToInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a short.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving a short value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override short ValueShort
		{
			get
			{
				// Throws outside -32768..32767.
				return Convert.ToInt16(_value);
			}
			set
			{
				_value = Convert.ToInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a dword (uint).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving a dword value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override uint ValueDword
		{
			get
			{
				// Throws for negatives and for values above 4294967295: 4294967295 reads back
				// fine, 4294967296 throws.
				return Convert.ToUInt32(_value);
			}
			set
			{
				// Every uint fits in a long, so this always succeeds.
				_value = Convert.ToInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an int.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving an int value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override int ValueInt
		{
			get
			{
				// Throws outside the int range; 2147483648 cannot be read as an int.
				return Convert.ToInt32(_value);
			}
			set
			{
				_value = Convert.ToInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a ulong.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving a ulong value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ulong ValueDword64
		{
			get
			{
				// Negative values throw, so -1 never reads back as 18446744073709551615.
				return Convert.ToUInt64(_value);
			}
			set
			{
				// A ulong above 9223372036854775807 throws OverflowException and the field is
				// unchanged; ulong.MaxValue is rejected.
				_value = Convert.ToInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a long.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving a long value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override long ValueInt64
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
		/// Explicitly set or retrieve the value of this field as a float.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving a float value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override float ValueFloat
		{
			get
			{
				// Never throws, but precision drops to 24 bits of mantissa: 16777217 reads as
				// 16777216.
				return Convert.ToSingle(_value);
			}
			set
			{
				// Rounds to the nearest integer with ties to even, so -2.5f stores -2 and 7.5f
				// stores 8. NaN, infinity and magnitudes beyond the long range throw
				// OverflowException.
				_value = Convert.ToInt64(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a double.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int64 Structures, it can be used as a shorthand for setting or retrieving a double value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override double ValueDouble
		{
			get
			{
				// Never throws, but above 2^53 values round: 9007199254740993 reads as
				// 9007199254740992.
				return Convert.ToDouble(_value);
			}
			set
			{
				// Same rounding as the float setter: 0.5 stores 0 and 1.5 stores 2, while 1e19
				// throws OverflowException because it exceeds the long range.
				_value = Convert.ToInt64(value);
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
				// Returns a new string on each read, with a leading minus for negatives: -7 yields
				// "-7".
				return new TORMERENExoString(_value.ToString());
			}
			set
			{
				// Parses value.Value in the current culture, accepting a leading sign and
				// surrounding whitespace, so " -12 " stores -12; text that fails to parse leaves the
				// value unchanged. A null argument throws NullReferenceException when its Value is
				// read.
				long lValue;
				if (long.TryParse(value.Value, out lValue))
					_value = lValue;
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
				// Always null; a number has no resource-reference form.
				return null;
			}
			// Discards the written reference.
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
				// Always null; no localized string is derived from the number.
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
				// Always null; the number is never exposed as bytes.
				return null;
			}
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
				// Null for the struct read, and the list read below returns null as well; both
				// setters drop their input.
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
				// True, like the Dword64 and Double fields, while the Int and Float fields return
				// false.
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
