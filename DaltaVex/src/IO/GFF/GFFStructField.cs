/*
 * Holds one nested GFFStruct, so this field is the container for a struct inside its parent. Value
 * and ValueStruct are the only accessors that read or replace it, and both work by reference, so
 * changes made to the returned struct act on the field's contents. The numeric, string,
 * resource-reference, localized-string, raw-data and list accessors return 0, fresh empty objects
 * or null and ignore writes. Unlike the scalar fields, it reports itself as both complex and
 * composite.
 */
using System;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing arbitrary "struct" data.
	/// </summary>
	public class GFFStructField : GFFField
	{
		/// <summary>
		/// Backing struct; no constructor assigns it, so Value and ValueStruct return null on a new
		/// field until a struct is supplied.
		/// </summary>
		private GFFStruct _value;

		/// <summary>
		/// Creates an empty "struct" field.
		/// </summary>
		public GFFStructField()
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
				return GFFFieldType.GFFStruct;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// Though the field's value will always be represented as a <see cref="GFFStruct"/>, when using this property,
		/// it can only be changed by setting it to a <see cref="GFFStruct"/> instance.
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
				// Only a GFFStruct passes. Null is never a GFFStruct, so Value = null leaves the
				// struct in place, and a GFFList is ignored as well, since lists belong in
				// GFFListField.
				if (value is GFFStruct)
				{
					// The same struct instance is stored, not a copy.
					_value = (GFFStruct)value;
				}
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a byte value.
		/// This property is read-only, as byte values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
		/// </value>
		public override byte ValueByte
		{
			get
			{
				// Always 0, whatever the struct contains; nothing is looked up or summed.
				return 0;
			}
			// The written byte is dropped, as in every numeric setter of this class.
			set
			{
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a singed byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a signed byte value.
		/// This property is read-only, as signed byte values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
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
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a ushortvalue.
		/// This property is read-only, as ushort values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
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
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a short value.
		/// This property is read-only, as short values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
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
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a uint value.
		/// This property is read-only, as uint values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
		/// </value>
		public override uint ValueDword
		{
			get
			{
				// Always 0, not a count of the struct's fields.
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
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for an int value.
		/// This property is read-only, as int values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
		/// </value>
		public override int ValueInt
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
		/// Retrieve the value of this field as a ulong.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a ulong value.
		/// This property is read-only, as ulong values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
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
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a long value.
		/// This property is read-only, as long values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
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
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a float value.
		/// This property is read-only, as float values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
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
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a double value.
		/// This property is read-only, as double values cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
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
		/// Explicitly retrieve the value of this field as a string (creates new instance).
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store Struct structures, it can be used as a shorthand for a <see cref="TORMERENExoString"/>.
		/// This property is read-only, as <see cref="TORMERENExoString"/>cannot be written to a Struct.
		/// To change the value of this field, use <see cref="ValueStruct"/>.
		/// <para>
		/// This value is read-only and creates a new instance of <see cref="TORMERENExoString"/> whenever it is used.
		/// </para>
		/// </value>
		public override DaltaVex.Utils.TORMERENExoString ValueCExoString
		{
			get
			{
				// A new empty string on each read; the struct is not rendered as text.
				return new DaltaVex.Utils.TORMERENExoString();
			}
			// Text written here is discarded.
			set
			{
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENResRef"/> (creates new instance).
		/// </summary>
		/// <value>
		/// <para>
		/// Though this field is primarily intended to store Struct structures, it can be used as shorthand for a <see cref="DaltaVex.Utils.TORMERENResRef"/>.
		/// This property is read-only, as <see cref="DaltaVex.Utils.TORMERENResRef"/>cannot be written to a Struct.  To change the value of this field, use <see cref="ValueStruct"/>.
		/// </para>
		/// <para>
		/// This value is read-only and creates a new instance of <see cref="DaltaVex.Utils.TORMERENResRef"/> whenever it is used.
		/// </para>
		/// </value>
		public override DaltaVex.Utils.TORMERENResRef ValueCResRef
		{
			get
			{
				// A new empty resource reference on every read.
				return new DaltaVex.Utils.TORMERENResRef();
			}
			set
			{
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as a <see cref="DaltaVex.Utils.TORMERENExoLocString"/> (creates new instance).
		/// </summary>
		/// <value>
		/// <para>
		/// Though this field is primarily intended to store Struct structures, it can be used as shorthand for a <see cref="DaltaVex.Utils.TORMERENExoLocString"/>.
		/// This property is read-only, as <see cref="DaltaVex.Utils.TORMERENExoLocString"/>cannot be written to a Struct.  To change the value of this field, use <see cref="ValueStruct"/>.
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
			set
			{
			}
		}

		/// <summary>
		/// Explicitly set or retrieve the value of this field as raw data.
		/// </summary>
		/// <remarks>
		/// This field is read-only, as VoidData cannot be written to a Struct.  To change the value of this field, use <see cref="ValueStruct"/>.
		/// </remarks>
		public override byte[] ValueVoidData
		{
			get
			{
				// Always null; the struct is never turned into bytes here, and assigned bytes are
				// dropped.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as a struct.
		/// </summary>
		public override GFFStruct ValueStruct
		{
			get
			{
				// Returns the stored instance, so edits made through it apply to this field's
				// struct.
				return _value;
			}
			set
			{
				// No check: null is accepted here and clears the field, although Value would
				// ignore it.
				_value = value;
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as a list.
		/// </summary>
		/// <remarks>
		/// This field may not be changed into a list.  To change the value of this field, 
		/// use <see cref="ValueStruct"/>.
		/// </remarks>
		public override GFFList ValueList
		{
			get
			{
				// Always null; the struct is not presented as a one-element list, and assigned
				// lists are dropped.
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
				// Returns true, as every field except Int and Float does.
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
				// True; the List field is the only other field here that returns true.
				return true;
			}
		}
	}
}
