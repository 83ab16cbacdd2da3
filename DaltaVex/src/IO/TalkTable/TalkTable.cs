/*
 * Keeps up to four string tables in fixed slots, the game's male and female tables and a custom
 * pair, behind one ID space in which IDs with the nCustomMask bit set address the custom pair.
 * Open must run first, because it stores the language whose gendered flag decides whether each
 * later add, remove and save also touches a female slot. OpenCustom chooses between the user
 * folder and the game folder and remembers the choice, so SaveCustom and Save write back to the
 * same place. The indexers split an ID into pair and index, then pick the male or female slot.
 */
using System;
using System.IO;
using System.ComponentModel;

using DaltaVex.Utils;

namespace DaltaVex.IO.TalkTable
{
    /// <summary>
    /// A talktable is a file containing strings used by and Aurora Engine game, and various Aurora Engine tools
    /// </summary>
    public class TalkTable : IDisposable
    {
        #region Const Fields

        /// <summary>
        /// Bit 24 marks an ID as belonging to the custom table, and the remaining bits hold the
        /// index within it; custom index 4 travels as 0x01000004.
        /// </summary>
        public const uint nCustomMask = 0x01000000;

        #endregion
        #region Public Fields

        /// <summary>
        /// Must be set before Open; left empty, Path.Combine yields the bare file names, which then
        /// resolve against the current directory.
        /// </summary>
        public string TalkTableDirectory = string.Empty;
        /// <summary>
        /// Checked first by OpenCustom, which falls back to TalkTableDirectory when the custom file
        /// is not found here.
        /// </summary>
        public string CustomTalkTableDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"IxvaNia\KotOR\TLK");
        public string sTalkTableFile = string.Empty;

        #endregion
        #region Private Fields

        /// <summary>
        /// Records which folder OpenCustom loaded from, so both save methods write the custom files
        /// back to that same folder.
        /// </summary>
        private bool bCustomInUserDirectory = false;
        private BWLanguages.BWLanguage eLanguage;
        /// <summary>
        /// Slots: 0 game male, 1 game female, 2 custom male, 3 custom female. A slot is null until
        /// opened and is nulled again on a failed custom load or an unload.
        /// </summary>
        private TalkTableFile[] TalkTables = new TalkTableFile[ 4 ];

        #endregion
        #region Static Fields

        /// <summary>
        /// Shared instance; the constructor is public as well, so other instances with their own
        /// slots can exist.
        /// </summary>
        public static TalkTable Instance = new TalkTable();

        #endregion
        #region IDisposable Impementation

        public void Dispose()
        {
            for ( int i = 0; i < TalkTables.Length; i++ )
            {
                if ( TalkTables[ i ] != null )
                {
                    TalkTables[ i ].Dispose( );
                    TalkTables[ i ] = null;
                }
            }
        }

        #endregion
        #region Public Members

        /// <summary>
        /// Opens the talktable in the game install directory of the given language
        /// </summary>
        /// <param name="eLanguage">The language of the talk table to open</param>
        public void Open(BWLanguages.BWLanguage eLanguage)
        {
            this.eLanguage = eLanguage;

            // load in the male gender item first
            TalkTables[ 0 ] = new TalkTableFile();
            // Slot 1 gets an object even for a language without gender but is only filled from
            // dialogf.tlk for a gendered one; unlike OpenCustom, load errors here propagate to the
            // caller.
            TalkTables[ 1 ] = new TalkTableFile();
            TalkTables[ 0 ].Open(Path.Combine(this.TalkTableDirectory, "dialog.tlk"), true);
            
            // now, female if the language supports gender
            if (BWLanguages.IsGendered(eLanguage))
            {
                TalkTables[ 1 ].Open(Path.Combine(this.TalkTableDirectory, "dialogf.tlk"), true);
            }
        }

        /// <summary>
        /// Opens up a custom talk table
        /// </summary>
        /// <param name="eLanguage">Language the talktable is in</param>
        /// <param name="sTalkFile">File Name of the talktable</param>
        public void OpenCustom(BWLanguages.BWLanguage eLanguage, string sTalkFile)
        {
            TalkTables[ 2 ] = new TalkTableFile();
            TalkTables[ 3 ] = new TalkTableFile();

            // we need to determine where the custom talk table lies
            string sPath = CustomTalkTableDirectory;
            // Only the male file's presence decides the folder; the female file is then expected
            // beside it under the derived name.
            bCustomInUserDirectory = true;
            // if the file does not exist, assume it's in the talk table directory
            if ( !File.Exists(Path.Combine(sPath, sTalkFile)) )
            {
                sPath = TalkTableDirectory;
                bCustomInUserDirectory = false;
            }

            // A failed load is shown in a message box and leaves the slot null, and the female
            // load below is still attempted.
            try
            {
                // load in the male gender item first
                TalkTables[ 2 ].Open(Path.Combine(sPath, sTalkFile), true);
            }

            catch ( Exception e )
            {
                System.Windows.Forms.MessageBox.Show( e.ToString( ) );
                TalkTables[ 2 ] = null;
            }

            try
            {
                // now, female if the language supports gender
                if ( BWLanguages.IsGendered( eLanguage ) )
                {
                    // Female name: mymod.tlk becomes mymodf.tlk, the extension dropped and f.tlk
                    // appended.
                    TalkTables[ 3 ].Open(Path.Combine(sPath, Path.GetFileNameWithoutExtension(sTalkFile) + "f.tlk"), true);
                }
            }

            catch ( Exception e )
            {
                System.Windows.Forms.MessageBox.Show( e.ToString( ) );
                TalkTables[ 3 ] = null;
            }

            sTalkTableFile = sTalkFile;
        }

        /// <summary>
        /// Removes the loaded custom talkfile from memory
        /// </summary>
        public void UnloadCustomTalkFile()
        {
            // Close only the slots that are loaded, then clear both.
            if ( TalkTables[ 2 ] != null ) TalkTables[ 2 ].Close( );
            if ( TalkTables[ 3 ] != null ) TalkTables[ 3 ].Close( );

            TalkTables[ 2 ] = null;
            TalkTables[ 3 ] = null;
        }

        /// <summary>
        /// Saves the custom talk file
        /// </summary>
        /// <param name="sFile">The file name to save the custom talk file as</param>
        public void SaveCustom( string sFile )
        {
            // Writes to the folder OpenCustom read from; slot 2, and slot 3 for a gendered
            // language, must be loaded, as neither is null-checked.
            string sPath = this.TalkTableDirectory;
            if ( bCustomInUserDirectory )
            {
                sPath = CustomTalkTableDirectory;
            }

            TalkTables[ 2 ].Save( Path.Combine( sPath, sFile ) );
            if ( BWLanguages.IsGendered( eLanguage ) )
            {
                TalkTables[ 3 ].Save( Path.Combine( sPath, Path.GetFileNameWithoutExtension( sFile ) + "f.tlk" ) );
            }
        }

        /// <summary>
        /// Saves the talk tables to the language directory
        /// </summary>
        public void Save()
        {
            // The game tables go back to TalkTableDirectory and the custom pair to the remembered
            // folder; slots 0 and 2, plus 1 and 3 when gendered, must all be loaded.
            string sPath = this.TalkTableDirectory;
            if ( bCustomInUserDirectory )
            {
                sPath = CustomTalkTableDirectory;
            }

            TalkTables[ 0 ].Save( Path.Combine( this.TalkTableDirectory, "dialog.tlk" ) );
            TalkTables[ 2 ].Save( Path.Combine( sPath, sTalkTableFile ) );

            if ( BWLanguages.IsGendered( eLanguage ) )
            {
                TalkTables[ 1 ].Save( Path.Combine( this.TalkTableDirectory, "dialogf.tlk" ) );
                TalkTables[ 3 ].Save( Path.Combine( sPath, Path.GetFileNameWithoutExtension( sTalkTableFile ) + "f.tlk" ) );
            }
        }

        /// <summary>
        /// Adds a blank string to the game male table and, for a gendered language, to the female
        /// table too, so both stay the same length and one index serves both; returns 12 when 12
        /// strings were present.
        /// </summary>
        public int AddString()
        {
            this.TalkTables[ 0 ].Elements.Add( new TalkTableElement() );
            if ( BWLanguages.IsGendered( eLanguage ) )
            {
                this.TalkTables[ 1 ].Elements.Add( new TalkTableElement() );
            }

            return this.TalkTables[ 0 ].Elements.Count - 1;
        }

        public uint AddString( bool bAddToCustomTlk )
        {
            if ( bAddToCustomTlk )
            {
                this.TalkTables[ 2 ].Elements.Add( new TalkTableElement( ) );
                if ( BWLanguages.IsGendered( eLanguage ) )
                {
                    this.TalkTables[ 3 ].Elements.Add( new TalkTableElement( ) );
                }

                // With 4 custom strings already present the new string is index 4 and the returned
                // ID is 0x01000004; game IDs below are returned as the plain index.
                return nCustomMask | (uint)( this.TalkTables[ 2 ].Elements.Count - 1 );
            }

            else
            {
                this.TalkTables[ 0 ].Elements.Add( new TalkTableElement( ) );
                if ( BWLanguages.IsGendered( eLanguage ) )
                {
                    this.TalkTables[ 1 ].Elements.Add( new TalkTableElement( ) );
                }

                return (uint)( this.TalkTables[ 0 ].Elements.Count - 1 );
            }
        }

        public void RemoveString(int iString)
        {
            // The mask bit selects the pair; for a gendered language the same index is removed
            // from the female table as well, keeping the two aligned.
            if ((iString & nCustomMask) != nCustomMask)
            {
                this.TalkTables[0].Elements.RemoveAt(iString);
                if (BWLanguages.IsGendered(eLanguage))
                {
                    TalkTables[1].Elements.RemoveAt(iString);
                }
            }
            else
            {
                // Strip the mask first: 0x01000002 becomes index 2.
                iString = ( int )ConvertCustomID( ( uint )iString );
                TalkTables[2].Elements.RemoveAt( iString );

                if ( BWLanguages.IsGendered( eLanguage ) )
                {
                    TalkTables[3].Elements.RemoveAt( iString );
                }
            }
        }

        #endregion
        #region Table Data Counts
        [Browsable( false )]
        public int Count
        {
            get
            {
                // Counts the game male table only; needs Open to have run.
                return this.TalkTables[ 0 ].Elements.Count;
            }
        }

        public int CountCustom
        {
            get
            {
                // Slot 2 is read unguarded, so a custom table must be loaded.
                return this.TalkTables[ 2 ].Elements.Count;
            }
        }

        public BWLanguages.BWLanguage Language
        {
            get
            {
                return eLanguage;
            }
        }

        #endregion
        #region Piss-Poor Indexing Functionality

        /// <summary>
        /// The mask bit picks the game or custom pair, then Male picks the male slot when it is
        /// loaded; any other gender, or a male request whose slot is null, falls to the female
        /// slot. With both slots of the pair null the getter returns a new empty element and the
        /// setter does nothing.
        /// </summary>
        public TalkTableElement this[uint iStringID, BWLanguages.Gender eGender]
        {
            get
            {
                if ( ( iStringID & nCustomMask ) != nCustomMask )
                {
                    if ( eGender == BWLanguages.Gender.Male && this.TalkTables[ 0 ] != null )
                    {
                        return this.TalkTables[ 0 ].Elements[ ( int )iStringID ];
                    }
                    else if ( this.TalkTables[ 1 ] != null )
                    {
                        return this.TalkTables[ 1 ].Elements[ ( int )iStringID ];
                    }
                }

                else
                {
                    iStringID = ConvertCustomID( iStringID );
                    if ( eGender == BWLanguages.Gender.Male && this.TalkTables[ 2 ] != null )
                    {
                        return this.TalkTables[ 2 ].Elements[ ( int )iStringID ];
                    }
                    else if ( this.TalkTables[ 3 ] != null )
                    {
                        return this.TalkTables[ 3 ].Elements[ ( int )iStringID ];
                    }
                }
                // Reached only when neither slot of the pair is loaded; the returned element
                // belongs to no table.
                return new TalkTableElement();
            }

            set
            {
                if ( ( iStringID & nCustomMask ) != nCustomMask )
                {
                    if (eGender == BWLanguages.Gender.Male && this.TalkTables[ 0 ] != null)
                    {
                        this.TalkTables[ 0 ].Elements[ ( int )iStringID ] = value;
                    }
                    else if ( this.TalkTables[ 1 ] != null )
                    {
                        this.TalkTables[ 1 ].Elements[ ( int )iStringID ] = value;
                    }
                }

                else
                {
                    iStringID = ConvertCustomID( iStringID );
                    if ( eGender == BWLanguages.Gender.Male && this.TalkTables[ 2 ] != null )
                    {
                        this.TalkTables[ 2 ].Elements[ ( int )iStringID ] = value;
                    }
                    else if ( this.TalkTables[ 3 ] != null )
                    {
                        this.TalkTables[ 3 ].Elements[ ( int )iStringID ] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the custom bit (0xFEFFFFFF is the mask's complement): 5 becomes 0x01000005 and
        /// 0x01000005 becomes 5, so two calls return the input.
        /// </summary>
        public uint ConvertCustomID( uint nID )
        {
            if ( ( nID & nCustomMask ) != nCustomMask )
            {
                nID |= nCustomMask;
            }

            else
            {
                nID &= 0xFEFFFFFF;
            }

            return nID;
        }

        public TalkTableElement this[uint iStringID]
        {
            get
            {
                return this[ iStringID, BWLanguages.Gender.Male ];
            }

            set
            {
                this[ iStringID, BWLanguages.Gender.Male ] = value;
            }
        }

        #endregion
    }
}
