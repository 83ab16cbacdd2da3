/*
 * Holds a four-character type code as one int, packing the first character into the lowest byte,
 * and converts between that int, a character array and a string. Equality, hashing and both
 * operators compare only the int. A set of named static codes is built from fixed literal strings
 * when the type is first used.
 */
using System;

namespace DaltaVex.Utils
{
    /// <summary>
    /// Represents a FourCC code to use in objects.
    /// </summary>
    public struct FourCC
    {
        private int _value;

        /// <summary>
        /// Constructs a FourCC from an array of characters.
        /// </summary>
        /// <param name="cValues"></param>
        public FourCC( char[] cValues )
        {
            // Example: 'A','B','C','D' (0x41 to 0x44) pack to 0x41 + 0x42<<8 + 0x43<<16 + 0x44<<24
            // = 0x44434241. The array needs at least four elements, and a character above 0xFF
            // spills into the next byte.
            _value = (((int) cValues[0]) + (((int) cValues[1])<<8) + (((int) cValues[2])<<16) + (((int) cValues[3])<<24));
        }

        /// <summary>
        /// Constructs a FourCC from a string. Note that the first 4 characters are used
        /// from the string.
        /// </summary>
        /// <param name="sValue"></param>
        public FourCC( string sValue )
        {
            // Strings shorter than four characters make the indexing throw; characters after the
            // fourth are ignored.
            char[] cValues = sValue.ToCharArray();
            _value = ((int)cValues[0]) + (((int)cValues[1])<<8) + (((int)cValues[2])<<16) + (((int)cValues[3])<<24);
        }

        /// <summary>
        /// Sets or gets the FourCC as an integer value.
        /// </summary>
        public int IntValue
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Sets or gets the FourCC as an array of 4 characters.
        /// </summary>
        public char[] CharValue
        {
            get {
                char[] c = new char[4];
                // Each byte becomes one character, so a code round-trips only when each of its
                // characters is at most 0xFF.
                c[0] = (char)((_value    ) & 0xFF);
                c[1] = (char)((_value>>8 ) & 0xFF);
                c[2] = (char)((_value>>16) & 0xFF);
                c[3] = (char)((_value>>24) & 0xFF);
                return c;
            }
            set {
                // Arrays of any other length are ignored and the value stays unchanged.
                if ( value.Length != 4 ) return;
                _value = ((int)value[0]) + (((int)value[1])<<8) + (((int)value[2])<<16) + (((int)value[3])<<24);
            }
        }

        /// <summary>
        /// Converts the FourCC into a 4-character string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return new string( CharValue );
        }

        /// <summary>
        /// Two FourCCs are equal if their integer values are equal.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals( object obj )
        {
            if ( obj is FourCC )
            {
                // Any argument that is not a FourCC falls through to ValueType.Equals, which
                // returns false for a different type or null.
                return ( (this == (FourCC)obj) );
            }

            return base.Equals (obj);
        }

        /// <summary>
        /// Since we're already checking equality in terms of the integer representation,
        /// we can just return that as the hashcode.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return _value;
        }

        /// <summary>
        /// Checks FourCCs integer representations for equality.
        /// </summary>
        /// <param name="cThis"></param>
        /// <param name="cOther"></param>
        /// <returns></returns>
        public static bool operator==( FourCC cThis, FourCC cOther )
        {
            if ( cThis.IntValue == cOther.IntValue )
                return true;

            return false;
        }

        /// <summary>
        /// Checks FourCCs integer representation for inequality.
        /// </summary>
        /// <param name="cThis"></param>
        /// <param name="cOther"></param>
        /// <returns></returns>
        public static bool operator!=( FourCC cThis, FourCC cOther )
        {
            return ( !(cThis == cOther) );
        }

        /// <summary>
        /// Each equals any FourCC built from the same four characters, since comparison uses only
        /// the packed int.
        /// </summary>
        public static FourCC RigidType = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒻᒲᒰᒭ"));
        public static FourCC SkinType = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒼᒴᒲᒷ"));
        public static FourCC HookPointType = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒱᒸᒸᒴ"));
        public static FourCC TerrainType = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒽᒻᒻᒷ"));
        public static FourCC Collision2Type = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒬᒸᒵᒛ"));
        public static FourCC Collision3Type = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒬᒸᒵᒜ"));
        public static FourCC CollisionSphereType = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒬᒸᒵᒼ"));
        public static FourCC WalkmeshType = new FourCC(Demeanor.StringEncryptor.ᐁ("ᓀᒪᒵᒴ"));
        public static FourCC HelmType = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒱᒮᒵᒶ"));
        public static FourCC HairType = new FourCC(Demeanor.StringEncryptor.ᐁ("ᒱᒪᒲᒻ"));
    }
}
