/*
 * Typed collections over TORMERENCollectionWithEvents: ResRefCollection holds TORMERENResRef values
 * and ExoStringCollection holds TORMERENExoString values. Their Add, Remove, Contains and indexer
 * forward to the inherited List.
 */
using System;
using System.Collections.Generic;

namespace DaltaVex.Utils
{
    [Serializable]
    public class ResRefCollection : TORMERENCollectionWithEvents
    {
        public ResRefCollection() { }

        /// <summary>
        /// Joins each ref's Value with ", " and drops the trailing two characters. Refs a and b
        /// give "a, b", and an empty collection gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string output = "";
            foreach (TORMERENResRef r in this.InnerList)
            {
                output = output + r.Value + ", ";
            }

            if (output != "")
            {
                output = output.Remove(output.Length - 2, 2);
            }
            return output;
        }

        public int Add(TORMERENResRef cResRef) { return List.Add(cResRef); }

        /// <summary>
        /// Returns the argument whether or not it was present; an absent item leaves the collection
        /// unchanged.
        /// </summary>
        public TORMERENResRef Remove(TORMERENResRef cResRef)
        {
            if (List.Contains(cResRef)) { List.Remove(cResRef); }

            return cResRef;
        }

        /// <summary>
        /// Reads the item before removing it so that it can be returned.
        /// </summary>
        public TORMERENResRef Remove(int iIndex)
        {
            TORMERENResRef resRef = this[iIndex];
            List.RemoveAt(iIndex);
            return resRef;
        }

        public bool Contains(TORMERENResRef cResRef) { return List.Contains(cResRef); }

        /// <summary>
        /// The getter uses as, so an item of another type reads as null; the setter writes
        /// InnerList rather than List.
        /// </summary>
        public TORMERENResRef this[int iIndex]
        {
            get { return List[iIndex] as TORMERENResRef; }
            set { this.InnerList[iIndex] = value; }
        }
    }

    [Serializable()]
    [TORMERENCollectionType(typeof(TORMERENExoString), null)]
    public class ExoStringCollection : TORMERENCollectionWithEvents
    {
        public ExoStringCollection() { }

        public int Add(TORMERENExoString cString) { return List.Add(cString); }

        public TORMERENExoString Remove(TORMERENExoString cString)
        {
            if (List.Contains(cString)) { List.Remove(cString); }

            return cString;
        }

        public TORMERENExoString Remove(int iIndex)
        {
            TORMERENExoString exoString = this[iIndex];
            List.RemoveAt(iIndex);
            return exoString;
        }

        public bool Contains(TORMERENExoString cString) { return List.Contains(cString); }

        /// <summary>
        /// Read-only indexer; items change only through Add and Remove.
        /// </summary>
        public TORMERENExoString this[int iIndex]
        {
            get { return List[iIndex] as TORMERENExoString; }
        }
    }
}
