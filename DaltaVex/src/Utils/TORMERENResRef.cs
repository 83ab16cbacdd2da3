/*
 * A resource reference: the name of a resource without its extension. Two references are equal
 * when their names are, so they can key a Hashtable. Load and Save move the name as a fixed-width
 * field, zero padded (16 bytes when bOld16Size, else 32), or as a length byte followed by the
 * characters when bLengthPrefixed. Changing Value tells ValueChanged the old name.
 */
using System;
using System.IO;

namespace DaltaVex.Utils
{
	public delegate void ResRefChangedHandler( TORMERENResRef cSender, string sOldValue );

	[Serializable]
	public class TORMERENResRef
	{
		private string							m_sValue = string.Empty;

		[field: NonSerialized]
		public event ResRefChangedHandler		ValueChanged;

		public TORMERENResRef()
		{
		}

		public TORMERENResRef( string sValue )
		{
			m_sValue = sValue;
		}

		public string Value
		{
			get
			{
				return m_sValue;
			}
			set
			{
				string		sOldValue = m_sValue;
				m_sValue = value;
				if ( ValueChanged != null && sOldValue != value )
				{
					ValueChanged( this, sOldValue );
				}
			}
		}

		public TORMERENResRef Clone()
		{
			return new TORMERENResRef( m_sValue );
		}

		public override bool Equals( object obj )
		{
			TORMERENResRef	cOther = obj as TORMERENResRef;
			return cOther != null && cOther.m_sValue == m_sValue;
		}

		public override int GetHashCode()
		{
			return m_sValue.GetHashCode();
		}

		public void Load( BinaryReader cReader, bool bLengthPrefixed, bool bOld16Size )
		{
			int			iLength = bLengthPrefixed ? cReader.ReadByte() : ( bOld16Size ? 16 : 32 );
			Value = CommonUtils.ConvertByteToString( cReader.ReadBytes( iLength ) ).TrimEnd( new char[]{ '\0' } );
		}

		public void Save( BinaryWriter cWriter, bool bLengthPrefixed, bool bOld16Size )
		{
			byte[]		aName = CommonUtils.ConvertStringToBytes( m_sValue );
			if ( bLengthPrefixed )
			{
				cWriter.Write( (byte)aName.Length );
				cWriter.Write( aName );
				return;
			}

			// A longer name is cut to the field's width.
			byte[]		aField = new byte[ bOld16Size ? 16 : 32 ];
			Array.Copy( aName, aField, Math.Min( aName.Length, aField.Length ) );
			cWriter.Write( aField );
		}
	}
}
