/*
 * Holds an arbitrary byte array. Value and ValueVoidData are the only accessors that read or
 * replace it, and both keep the caller's array object itself rather than a copy. Numeric accessors
 * read 0, the string, resource-reference and localized-string getters hand out fresh empty
 * objects, and the struct and list getters return null. All of their setters discard what is
 * assigned, so the bytes are never interpreted as a number or as text.
 */
using System;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing arbitrary "void" data.
	/// </summary>
	public class GFFVoidDataField : GFFField
	{
		/// <summary>
		/// Backing array; the constructor leaves it null, so a fresh field returns null, not an
		/// empty array, from Value and ValueVoidData.
		/// </summary>
		private byte[] _value;

		/// <summary>
		/// Creates an empty void data field.
		/// </summary>
		public GFFVoidDataField()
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
				return GFFFieldType.VoidData;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// Though the field's value will always be represented as a byte[] when using this property,
		/// it can only be changed by setting it to a byte[] instance.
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
				// Only a byte array passes: a List<byte>, a string or null is ignored, so Value
				// cannot clear the data; ValueVoidData = null can.
				if (value is byte[])
				{
					// Stores the same array object, so later writes into the caller's array change
					// this field's bytes too.
					_value = (byte[])value;
				}
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a byte value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override byte ValueByte
		{
			get
			{
				// Always 0, even when the first byte is non-zero; the bytes are never decoded as
				// numbers.
				return 0;
			}
			// The written byte is discarded; it is not appended to the array.
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a signed byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a signed byte value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override sbyte ValueChar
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
		/// Retrieve the value of this field as a word (ushort).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a ushort value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override ushort ValueWord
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
		/// Retrieve the value of this field as a short.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a short value.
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
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a dword value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override uint ValueDword
		{
			get
			{
				// Always 0, regardless of array length.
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
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing an int value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override int ValueInt
		{
			get
			{
				// Always 0; an int written here is not stored as bytes.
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
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a ulong value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override ulong ValueDword64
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
		/// Retrieve the value of this field as a long.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a long value.
		/// When this field is read, zero is returned.  Writing this field has no effect.
		/// </value>
		public override long ValueInt64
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
		/// Retrieve the value of this field as a float.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a float value.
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
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a double value.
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
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a <see cref="DaltaVex.Utils.TORMERENExoString"/> value.
		/// When this field is read, an empty string is returned.
		/// Writing this field has no effect.
		/// </para>
		/// <para>
		/// This value is read-only and creates a new instance of <see cref="TORMERENExoString"/> whenever it is used.
		/// </para>
		/// </value>
		public override DaltaVex.Utils.TORMERENExoString ValueCExoString
		{
			get
			{
				// A fresh empty string on each read, unrelated to the bytes.
				return new DaltaVex.Utils.TORMERENExoString();
			}
			// Text written here is dropped, not encoded into bytes.
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENResRef"/>.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a <see cref="DaltaVex.Utils.TORMERENResRef"/> value.
		/// When this field is read, a new empty resource reference is returned.
		/// Writing this field has no effect.
		/// </value>
		public override DaltaVex.Utils.TORMERENResRef ValueCResRef
		{
			get
			{
				// A new empty resource reference on every read.
				return new DaltaVex.Utils.TORMERENResRef();
			}
			// Writes are discarded.
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENExoLocString"/> (returns a new instance).
		/// </summary>
		/// <value>
		/// <para>
		/// Though this field is primarily intended to store byte arrays/VoidData structures,
		/// it can be used as shorthand for reading or writing a <see cref="DaltaVex.Utils.TORMERENExoLocString"/> value.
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
				// A new empty localized string on every read.
				return new DaltaVex.Utils.TORMERENExoLocString();
			}
			// Writes are discarded.
			set
			{
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as raw data.
		/// </summary>
		/// <remarks>
		/// Specifying the value of this field this way will overwrite the field, so make
		/// certain that it is the desired data.
		/// </remarks>
		public override byte[] ValueVoidData
		{
			get
			{
				// Returns the stored array itself, so editing its elements edits this field.
				return _value;
			}
			set
			{
				// No copy and no check: the caller's array is kept as is, and null is accepted,
				// which clears the field.
				_value = value;
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as a struct.
		/// </summary>
		/// <remarks>
		/// This field may not be changed into a struct.  To change the value of this field, 
		/// use <see cref="ValueVoidData"/>.
		/// </remarks>
		public override GFFStruct ValueStruct
		{
			get
			{
				// Always null; the bytes are never read as a struct.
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
		/// use <see cref="ValueVoidData"/>.
		/// </remarks>
		public override GFFList ValueList
		{
			get
			{
				// Always null; the bytes are never read as a list.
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
