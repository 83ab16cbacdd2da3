/*
 * Attribute that records one file extension string, given at construction, on the class it marks.
 */
using System;

namespace DaltaVex.Utils
{
    /// <summary>
    /// This attribute class registers an extension for a resource entry.
    /// </summary>
    public class ResourceEntryAttribute : Attribute
    {
        public string Extension = "";

        public ResourceEntryAttribute( string sExtension )
        {
            this.Extension = sExtension;
        }
    }
}
