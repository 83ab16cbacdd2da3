/*
 * Groups several edit actions so they undo and redo as a single step. Undo and Redo each raise a
 * cancelable starting event, then walk the child list (backwards for undo, forwards for redo),
 * then raise a completion event. The composite owns the list it exposes through Actions: Dispose
 * disposes every child and empties the list, so it should be called only once the group is no
 * longer kept in a history.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DaltaVex.Actions
{
	/// <summary>	An composite edit action. </summary>
	public class CompositeEditAction : IEditAction, IDisposable
	{
		/// <summary>	Event queue for all listeners interested in OnUndo events. </summary>
		public event EventHandler OnUndo;
		/// <summary>	Event queue for all listeners interested in OnRedo events. </summary>
		public event EventHandler OnRedo;
		/// <summary>	Event queue for all listeners interested in OnUndoStarting events. </summary>
		public event CancelEventHandler OnUndoStarting;
		/// <summary>	Event queue for all listeners interested in OnRedoStarting events. </summary>
		public event CancelEventHandler OnRedoStarting;

		/// <summary>	Constructor. </summary>
		/// <param name="cActions">	A variable-length parameters list containing actions. </param>
		public CompositeEditAction(params IEditAction[] cActions)
		{
			foreach (IEditAction cAction in cActions)
			{
				// Children keep the order in which they were passed, which is the order Redo runs
				// them.
				m_cActions.Add(cAction);
			}
		}

		/// <summary>	Disposes the child actions and empties the list. </summary>
		public void Dispose()
		{
			//Cleanup the child actions.
			foreach (IEditAction cAction in m_cActions)
			{
				cAction.Dispose();
			}
			m_cActions.Clear();
		}

		/// <summary>	Attempts to undo from the given data.
		/// 			</summary>
		/// <returns>	true if it succeeds, false if it fails. </returns>
		public bool Undo()
		{
			if (OnUndoStarting != null)
			{
				CancelEventArgs cCancelEvent = new CancelEventArgs(false);
				OnUndoStarting(this, cCancelEvent);
				// A cancel leaves every child untouched and reports false to the caller.
				if (cCancelEvent.Cancel == true)
					return false;
			}
			
			//Undo them in reverse order
			for (int i = m_cActions.Count - 1; i >= 0; i--)
			{
				// The last child is reverted first, so each child is undone against the state that
				// the children after it have already restored. Child results are not checked: once
				// the starting event allows it, this method returns true.
				m_cActions[i].Undo();
			}

			if (OnUndo != null)
				OnUndo(this, EventArgs.Empty);

			return true;
		}

		/// <summary>	Attempts to redo from the given data.
		/// 			</summary>
		/// <returns>	true if it succeeds, false if it fails. </returns>
		public bool Redo()
		{
			if (OnRedoStarting != null)
			{
				CancelEventArgs cCancelEvent = new CancelEventArgs(false);
				OnRedoStarting(this, cCancelEvent);
				if (cCancelEvent.Cancel == true)
					return false;
			}
			
			//Redo them in forward order.
			for (int i = 0; i < m_cActions.Count; i++)
			{
				m_cActions[i].Redo();
			}

			if (OnRedo != null)
				OnRedo(this, EventArgs.Empty);

			return true;
		}

		/// <summary>	Query if this object can undo. </summary>
		/// <value>	true if this object can undo, false if not. </value>
		public bool CanUndo
		{
			get
			{
				// This is true only when every child can undo; an empty composite reports true.
				for (int i = 0; i < m_cActions.Count; i++)
				{
					if (!m_cActions[i].CanUndo)
						return false;
				}

				return true;
			}
		}

		/// <summary>	Query if this object can redo. </summary>
		/// <value>	true if this object can redo, false if not. </value>
		public bool CanRedo
		{
			get
			{
				for (int i = 0; i < m_cActions.Count; i++)
				{
					if (!m_cActions[i].CanRedo)
						return false;
				}

				return true;
			}
		}

		/// <summary>	Gets the actions. </summary>
		/// <value>	The actions. </value>
		public List<IEditAction> Actions
		{
			get { return m_cActions; }
		}

		/// <summary>	The actions. </summary>
		private List<IEditAction> m_cActions = new List<IEditAction>();
	}
}
