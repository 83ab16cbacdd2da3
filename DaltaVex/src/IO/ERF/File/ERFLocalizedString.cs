/*
 * One language-tagged string. Load reads a 32-bit language id, a 32-bit byte length and that many
 * bytes. Save writes the same three parts. Text is converted to and from bytes by the CommonUtils
 * helpers.
 */
using System.IO;

using DaltaVex.Utils;

namespace DaltaVex.IO.ERF.File
{
	/////////////////////////////////////////////////////////////////////////////////////////////
	// ERFLocalizedString Class                                                                //
	/////////////////////////////////////////////////////////////////////////////////////////////
	
	/// <summary>
	/// Represents a single localized string, which makes up the LocalizedString field in the ERF file.
	/// The localized strings consist of a BWLanguage which specifies the language of the string, and 
	/// a .net native string with the actual strings value (converted from binary using the windows 1252
	/// codepage)
	/// </summary>
	internal class ERFLocalizedString
	{
		private DaltaVex.Utils.BWLanguages.BWLanguage m_cLanguage;
        private string m_Value = "";

		/// <summary>
		/// Constructs and initializes a new instance
		/// </summary>
		public ERFLocalizedString()
		{
		}

		/// <summary>
		/// Loads the localized string from the provided stream
		/// </summary>
		/// <param name="cReader">Stream to read from</param>
		public void Load( BinaryReader cReader )
		{
            // The cast through int keeps the bits. Ids above int.MaxValue become negative enum
            // values.
            this.m_cLanguage = (BWLanguages.BWLanguage)(int)cReader.ReadUInt32();
			uint iLength = cReader.ReadUInt32();

			// A zero length returns an empty string without reading further.
			if ( iLength == 0 )
			{
				this.m_Value = string.Empty;
				return;
			}

			// A length above int.MaxValue becomes negative after the cast, and ReadBytes then
			// throws. A short stream yields fewer bytes.
			byte [] cVal = cReader.ReadBytes( (int)iLength );
			this.m_Value = CommonUtils.ConvertByteToString( cVal );
		}

		/// <summary>
		/// Saves the localized string to the provided stream
		/// </summary>
		/// <param name="cWriter">Stream to save to</param>
		public void Save( BinaryWriter cWriter )
		{
            cWriter.Write((int)this.m_cLanguage); // Language
			// Writes the character count as the size. This matches the byte array only when the
			// conversion gives one byte per character.
			cWriter.Write( this.m_Value.Length ); // Size
			byte [] cVal = CommonUtils.ConvertStringToBytes( this.m_Value );
			cWriter.Write( cVal ); // Value
		}

		/// <summary>
		/// Gets / Sets the strings value
		/// </summary>
		public string Value
		{
			get { return this.m_Value; }
			set { this.m_Value = value; }
		}

		/// <summary>
		/// Gets / Sets the strings language
		/// </summary>
        public DaltaVex.Utils.BWLanguages.BWLanguage Language
		{
			get { return this.m_cLanguage; }
			set { this.m_cLanguage = value; }
		}
	}
}
