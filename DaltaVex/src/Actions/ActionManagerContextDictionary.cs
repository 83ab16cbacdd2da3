/*
 * Maps any object to the ActionManagerContext that holds its undo history, with typed access over
 * the event-raising dictionary base. Add and Remove go through the Dictionary view, so
 * Inserting/Inserted and Removing/Removed listeners are notified.
 */
using DaltaVex.Utils;

namespace DaltaVex.Actions
{
	/// <summary>	The associated ActionManagerContext Dictionary. </summary>
	public class ActionManagerContextDictionary : OEIDictionaryWithEvents
	{
		/// <summary>	Constructor. </summary>
		public ActionManagerContextDictionary()
		{
		}
		/// <summary>	Adds the given oAssociated
		/// 			to the given cContext.
		/// 			</summary>
		/// <param name="oAssociated">	The oAssociated. </param>
		/// <param name="cContext">  	Context for the. </param>
		/// <returns>	An ActionManagerContext. </returns>
		public ActionManagerContext Add(object oAssociated, ActionManagerContext cContext)
		{
			// A key that is already present makes Add throw; the context is returned so a caller
			// can create and register it in one expression.
			Dictionary.Add(oAssociated, cContext);
			return cContext;
		}

		/// <summary>	Removes the given oAssociated.
		/// 			</summary>
		/// <param name="oAssociated">	The oAssociated. </param>
		/// <returns>	An ActionManagerContext. </returns>
		public ActionManagerContext Remove(object oAssociated)
		{
			if (Dictionary.Contains(oAssociated))
			{
				// A missing key returns null, leaves the dictionary unchanged and raises no
				// Removing event.
				ActionManagerContext cAssociated = Dictionary[oAssociated] as ActionManagerContext;
				Dictionary.Remove(oAssociated);
				return cAssociated;
			}
			return null;
		}

		/// <summary>	Gets the oAssociated.
		/// 			</summary>
		/// <value>	The oAssociated. </value>
		public ActionManagerContext this[object oAssociated]
		{
			get
			{
				// This returns null when the key is absent or the stored value is not a context.
				return Dictionary[oAssociated] as ActionManagerContext;
			}
		}
	}
}
