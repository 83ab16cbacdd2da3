/*
 * Stores localized text as a reference into the shared talk table, as a list of substrings each
 * tagged with a language and gender, or both, and converts it to and from plain strings for a
 * property grid. Each substring ID packs language and gender into one number, and lookups by
 * language return the first substring whose decoded language matches. Binary Load and Save use the
 * layout size, string reference, substring count, then per substring an ID, a byte length and
 * multibyte text, and SaveSize predicts the bytes written. The converter edits only the current
 * language, working on clones made through CommonUtils.SerializationClone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using DaltaVex.IO;
using DaltaVex.IO.TalkTable;

namespace DaltaVex.Utils
{
    /// <summary>
    /// Handles text conversions for TORMERENExoLocStrings.
    /// </summary>
    public class TORMERENExoLocStringTypeConverter : TypeConverter
    {
        /// <summary>
        /// Only allows conversions to a string.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
        {
            // only allow conversions to a string
            if ( destinationType == typeof( string ) ) return true;

            return base.CanConvertTo( context, destinationType );
        }

        /// <summary>
        /// Converts an TORMERENExoLocString into a string.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo( ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value,
            Type destinationType )
        {
            // if it is a conversion to a string, convert
            if ( destinationType == typeof( string ) )
            {
                // Shows only the current language's text: the indexer falls back to the talk table
                // when only a reference exists, and to an empty string when no substring has that
                // language.
                return (value as TORMERENExoLocString)[BWLanguages.CurrentLanguage];
            }

            return base.ConvertTo( context, culture, value, destinationType );
        }

        /// <summary>
        /// Converts a string into an TORMERENExoLocString.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
        {
            // only allow conversions from a string
            if ( sourceType == typeof( string ) ) return true;

            return base.CanConvertFrom( context, sourceType );
        }

        /// <summary>
        /// Creates an TORMERENExoLocString from a string.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom( ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value )
        {
            if ( value is string )
            {
                // get list of appropriate objects to update
                System.Collections.ICollection cList =
                    context.Instance as System.Collections.ICollection;

                // A property grid editing several objects passes a collection as context.Instance;
                // a single object is wrapped in a one-item list so both cases share the loop
                // below.
                if ( cList == null )
                {
                    cList = new List<object>();
                    ( ( List<object> ) cList ).Add( context.Instance );
                }

                // create a new clone one with the modifications
                TORMERENExoLocString cNewString = null;

                foreach ( object item in cList )
                {
                    TORMERENExoLocString cStringCast = null;

                    // handle multi selection
                    if ( item is DaltaVex.UI.PropertyGridSurrogate )
                    {
                        // Multi-selection wraps each object in a PropertyGridSurrogate, so the
                        // value is read from the wrapped object through its original property
                        // descriptor.
                        DaltaVex.UI.PropertyGridSurrogate cSurrogate =
                            item as DaltaVex.UI.PropertyGridSurrogate;

                        PropertyDescriptor cProp =
                            cSurrogate.GetOriginalPropertyDescriptor(
                            context.PropertyDescriptor );

                        cStringCast = cProp.GetValue( cSurrogate.OriginalObject )
                            as TORMERENExoLocString;
                    }
                    else
                    {
                        cStringCast = context.PropertyDescriptor.GetValue(
                            item ) as TORMERENExoLocString;
                    }

                    // Cloning an existing value keeps its other languages, genders and string
                    // reference; when there is no value, a fresh empty string is started.
                    if ( cStringCast != null )
                    {
                        cNewString = CommonUtils.SerializationClone( cStringCast )
                            as TORMERENExoLocString;
                    }
                    else
                    {
                        cNewString = new TORMERENExoLocString();
                    }

                    // Only the current language is written, updating its first substring or adding
                    // a male one through the indexer.
                    cNewString[BWLanguages.CurrentLanguage] = value as string;
                }

                // Each pass overwrites cNewString, so the result is the clone built from the last
                // item in the collection, carrying the new text; for an empty collection it is
                // null.
                return cNewString;
            }

            return base.ConvertFrom( context, culture, value );
        }
    }

    /// <summary>
    /// Holds a localized substring. The format introduces multiple gendered localized
    /// strings by effectively storing multiple languages and, in addition, a gender
    /// indicator. The strings are loaded in 2 by 2 referencing a base language
    /// as such, its (English, Male, English, Female, French, Male, French, Female,
    /// Italian, Male, Italian, Female), etc. Effectively, the string ID is
    /// twice the language ID, added to language gender and referenced this way
    /// in the files.
    /// </summary>
    [Serializable]
    public class TORMERENExoLocSubString : ICloneable
    {
        /// <summary>
        /// _stringId packs language and gender as language * 2 + gender; the Language and Gender
        /// properties decode it and re-encode it.
        /// </summary>
        private uint _stringId = 0;
        private string _value = string.Empty;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TORMERENExoLocSubString()
        {
        }

        /// <summary>
        /// Clones the substring.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            TORMERENExoLocSubString cString = new TORMERENExoLocSubString();
            cString._stringId = this._stringId;
            cString._value = this._value;

            return cString;
        }

        /// <summary>
        /// The string ID of the string.
        /// </summary>
        public uint StringID
        {
            get { return this._stringId; }
            set { this._stringId = value; }
        }

        /// <summary>
        /// The value of the string.
        /// </summary>
        public string Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        /// <summary>
        /// The language of the string. Note that if you set this, it will override
        /// the gender information as well.
        /// </summary>
        public BWLanguages.BWLanguage Language
        {
            // Example: StringID 7 gives Gender 7 % 2 = 1 and Language (7 - 1) / 2 = 3. Setting
            // Language recomputes the ID from the new language and the current gender, so the
            // gender survives: language 5 on ID 7 gives 5 * 2 + 1 = 11.
            get { return (BWLanguages.BWLanguage) ( ( this.StringID - (uint)this.Gender ) / 2 ) ; }
            set { this._stringId = ((uint)value * 2) + (uint)this.Gender; }
        }

        /// <summary>
        /// The gender of the string. Note that setting this will also
        /// override the language.
        /// </summary>
        public BWLanguages.Gender Gender
        {
            get { return (BWLanguages.Gender) ( this.StringID % 2 ); }
            // Setting Gender likewise keeps the decoded language: gender 0 on ID 11 gives 5 * 2 +
            // 0 = 10.
            set { this._stringId = ( (uint)this.Language * 2 ) + (uint)value; }
        }

        /// <summary>
        /// Simple (case sensitive) string equality check.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals( object obj )
        {
            TORMERENExoLocSubString cOtherObj = obj as TORMERENExoLocSubString;
            if ( cOtherObj == null ) return false;

            // Only the text counts: two substrings with different language or gender but the same
            // case-sensitive ordinal value are equal.
            return this._value.Equals( cOtherObj._value );
        }

        /// <summary>
        /// Hashes the string, matching the equality check.
        /// </summary>
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        /// <summary>
        /// Returns the string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _value;
        }

        /// <summary>
        /// Loads from a binary stream.
        /// </summary>
        /// <param name="cReader"></param>
        public void Load( System.IO.BinaryReader cReader )
        {
            // On disk a substring is a 4-byte ID, a 4-byte byte count, then that many
            // multibyte-encoded bytes.
            this._stringId = cReader.ReadUInt32();
            uint uiLength = cReader.ReadUInt32();

            // A zero length reads no bytes and leaves _value as it was, which is empty on a fresh
            // instance.
            if ( uiLength > 0 )
            {
                Stream cStream = cReader.BaseStream;
                // Rejects lengths beyond int range and, on seekable streams, beyond the bytes
                // left, throwing EndOfStreamException before ReadBytes allocates a buffer that
                // large.
                if ( uiLength > int.MaxValue ||
                    ( cStream.CanSeek && uiLength > cStream.Length - cStream.Position ) )
                {
                    throw new EndOfStreamException();
                }

                this._value = CommonUtils.ConvertMBCSToString( cReader.ReadBytes( (int)uiLength ) );
            }
        }

        /// <summary>
        /// Writes the string to a binary stream.
        /// </summary>
        /// <param name="cWriter"></param>
        public void Save( System.IO.BinaryWriter cWriter )
        {
            // The written length comes from GetMBCSLength and the bytes from ConvertStringToMBCS,
            // and Load relies on the two agreeing.
            uint uiLength = (uint)ByteLength;

            cWriter.Write( this._stringId );
            cWriter.Write( (uint)uiLength );

            if ( uiLength > 0 )
            {
                cWriter.Write( CommonUtils.ConvertStringToMBCS( this._value ) );
            }
        }

        /// <summary>
        /// Returns the length of the string in bytes in its mbcs representation.
        /// This is used mostly for serialization.
        /// </summary>
        public int ByteLength
        {
            get { return CommonUtils.GetMBCSLength( this._value ); }
        }
    }

    /// <summary>
    /// Represents a Localized String., it can be one of any number of language types
    /// and load in two forms, either a StringRef which references a TalkTable entry, or
    /// as an in-place substring with dimorphic support. The latter is typically used when
    /// writing content editors and custom file formats, and should generally be avoided otherwise.
    /// </summary>
    [Serializable]
    [Editor( typeof( TORMERENExoLocStringUITypeEditor ), typeof( UITypeEditor ) )]
    [TypeConverter( typeof( DaltaVex.Utils.TORMERENExoLocStringTypeConverter ) )]
    [TORMERENPropertyMultiSelectCopy(true)]
    public class TORMERENExoLocString : ICloneable
    {
        /// <summary>
        /// UInt32.MaxValue means no talk table reference; StringRefValid and ClearStringRef use the
        /// same value.
        /// </summary>
        private uint _stringRef = UInt32.MaxValue;
        private List<TORMERENExoLocSubString> _strings = new List<TORMERENExoLocSubString>();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TORMERENExoLocString()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            TORMERENExoLocString cString = new TORMERENExoLocString();

            // Each substring is cloned too, so editing the copy's substrings leaves this
            // instance's list alone.
            cString._stringRef = this._stringRef;

            foreach ( TORMERENExoLocSubString cSubString in _strings )
            {
                cString._strings.Add( cSubString.Clone() as TORMERENExoLocSubString );
            }

            return cString;
        }

        /// <summary>
        /// Gets the collection of substrings.
        /// </summary>
        public List<TORMERENExoLocSubString> Strings
        {
            // Returns the live list; substrings added here skip Add and the language and gender
            // encoding it performs.
            get { return this._strings; }
        }

        /// <summary>
        /// The list reference, this references a TalkTable entry.
        /// </summary>
        public uint StringRef
        {
            get { return _stringRef; }
            set { _stringRef = value; }
        }

        /// <summary>
        /// Whether or not the stringref is valid.
        /// </summary>
        public bool StringRefValid
        {
            get { return (_stringRef != UInt32.MaxValue); }
        }

        /// <summary>
        /// Clears the string ref.
        /// </summary>
        public void ClearStringRef()
        {
            _stringRef = UInt32.MaxValue;
        }

        /// <summary>
        /// Checks for equality between two localized strings.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals( object obj )
        {
            TORMERENExoLocString cOtherObj = obj as TORMERENExoLocString;
            if ( cOtherObj == null ) return false;

            // check string ref
            if ( this.StringRefValid != cOtherObj.StringRefValid ||
                this.StringRef != cOtherObj.StringRef )
            {
                // Both the validity flag and the raw reference value must match.
                return false;
            }

            // count
            if ( this._strings.Count != cOtherObj._strings.Count ) return false;

            // strings
            for ( int i = 0; i < this._strings.Count; ++i )
            {
                // Substrings are compared pairwise in list order and by text only, so reordered
                // substrings compare unequal, while differing language or gender IDs with the same
                // text compare equal.
                if ( !_strings[i].Equals( cOtherObj._strings[i] ) ) return false;
            }

            return true;
        }

        /// <summary>
        /// It is difficult to find a hash function that is the same for all equal objects,
        /// the one we'll use here is just equality of multiplication of underlying strings hashes,
        /// and also the stringref to maintain reference consistency.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Multiplication ignores order and IDs, so strings that Equals accepts always hash
            // alike. Example: no substrings and no valid reference gives 1, and any substring hash
            // of 0 makes the result 0; overflow wraps unless the build checks arithmetic.
            int iReturn = 1;

            foreach ( TORMERENExoLocSubString cSubString in _strings )
            {
                iReturn *= cSubString.GetHashCode();
            }

            if ( StringRefValid )
            {
                iReturn *= (int)StringRef;
            }

            return iReturn;
        }

        /// <summary>
        /// Returns a string representation of the localized substrings contained by the
        /// localized string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string sString = string.Empty;

            // Substrings take priority over the reference: if there are any substrings, or no
            // valid reference, the result is each substring's text wrapped in fixed literal pieces
            // and joined, which is empty when the list is empty.
            if ( _stringRef == UInt32.MaxValue || _strings.Count > 0 )
            {
                for ( int i=0; i<_strings.Count; ++i )
                {
                    sString += Demeanor.StringEncryptor.ᐁ("ᒋ") + _strings[i].ToString() + Demeanor.StringEncryptor.ᐁ("ᒋᒕᒉ");
                }

                return sString;
            }
            else if ( StringRefValid )
            {
                // Reached only with a valid reference and no substrings, and looks the text up in
                // the shared talk table.
                return TalkTable.Instance[_stringRef].String;
            }

            return string.Empty;
        }

        /// <summary>
        /// Loads from a binary stream.
        /// </summary>
        /// <param name="cStream"></param>
        public void Load( System.IO.BinaryReader cReader )
        {
            //size
            cReader.ReadUInt32();

            //strref
            this._stringRef = cReader.ReadUInt32();

            //substring count
            uint uiCount = cReader.ReadUInt32();

            // The leading size field is read only to advance the stream, and clearing here makes
            // Load replace the existing substrings rather than add to them.
            this._strings.Clear();

            // each substring takes at least 8 bytes (string id + length)
            Stream cStream = cReader.BaseStream;
            // Each substring needs at least 8 bytes, so on a seekable stream the count is capped
            // at remaining bytes / 8; with 40 bytes left, at most 5 are allowed. Non-seekable
            // streams skip this check and rely on each substring's own length check.
            if ( cStream.CanSeek )
            {
                if ( uiCount > int.MaxValue ||
                    uiCount > ( cStream.Length - cStream.Position ) / 8 )
                {
                    throw new EndOfStreamException();
                }

                this._strings.Capacity = (int)uiCount;
            }

            for ( uint i = 0; i < uiCount; ++i )
            {
                TORMERENExoLocSubString cSubString = new TORMERENExoLocSubString();
                cSubString.Load( cReader );

                this._strings.Add( cSubString );
            }
        }

        /// <summary>
        /// Writes to a binary stream.
        /// </summary>
        /// <param name="cWriter"></param>
        public void Save( System.IO.BinaryWriter cWriter )
        {
            // string size
            // 8 bytes for 2 uints in string, 8 for 2 in each substring
            uint uiSize = 8;
            // The size field counts the 8 bytes of reference and count plus each substring's 8
            // header bytes and text, but not its own 4 bytes. Example: one substring of 3 bytes
            // gives 8 + 11 = 19.
            for ( int i = 0; i < _strings.Count; ++i )
            {
                uiSize += (uint)(8 + _strings[i].ByteLength);
            }

            cWriter.Write( uiSize );

            //strref
            cWriter.Write( this._stringRef );

            //substring count
            cWriter.Write( (uint)_strings.Count );

            for ( int i = 0; i < _strings.Count; ++i )
            {
                _strings[i].Save( cWriter );
            }
        }

        /// <summary>
        /// Returns the save size.
        /// </summary>
        public int SaveSize
        {
            get
            {
                // size of string = strref + string length + substring count
                int iSize = 12;

                // add size of substrings
                // string id + string length + string itself
                for ( int i = 0; i < _strings.Count; ++i )
                {
                    // Unlike the size field, this total includes the size field's own 4 bytes, so
                    // the same example gives 12 + 11 = 23, the number of bytes Save writes.
                    iSize += 8 + _strings[i].ByteLength;
                }

                return iSize;
            }
        }

        /// <summary>
        /// Returns true if the string is empty, false otherwise.
        /// </summary>
        public bool Empty
        {
            get
            {
                bool bEmpty = true;

                // With a valid reference only the talk table text decides, whatever the substrings
                // hold; without one, any non-empty substring makes the string non-empty.
                if ( StringRefValid )
                {
                    if ( TalkTable.Instance[_stringRef].String != string.Empty )
                        bEmpty = false;
                }
                else
                {
                    for ( int i = 0; i < _strings.Count; ++i )
                    {
                        TORMERENExoLocSubString cSub = _strings[i];

                        if ( cSub.Value.Length > 0 )
                        {
                            bEmpty = false;
                            break;
                        }
                    }
                }

                return bEmpty;
            }
        }

        /// <summary>
        /// Adds a substring for the given language and gender and returns it
        /// </summary>
        /// <param name="eLanguage"></param>
        /// <param name="eGender"></param>
        public TORMERENExoLocSubString Add( BWLanguages.BWLanguage eLanguage, BWLanguages.Gender eGender )
        {
            // The new substring starts at ID 0, and setting Language then Gender yields language *
            // 2 + gender; Add does not look for an existing pair, so calling it twice leaves two
            // entries.
            TORMERENExoLocSubString cNewSubstring = new TORMERENExoLocSubString();
            cNewSubstring.Language = eLanguage;
            cNewSubstring.Gender = eGender;

            this._strings.Add( cNewSubstring );

            return cNewSubstring;
        }

        /// <summary>
        /// Get/set a string by language.
        /// </summary>
        public string this[BWLanguages.BWLanguage eLanguage]
        {
            get
            {
                // The reference is used only when there are no substrings, and then for every
                // language alike.
                if ( _stringRef != UInt32.MaxValue && _strings.Count == 0 )
                {
                    return DaltaVex.IO.TalkTable.TalkTable.Instance[_stringRef].String;
                }

                // Otherwise the first substring in list order with that language wins, whatever
                // its gender; no match returns an empty string without consulting the talk table.
                foreach ( TORMERENExoLocSubString cString in _strings )
                {
                    if ( cString.Language == eLanguage )
                        return cString.Value;
                }

                return string.Empty;
            }
            set
            {
                // The setter follows the same first-match rule, adds a male substring when the
                // language is missing, and leaves the reference unchanged.
                foreach ( TORMERENExoLocSubString cString in _strings )
                {
                    if ( cString.Language == eLanguage )
                    {
                        cString.Value = value;
                        return;
                    }
                }

                Add( eLanguage, BWLanguages.Gender.Male ).Value = value;
            }
        }

        /// <summary>
        /// Returns whether or not the string has a string for the given gender and language.
        /// </summary>
        /// <param name="eLanguage"></param>
        /// <param name="eGender"></param>
        /// <returns></returns>
        public bool HasString( BWLanguages.BWLanguage eLanguage, BWLanguages.Gender eGender )
        {
            foreach ( TORMERENExoLocSubString cString in _strings )
            {
                if ( cString.Language == eLanguage && cString.Gender == eGender )
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sets a string by language or gender, the string is added if
        /// it doesn't exist in the collection.
        /// </summary>
        /// <param name="newString"></param>
        /// <param name="eLanguage"></param>
        /// <param name="eGender"></param>
        public void SetString( string newString, BWLanguages.BWLanguage eLanguage, BWLanguages.Gender eGender )
        {
            // Unlike the indexer, this matches language and gender together before adding a new
            // substring.
            foreach ( TORMERENExoLocSubString cString in _strings )
            {
                if ( cString.Language == eLanguage && cString.Gender == eGender )
                {
                    cString.Value = newString;
                    return;
                }
            }

            Add( eLanguage, eGender ).Value = newString;
        }

        /// <summary>
        /// Returns the string that has the given language in the lang file that server
        /// as the main language. This does NOT return the string for the default game language.
        /// In English use it will always return Male English.
        /// </summary>
        /// <param name="eLanguage"></param>
        /// <returns></returns>
        public TORMERENExoLocSubString GetSafeString( BWLanguages.BWLanguage eLanguage )
        {
            // any reference will do
            foreach ( TORMERENExoLocSubString cString in _strings )
            {
                // Returns the substring held in the list, so changing its Value edits this string.
                if ( cString.Language == eLanguage ) return cString;
            }

            // default to the strref
            if ( StringRefValid )
            {
                // The talk table fallback is a detached substring tagged with the current language
                // rather than the requested one, and in this overload it is always male.
                TORMERENExoLocSubString cSub = new TORMERENExoLocSubString();
                cSub.Language = BWLanguages.CurrentLanguage;
                cSub.Gender = BWLanguages.Gender.Male;
                cSub.Value = DaltaVex.IO.TalkTable.TalkTable.Instance[_stringRef].String;
                return cSub;
            }

            // nothing found
            TORMERENExoLocSubString cNewSub = new TORMERENExoLocSubString();
            // With neither a match nor a reference, an empty detached substring for the requested
            // language is returned and is not added to the list.
            cNewSub.Language = eLanguage;
            cNewSub.Gender = BWLanguages.Gender.Male;
            return cNewSub;
        }

        /// <summary>
        /// Returns the string that has the given gender and language in the lang file that
        /// server as the main language. This does NOT return the string for the default game language.
        /// In English you should always use the Male gender.
        /// </summary>
        /// <param name="eLanguage"></param>
        /// <param name="eGender"></param>
        /// <returns></returns>
        public TORMERENExoLocSubString GetSafeString( BWLanguages.BWLanguage eLanguage, BWLanguages.Gender eGender )
        {
            // any reference will do
            foreach ( TORMERENExoLocSubString cString in _strings )
            {
                // Requires both language and gender to match; the fallbacks below mirror the other
                // overload but carry eGender.
                if ( cString.Language == eLanguage && cString.Gender == eGender )
                    return cString;
            }

            // default to the strref
            if ( StringRefValid )
            {
                TORMERENExoLocSubString cSub = new TORMERENExoLocSubString();
                cSub.Language = BWLanguages.CurrentLanguage;
                cSub.Gender = eGender;
                cSub.Value = DaltaVex.IO.TalkTable.TalkTable.Instance[_stringRef].String;
                return cSub;
            }

            // nothing found
            TORMERENExoLocSubString cNewSub = new TORMERENExoLocSubString();
            cNewSub.Language = eLanguage;
            cNewSub.Gender = eGender;
            return cNewSub;
        }
    }
}
