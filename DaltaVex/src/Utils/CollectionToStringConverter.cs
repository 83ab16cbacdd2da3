/*
 * Shows a collection in a property grid as its ToString(), which the base converter gives for a
 * conversion to string.
 */
using System.ComponentModel;

namespace DaltaVex.Utils
{
	public class CollectionToStringConverter : TypeConverter
	{
	}
}
