using System;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing a double-precision floating point number.
	/// </summary>
	public class GFFDoubleField : GFFField
	{
		/// <summary>
		/// Backing value for all accessors, starting at 0.0.
		/// </summary>
		private double _value;

		/// <summary>
		/// Leaves _value at 0.0 until a value is assigned.
		/// </summary>
		public GFFDoubleField()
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
				// Fixed tag, independent of which accessor wrote the value.
				return GFFFieldType.Double;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// The field's value will always be represented as a double when using this property,
		/// and it can only be changed by setting it to a double.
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
				// Only an exactly boxed double passes: Value = 1.5f (a float) or Value = 1 (an
				// int) is ignored, as is null.
				if (value is double)
				{
					_value = (double)value;
				}
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving a byte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override byte ValueByte
		{
			get
			{
				// Rounds half to even and then checks 0..255: 254.5 reads 254, while 255.5 rounds
				// to 256 and throws.
				return Convert.ToByte(_value);
			}
			set
			{
				// Exact, since every byte is representable.
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an sbyte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving an sbyte value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override sbyte ValueChar
		{
			get
			{
				// 127.4 reads 127, but 127.5 rounds to 128 and throws.
				return Convert.ToSByte(_value);
			}
			set
			{
				// Exact for every sbyte.
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a word (ushort).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving a word value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ushort ValueWord
		{
			get
			{
				// -0.5 rounds to 0 and is accepted; -0.6 rounds to -1 and throws.
				return Convert.ToUInt16(_value);
			}
			set
			{
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a short.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving a short value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override short ValueShort
		{
			get
			{
				// Ties to even: 32766.5 reads 32766, and 32767.5 rounds to 32768 and throws.
				return Convert.ToInt16(_value);
			}
			set
			{
				// Exact for every short.
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a dword (uint).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving a dword value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override uint ValueDword
		{
			get
			{
				// 4294967295.4 reads 4294967295; values of 2^32 or more throw, as do negative
				// values such as -1.
				return Convert.ToUInt32(_value);
			}
			set
			{
				// Exact for every uint.
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as an int.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving an int value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override int ValueInt
		{
			get
			{
				// 2147483647.5 rounds up past the int range and throws; NaN also throws.
				return Convert.ToInt32(_value);
			}
			set
			{
				// Exact for every int.
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a ulong.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving a ulong value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override ulong ValueDword64
		{
			get
			{
				// Values of 2^64 or more throw, as do negative values such as -1.
				return Convert.ToUInt64(_value);
			}
			set
			{
				// ulong values above 2^53 round: ulong.MaxValue is stored as
				// 18446744073709551616.0, and reading that back through ValueDword64 throws.
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a long.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving a long value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override long ValueInt64
		{
			get
			{
				// Rounds half to even before the range check; magnitudes beyond the long range,
				// such as 1e19, throw.
				return Convert.ToInt64(_value);
			}
			set
			{
				// Longs above 2^53 round: 9007199254740993 stores 9007199254740992.
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a float.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving a float value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override float ValueFloat
		{
			get
			{
				// Narrowing never throws: values beyond the float range become infinity, and 0.1
				// becomes the nearest float.
				return Convert.ToSingle(_value);
			}
			set
			{
				// Widening from float is exact, though 0.1f is stored as about 0.100000001490116.
				_value = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as a double.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store double structures, it can be used as a shorthand for setting or retrieving a double value.
		/// </value>
		/// <remarks>When setting the value of this field, all types of value are supported.</remarks>
		public override double ValueDouble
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
				// Formats with up to 15 significant digits under .NET Framework, so 1.0/3 becomes
				// "0.333333333333333" and 0.1 + 0.2 becomes "0.3"; text read back may therefore
				// differ from the stored double.
				return new TORMERENExoString(_value.ToString());
			}
			set
			{
				// Parses value.Value in the current culture, with group separators allowed, so
				// "1,000.5" gives 1000.5 under en-US; text that fails to parse leaves the value
				// unchanged. A null argument throws NullReferenceException when its Value is read.
				double dValue;
				if (double.TryParse(value.Value, out dValue))
					_value = dValue;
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
				// Null on read; the assigned array is dropped.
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
				// True, while the single-precision Float field returns false.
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
