/*
 * Attribute that stores one Boolean, given at construction and changeable through Copy;
 * TORMERENExoLocString carries it with the value true.
 */
using System;

namespace DaltaVex.Utils
{
    /// <summary>
    /// This class is used to indicate whether a custom field descriptor
    /// should be included during copies.
    /// </summary>
    public class TORMERENPropertyMultiSelectCopyAttribute : Attribute
    {
        private bool _copy;

        /// <summary>
        /// Default constructor that takes a boolean indicating whether
        /// or not to copy.
        /// </summary>
        /// <param name="bCopy"></param>
        public TORMERENPropertyMultiSelectCopyAttribute( bool bCopy )
        {
            this._copy = bCopy;
        }

        /// <summary>
        /// Gets/sets whether or not the field should be copied.
        /// </summary>
        public bool Copy
        {
            get { return this._copy; }
            set { this._copy = value; }
        }
    }
}
