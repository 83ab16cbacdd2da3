/*
 * Helpers and packet types for model files. MDBUtils reads a detail level from the end of a packet
 * name, maps a packet's four-character code to a packet kind, and lists a model part's variation
 * numbers by scanning either resource names or the packets of one file. MDBPacket reads and writes
 * a packet's type-and-size header at a known offset and keeps the bytes it does not parse, so Save
 * followed by SaveRemainingData writes the packet back. MDBNamedPacket adds a 32-byte name after
 * that header. A subclass must finish reading its own fields before LoadRemainingData, which
 * measures what is left from the reader's position.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DaltaVex.Utils;
using System;

namespace DaltaVex.IO.MDB
{
    public class MDBUtils
    {
        /// <summary>
        /// The private constructor stops instances; every member is static.
        /// </summary>
        private MDBUtils()
        {
        }

        /// <summary>
        /// Returns the LOD level extracted from a packet name.  This assumes that
        /// the LOD value is postpended to the packet name.  So, for example, a
        /// packet of "CCKaulDash01_L03" would be a LOD level of 3.
        /// </summary>
        public static int GetLODForPacketName( string sPacketName )
        {
            int		iLen = sPacketName.Length;
            // A name of under four characters has no room for the "_L0n" ending and gives 0.
            if ( iLen < 4 )
            {
                return 0;
            }

            // The name must end in "_", "L" or "l", "0" and one more character: "Door_L02" gives
            // 2, "Door_L07" is clamped to 3, "Door_L12" gives 0, and "Door_L0x" fails to parse and
            // gives 0.
            if ( sPacketName[ iLen - 4 ] == '_' )
            {
                if ( ( sPacketName[ iLen - 3 ] == 'L' ) || ( sPacketName[ iLen - 3 ] == 'l' ) )
                {
                    if ( sPacketName[ iLen - 2 ] == '0' )
                    {
                        int		iLOD =	0;
                        try
                        {
                            iLOD = Int32.Parse( new string( sPacketName[ iLen - 1 ], 1 ), System.Globalization.NumberFormatInfo.InvariantInfo );
                        }
                        catch ( Exception )
                        {
                        }

                        iLOD = Math.Max( iLOD, 0 );
                        iLOD = Math.Min( iLOD, 3 );
                        return iLOD;
                    }
                }
            }
            return 0;
        }

        public static NWN2_GameModelEnums.ModelPacketType GetPacketTypeForFourCC( DaltaVex.Utils.FourCC cCode )
        {
            // Any code other than the rigid or skin code maps to Hierarch.
            if ( cCode == DaltaVex.Utils.FourCC.RigidType )
            {
                return NWN2_GameModelEnums.ModelPacketType.Rigid;
            }
            else if ( cCode == DaltaVex.Utils.FourCC.SkinType )
            {
                return NWN2_GameModelEnums.ModelPacketType.Skin;
            }
            return NWN2_GameModelEnums.ModelPacketType.Hierarch;
        }

        /// <summary>
        /// Gets a list of the number of variations on a specified model part (such as hair).
        /// </summary>
        /// <param name="sModelPartPrefix">The absolute model part enum as a string.</param>
        /// <param name="sModelPart">The relative model part enum as a string.</param>
        /// <param name="sFileFormatString">The format string used to build the file name (or the pattern matching the file names) of the variations.</param>
        /// <param name="sPacketFormatString">The format string used to build the packet names of the variations within a single file.</param>
        /// <param name="bUseSeparateFiles">True if each variation is in its own file, false if they're all in one file.</param>
        /// <returns>A list of all the model part variations available for the specified model part under the specified constraints.</returns>
        public static List<int> GetNumPartVariations( string sModelPartPrefix, string sModelPart, string sFileFormatString, string sPacketFormatString, bool bUseSeparateFiles )
        {
            // Hair_Var00, Hair_Var01, Hair_Var02, Hair_Var03.  Etc.
            List<int>				variations = new List<int>();

            int						i = 0;
            // With separate files, every mdb resource whose name matches the pattern adds the
            // number captured by its "Variation" named group; 0 is always listed and duplicates
            // are skipped.
            if ( bUseSeparateFiles )
            {
                TORMERENGenericCollectionWithEvents<IResourceEntry>	cEntries = 
                    ResourceManager.Instance.FindEntriesByType( BWResourceTypes.GetResourceType( "mdb" ) );

                variations.Add( 0 ); //0 is also a variation

                // {0} takes the prefix and {1} the part; the result is used as a case-insensitive
                // pattern that must define a group named "Variation", otherwise the group is
                // empty, TryParse fails and nothing is added.
                string sRegex = string.Format( sFileFormatString, sModelPartPrefix, sModelPart );
                Regex cRegex = new Regex( sRegex, RegexOptions.IgnoreCase );
                foreach ( IResourceEntry entry in cEntries )
                {
                    Match m = cRegex.Match( entry.ResRef.Value );
                    if ( m.Success )
                    {
                        //once we know the name matches the expected form, we can just grab what we need              
                        string sVar = m.Groups[ "Variation" ].Value;
                        int iVar = 0;
                        if ( int.TryParse( sVar, System.Globalization.NumberStyles.Integer,
                            System.Globalization.NumberFormatInfo.InvariantInfo, out iVar ) )
                        {
                            if ( !variations.Contains( iVar ) ) variations.Add( iVar ); ;
                        }
                    }
                }
            }
            else
            {
                // OK, in this case we expect look for one file of the form
                // prefix_Part.mdb and then search within the file for
                // a set of packets of the form 
                // prefix_P_Var01_Skin, prefix_P_Var02_Skin, etc. where prefix
                // is the absolute model part prefix, P is the part name,
                // Var01 is the variation, and Skin is the model
                // part.  We expect these variation numbers to be contiguous.
                string	sBaseName = string.Format( sFileFormatString, sModelPartPrefix, sModelPart );
                bool	bHaveVariation = false;
                // A lookup may return a MissingResourceEntry rather than null; both cases leave
                // the list empty.
                IResourceEntry	cModelPartVariationsEntry = ResourceManager.Instance.GetEntry(
                    new TORMERENResRef( sBaseName ), BWResourceTypes.GetResourceType( "mdb" ) );

                // This file has all the variations within it, so open it up and look for variations
                if ( ( cModelPartVariationsEntry != null ) && ( !(cModelPartVariationsEntry is MissingResourceEntry) ) )
                {
                    MDBFile			cVariations = new MDBFile( cModelPartVariationsEntry.ResRef, 
                        MDBFileLoadFlags.Minimal );

                    using ( cVariations )
                    {
                        // Each pass adds i, then checks whether a packet exists for i + 1 ({2} in
                        // the format), so 0 is always listed and the scan stops at the first gap,
                        // e.g. packets for 1 and 2 but not 3 give [0, 1, 2].
                        do
                        {
                            bHaveVariation = false;
                            variations.Add( i );
                            ++i;

                            string		sPacket = string.Format( sPacketFormatString, sModelPartPrefix, sModelPart, i );
                            if ( cVariations.Packets.Contains( sPacket ) )
                            {
                                bHaveVariation = true;
                            }
                        }
                        while ( bHaveVariation );
                    }
                }
            }
            // Sorting matters for the separate-files case, where numbers arrive in repository
            // order.
            variations.Sort();
            return variations;
        }
    }

	/// <summary>
	/// A packet is simply a way to logically chunk up MDB information in order to be
	/// able to encapsulate and more cleanly deal with such information.
	/// </summary>
	public class MDBPacket : IDisposable
	{
		private				FourCC					m_cType	= new FourCC();
		/// <summary>
		/// Byte position of the packet's type field in the file.
		/// </summary>
		private				int						m_iOffset;
		/// <summary>
		/// Byte count read by LoadRemainingData; Save adds it to the parsed size when it writes the
		/// size field.
		/// </summary>
		private				int						m_iRemainingSize;
		private				ushort					m_usMajorVersion;
		private				ushort					m_usMinorVersion;
		/// <summary>
		/// The size field as read from the file; it counts bytes after the 8-byte type-and-size
		/// header.
		/// </summary>
		private				int						m_iPacketSize;
		private				byte[]					m_acData = null;

		public MDBPacket( DaltaVex.Utils.FourCC cType, int iOffset, ushort usMajorVersion, ushort usMinorVersion )
		{
			m_cType = cType;
			m_iOffset = iOffset;
			m_usMajorVersion = usMajorVersion;
			m_usMinorVersion = usMinorVersion;
		}

		/// <summary>
		/// Dispose of the packet and reclaim resources
		/// </summary>
		public void Dispose()
		{
			// With the buffer gone, SaveRemainingData writes nothing and GetTotalDataSize counts
			// only the parsed size.
			m_acData = null;
		}

		public virtual void Load( System.IO.BinaryReader cReader, MDBFileLoadFlags eFlags )
		{
			// Skip to the start of the packet, where the type and the size fields are.
			cReader.BaseStream.Position = m_iOffset;
			DaltaVex.Utils.FourCC		cFourCC = new DaltaVex.Utils.FourCC();
			cFourCC.IntValue = cReader.ReadInt32();
			// The four bytes at the offset must equal the expected type code, or the load throws
			// before the size is read.
			if ( cFourCC.IntValue != m_cType.IntValue )
			{
				throw new System.Exception("Could not skip directly to packet in MDB file due to mismatch in type." +
					"  This is non-fatal, but means that the MDB file could not be optimally read.");
			}
			// After this read the reader sits 8 bytes past m_iOffset.
			m_iPacketSize = cReader.ReadInt32();
		}

		public virtual void Save( System.IO.BinaryWriter cWriter )
		{
			cWriter.Write( m_cType.IntValue );
			// The size excludes the 8-byte header, e.g. a named packet with 100 unparsed bytes
			// writes 32 + 100 = 132.
			cWriter.Write( GetParsedDataSize() + m_iRemainingSize );
		}
		
		public virtual int GetParsedDataSize()
		{
			return 0;
		}

		public int GetTotalDataSize()
		{
			// Unlike Save's size, this counts the bytes actually held, which are none until
			// LoadRemainingData runs.
			return GetParsedDataSize() + ( m_acData != null ? m_acData.Length : 0 );
		}

		public void LoadRemainingData( System.IO.BinaryReader cReader )
		{
			// Backup past the "Type" and "Size" fields we read from the file which are always there.
			m_iRemainingSize = m_iPacketSize - ( ( (int)cReader.BaseStream.Position - m_iOffset ) ) + 8;
			// ReadBytes returns fewer bytes if the stream ends first.
			m_acData = cReader.ReadBytes(m_iRemainingSize);
		}

		/// <summary>
		/// Save the remaining data for this packet. This will be data that your packet doesn't understand but may need
		/// when the file is rewritten to the client.
		/// </summary>
		public void SaveRemainingData( System.IO.BinaryWriter cWriter )
		{
			// Must follow Save and any subclass fields so the unparsed bytes land after the parsed
			// ones, as they were read.
			if ( m_acData != null )
			{
				cWriter.Write( m_acData );
			}
		}

		public DaltaVex.Utils.FourCC PacketType
		{
			get
			{
				return m_cType;
			}
		}

		public ushort MajorVersion
		{
			get
			{
				return m_usMajorVersion;
			}
			set
			{
				m_usMajorVersion = value;
			}
		}

		public ushort MinorVersion
		{
			get
			{
				return m_usMinorVersion;
			}
			set
			{
				m_usMinorVersion = value;
			}
		}



	}

	public abstract class MDBNamedPacket : MDBPacket
	{
		private string			m_sName = string.Empty;

		public MDBNamedPacket( DaltaVex.Utils.FourCC cType, int iOffset, ushort usMajorVersion, ushort usMinorVersion ) : base(cType, iOffset, usMajorVersion, usMinorVersion)
		{
		}

		public override void Load( System.IO.BinaryReader cReader, MDBFileLoadFlags eFlags )
		{
			// The base Load leaves the reader right after the header, which is where the 32-byte
			// name field starts.
			base.Load( cReader, eFlags );
			// All packets (supported and unsupported) have a name field
			m_sName = DaltaVex.Utils.CommonUtils.ConvertZeroTerminatedBytesToString( 
				cReader.ReadBytes( 32 ) );
		}

		public override void Save( System.IO.BinaryWriter cWriter )
		{
			base.Save (cWriter);
			// A name of up to 32 characters is padded with '\0' to fill the fixed field.
			cWriter.Write( DaltaVex.Utils.CommonUtils.ConvertStringToBytes(m_sName.PadRight(32, '\0')) );
		}

		public override int GetParsedDataSize()
		{
			// Counts the 32-byte name field on top of whatever the base class parses.
			return 32 + base.GetParsedDataSize();
		}
	
		public string Name
		{
			get
			{
				return m_sName;
			}
			set
			{
				m_sName = value;
			}
		}

		
	}
}
