/*
 * Hashtable that maps each defined Windows Forms Keys value to a Boolean, all false at
 * construction, read and written through a typed indexer.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace DaltaVex.Utils
{
    #region Class KeyMap
    public class KeyMap : Hashtable
    {
        public KeyMap()
        {
            Type cTypeRef = typeof( Keys );
            int[] cVals = ( int[] ) Enum.GetValues( cTypeRef );
            Keys eKey;

            foreach ( int iKey in cVals )
            {
                eKey = (Keys)iKey;
                // Several Keys names share one numeric value, and Hashtable.Add throws on a
                // repeated key, so values already present are skipped.
                if ( !Contains( eKey ) )
                    Add( eKey, false );
            }
        }

        public bool this[Keys cKey]
        {
            get { return (bool)base[cKey]; }
            set { base[cKey] = value; }
        }
    }
    #endregion
}
