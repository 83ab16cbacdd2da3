/*
 * Holds one single-precision float and exposes it through every typed accessor. Numeric setters
 * narrow or widen their input with Convert.ToSingle, which rounds large integers but never throws
 * for them. Numeric getters go through the matching Convert method, which rounds to the nearest
 * integer with ties to even and throws OverflowException when the result is out of range or the
 * value is NaN. Text is parsed and formatted in the current culture, and the reference, localized
 * string, raw data, struct and list accessors return null and ignore writes.
 */
using System;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing a single-precision floating point number.
	/// </summary>
	public class GFFFloatField : GFFField
	{
		/// <summary>
		/// Backing value for all accessors, starting at 0.0f.
		/// </summary>
		private float _value;

		/// <summary>
		/// Leaves _value at 0.0f until a value is assigned.
		/// </summary>
		public GFFFloatField()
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
				// Fixed tag, whatever accessor last wrote the value.
				return GFFFieldType.Float;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// The field's value will always be represented as a float when using this property,
		/// and it can only be changed by setting it to a float.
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
				// Only an exactly boxed float passes, so Value = 1.5 (a double), Value = 2 (an
				// int) and Value = null all leave the field unchanged.
				if (value is float)
				{
					_value = (float)value;
				}
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving a byte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override byte ValueByte
		{
			get
			{
				// Rounds half to even and then checks the range: 2.5f reads 2, 3.5f reads 4,
				// 255.4f reads 255, while 255.6f rounds to 256 and throws OverflowException, as
				// does NaN.
				return Convert.ToByte(_value);
			}
			set
			{
				// Exact, since every byte is representable as a float.
				_value = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an sbyte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving an sbyte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override sbyte ValueChar
		{
			get
			{
				// Rounds first, so -0.5f reads 0, while -128.6f rounds to -129 and throws.
				return Convert.ToSByte(_value);
			}
			set
			{
				// Exact for every sbyte.
				_value = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a word (ushort).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving a word value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ushort ValueWord
		{
			get
			{
				// -0.3f rounds to 0 and is accepted; -1f throws, as does anything that rounds
				// above 65535.
				return Convert.ToUInt16(_value);
			}
			set
			{
				_value = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a short.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving a short value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override short ValueShort
		{
			get
			{
				// Ties go to even: 1.5f reads 2, -1.5f reads -2 and 2.5f reads 2.
				return Convert.ToInt16(_value);
			}
			set
			{
				// Exact for every short.
				_value = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a dword (uint).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving a dword value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override uint ValueDword
		{
			get
			{
				// Negative values such as -1f throw. Setting uint.MaxValue through ValueDword
				// stores 4294967296f, so reading it back here throws OverflowException.
				return Convert.ToUInt32(_value);
			}
			set
			{
				// Values above 16777216 lose precision: 16777217u stores 16777216f.
				_value = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an int.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving an int value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override int ValueInt
		{
			get
			{
				// Ties go to even, so 0.5f reads 0 and 1.5f reads 2. Storing 2147483647 via
				// ValueInt produces 2147483648f, which exceeds the int range and throws when read
				// back here.
				return Convert.ToInt32(_value);
			}
			set
			{
				// Large ints round to 24 bits of mantissa: 123456789 stores 123456792f.
				_value = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a ulong.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving a ulong value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ulong ValueDword64
		{
			get
			{
				// Negative values such as -1f throw, as do values at or above 2^64.
				return Convert.ToUInt64(_value);
			}
			set
			{
				// Very large ulongs round, so ulong.MaxValue becomes roughly 1.8446744E+19f.
				_value = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a long.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving a long value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override long ValueInt64
		{
			get
			{
				// Values beyond the long range, such as 1e19f, throw OverflowException.
				return Convert.ToInt64(_value);
			}
			set
			{
				// Longs above 2^24 lose low digits in the same way as ints.
				_value = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a float.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving a float value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override float ValueFloat
		{
			get
			{
				// Direct read; it cannot throw.
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a double.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Float structures, it can be used as a shorthand for setting or retrieving a double value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override double ValueDouble
		{
			get
			{
				// Widening is exact, but it exposes the float's binary value: 0.1f reads as about
				// 0.100000001490116.
				return Convert.ToDouble(_value);
			}
			set
			{
				// A double outside the float range becomes infinity instead of throwing; 0.1
				// stores the nearest float.
				_value = Convert.ToSingle(value);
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
				// Formats in the current culture with at most seven significant digits under .NET
				// Framework, so 0.5f becomes "0.5" and 16777216f becomes "1.677722E+07".
				return new TORMERENExoString(_value.ToString());
			}
			set
			{
				// Parses value.Value in the current culture, with group separators allowed: under
				// en-US "1,5" parses as 15, while under a culture that uses a comma as decimal
				// mark it parses as 1.5. Text that fails to parse leaves the value unchanged. A null
				// argument throws NullReferenceException.
				float fValue;
				if (float.TryParse(value.Value, out fValue))
					_value = fValue;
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
				// Always null; a float has no resource-reference form.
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
				// Always null; no localized string is produced.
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
				// Null on read, and the assigned array is dropped.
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
				// Null for the struct read, as for the list read below; both setters ignore their
				// input.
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
				// False; the Int field is the only other field here that returns false.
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
				// Not composite; only the Struct and List fields return true.
				return false;
			}
		}
	}
}
