/*
 * Holds one GFFList, so this field carries a list of entries inside its parent. Value and
 * ValueList are the only accessors that read or replace it, and both pass the same list object in
 * and out, so changes to the returned list act on the field's contents. Every other accessor
 * returns 0, a fresh empty object or null, and its setter ignores what is written. Like the Struct
 * field, it reports itself as both complex and composite.
 */
using System;
using DaltaVex.Utils;

namespace DaltaVex.IO.GFF
{
	/// <summary>
	/// A GFF field containing arbitrary "list" data.
	/// </summary>
	public class GFFListField : GFFField
	{
		/// <summary>
		/// Backing list; no constructor assigns it, so Value and ValueList return null on a new
		/// field until a list is supplied.
		/// </summary>
		private GFFList _value;

		/// <summary>
		/// Creates an empty "list" field.
		/// </summary>
		public GFFListField()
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
				return GFFFieldType.GFFList;
			}
		}

		/// <summary>
		/// Get the value of this field.
		/// </summary>
		/// <value>
		/// Though the field's value will always be represented as a <see cref="GFFList"/>, when using this property,
		/// it can only be changed by setting it to a <see cref="GFFList"/> instance.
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
				// Only a GFFList passes; null and GFFStruct values are ignored, so Value cannot
				// clear the list or turn it into a struct.
				if (value is GFFList)
				{
					// Stores the same list instance, not a copy.
					_value = (GFFList)value;
				}
			}
		}

		/// <summary>
		/// Retrieve the value of this field as a byte.
		/// </summary>
		/// <value>
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a byte value.
		/// This property is read-only, as byte values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
		/// </value>
		public override byte ValueByte
		{
			get
			{
				// Always 0, never the number of entries in the list.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a signed byte value.
		/// This property is read-only, as signed byte values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a ushortvalue.
		/// This property is read-only, as ushort values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a short value.
		/// This property is read-only, as short values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a uint value.
		/// This property is read-only, as uint values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
		/// </value>
		public override uint ValueDword
		{
			get
			{
				// Always 0, not the list's length.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for an int value.
		/// This property is read-only, as int values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a ulong value.
		/// This property is read-only, as ulong values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a long value.
		/// This property is read-only, as long values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a float value.
		/// This property is read-only, as float values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a double value.
		/// This property is read-only, as double values cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as a shorthand for a <see cref="TORMERENExoString"/>.
		/// This property is read-only, as <see cref="TORMERENExoString"/>cannot be written to a List.
		/// To change the value of this field, use <see cref="ValueList"/>.
		/// <para>
		/// This value is read-only and creates a new instance of <see cref="TORMERENExoString"/> whenever it is used.
		/// </para>
		/// </value>
		public override DaltaVex.Utils.TORMERENExoString ValueCExoString
		{
			get
			{
				// A new empty string on every read; the list is not rendered as text.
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
		/// Though this field is primarily intended to store List structures, it can be used as shorthand for a <see cref="DaltaVex.Utils.TORMERENResRef"/>.
		/// This property is read-only, as <see cref="DaltaVex.Utils.TORMERENResRef"/>cannot be written to a List.  To change the value of this field, use <see cref="ValueList"/>.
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
		/// Though this field is primarily intended to store List structures, it can be used as shorthand for a <see cref="DaltaVex.Utils.TORMERENExoLocString"/>.
		/// This property is read-only, as <see cref="DaltaVex.Utils.TORMERENExoLocString"/>cannot be written to a List.  To change the value of this field, use <see cref="ValueList"/>.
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
		/// This field is read-only, as VoidData cannot be written to a List.  To change the value of this field, use <see cref="ValueList"/>.
		/// </remarks>
		public override byte[] ValueVoidData
		{
			get
			{
				// Always null; the list is never turned into bytes, and assigned bytes are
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
		/// <remarks>
		/// This field may not be changed into a struct.  To change the value of this field, 
		/// use <see cref="ValueList"/>.
		/// </remarks>
		public override GFFStruct ValueStruct
		{
			get
			{
				// Always null; no single element of the list is returned as a struct, and assigned
				// structs are dropped.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Explicitly retrieve the value of this field as a list.
		/// </summary>
		public override GFFList ValueList
		{
			get
			{
				// Returns the stored instance, so adding or removing entries through it changes
				// this field.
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
				// True; the Struct field is the only other field here that returns true.
				return true;
			}
		}
	}
}
