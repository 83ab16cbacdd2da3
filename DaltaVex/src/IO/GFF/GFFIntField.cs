/*
 * Holds one signed 32-bit integer and lets editing code read or write it through every typed
 * accessor inherited from GFFField. Each numeric setter converts its argument into the single
 * _value slot, and each numeric getter converts outward with the matching Convert method, so range
 * errors surface as OverflowException at the moment of conversion rather than when the value is
 * stored. Text travels in both directions as decimal digits. The resource reference, localized
 * string, raw data, struct and list accessors read as null and drop whatever is written to them.
 */
using System;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing a signed 32-bit integer.
	/// </summary>
	public class GFFIntField : GFFField
	{
		/// <summary>
		/// Sole backing store shared by every accessor; the constructor sets nothing, so a fresh
		/// field reads as 0, as "0" and as 0.0.
		/// </summary>
		private int _value;

		/// <summary>
		/// Leaves _value at its default of 0; callers assign the real value afterwards through
		/// Value or a typed accessor.
		/// </summary>
		public GFFIntField()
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
				// Constant, so it does not follow what was written: storing a float through
				// ValueFloat still leaves the field tagged Int.
				return GFFFieldType.Int;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// The field's value will always be represented as an int when using this property,
		/// and it can only be changed by setting it to an int.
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
				// The type test only matches an exactly boxed int, so a boxed short, long or uint
				// keeps the old value, and so does null, because null is never an int. Example:
				// Value = 5 stores 5, but Value = 5L changes nothing.
				if (value is int)
				{
					_value = (int)value;
				}
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving a byte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override byte ValueByte
		{
			get
			{
				// Convert.ToByte throws OverflowException outside 0..255, so a stored -1 or 300
				// makes this getter throw instead of wrapping around.
				return Convert.ToByte(_value);
			}
			set
			{
				// Every byte fits in an int, so this setter cannot fail.
				_value = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an sbyte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving an sbyte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override sbyte ValueChar
		{
			get
			{
				// Throws OverflowException for stored values outside -128..127; 200 does not turn
				// into -56.
				return Convert.ToSByte(_value);
			}
			set
			{
				// The sbyte widens to Int16 and then implicitly to int, so every input fits and
				// the sign is kept: -5 stores -5.
				_value = Convert.ToInt16(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a word (ushort).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving a word value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ushort ValueWord
		{
			get
			{
				// Negative values or values above 65535 throw OverflowException; -1 does not read
				// back as 65535.
				return Convert.ToUInt16(_value);
			}
			set
			{
				// Every ushort fits in an int, so no overflow is possible here.
				_value = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a short.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving a short value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override short ValueShort
		{
			get
			{
				// Readable only while the stored value lies in -32768..32767; 40000 throws.
				return Convert.ToInt16(_value);
			}
			set
			{
				_value = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a dword (uint).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving a dword value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override uint ValueDword
		{
			get
			{
				// A negative stored value throws OverflowException rather than having its bits
				// reinterpreted, so -1 never reads back as 4294967295.
				return Convert.ToUInt32(_value);
			}
			set
			{
				// A uint above 2147483647 throws OverflowException before the assignment, so
				// setting 3000000000u leaves _value as it was.
				_value = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an int.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving an int value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override int ValueInt
		{
			get
			{
				// The only numeric getter with no conversion, so it never throws.
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a ulong.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving a ulong value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ulong ValueDword64
		{
			get
			{
				// Negative values throw OverflowException; values of zero or more widen exactly.
				return Convert.ToUInt64(_value);
			}
			set
			{
				// Any ulong above 2147483647 throws and the field keeps its previous value.
				_value = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a long.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving a long value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override long ValueInt64
		{
			get
			{
				// Widening from int to long is always exact.
				return Convert.ToInt64(_value);
			}
			set
			{
				// Longs outside the int range throw OverflowException: 2147483647L is stored,
				// 2147483648L is rejected.
				_value = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a float.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving a float value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override float ValueFloat
		{
			get
			{
				// Every int converts, but a float keeps only 24 bits of mantissa, so large values
				// round: 16777217 reads back as 16777216.
				return Convert.ToSingle(_value);
			}
			set
			{
				// Convert.ToInt32 rounds to the nearest integer, with ties going to the even
				// neighbour: 2.5f stores 2, 3.5f stores 4 and -2.7f stores -3. NaN, infinity and
				// values outside the int range throw OverflowException.
				_value = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a double.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Int structures, it can be used as a shorthand for setting or retrieving a double value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override double ValueDouble
		{
			get
			{
				// Exact, since a double can represent every int.
				return Convert.ToDouble(_value);
			}
			set
			{
				// Same rounding as the float setter: 0.5 stores 0 and 1.5 stores 2; NaN or
				// magnitudes beyond the int range throw.
				_value = Convert.ToInt32(value);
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
				// Builds a new TORMERENExoString from int.ToString on each read, so changing the
				// returned object never touches the field; -42 yields "-42".
				return new TORMERENExoString(_value.ToString());
			}
			set
			{
				// Parses value.Value as an integer using the current culture's number format, with
				// whitespace allowed around the digits, so " 17 " stores 17; text that fails to
				// parse leaves the value unchanged. A null argument throws NullReferenceException
				// when its Value is read, before any parsing.
				int iValue;
				if (int.TryParse(value.Value, out iValue))
					_value = iValue;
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
				// An integer has no resource-reference form; every read returns null, so callers
				// must check before using the result.
				return null;
			}
			// Empty setter: the assignment is dropped without error and _value keeps its number.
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
				// Always null; no localized string is ever built from the number.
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
				// Always null; the integer is never turned into bytes.
				return null;
			}
			// As with the other non-numeric setters in this class, the assigned value is discarded
			// and _value is left untouched.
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
				// Always null; no struct is ever created around the integer.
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
				// Always null; no list is ever created around the integer.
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
				// Among these field classes only the Int and Float fields return false; the 64-bit
				// integer, double, string, reference, raw-data, struct and list fields all return
				// true.
				return false;
			}
		}

		/// <summary>
		/// Whether or not this field will be represented as a <see cref="GFFStruct"/> in MS Excel format.
		/// </summary>
		public override bool IsComposite
		{
			get
			{
				// Returns false; only the Struct and List fields return true here.
				return false;
			}
		}
	}
}
