/*
 * Keeps a bounded, linear undo/redo history of edit actions, with a cursor marking the last
 * applied action. AddAction disposes and drops any redoable actions after the cursor, appends the
 * new action and trims the oldest once the size limit is passed. UndoAction and RedoAction move
 * the cursor one step only when the action allows it and succeeds. Every action removed by
 * AddAction or Clear is disposed.
 */
using System;
using System.Collections.Generic;

namespace DaltaVex.Actions
{
	/// <summary>	An undo and redo history of edit actions. </summary>
	public class ActionManagerContext : IDisposable
	{
		/// <summary>	Index of the most recently done action. </summary>
		private int m_iCurrentIndex;

		/// <summary>	The maximum number of actions kept in the history. </summary>
		private int m_iHistorySize;

		/// <summary>	The action history. </summary>
		private List<IEditAction> m_cActions = new List<IEditAction>();

		/// <summary>	Constructor. </summary>
		/// <param name="iHistorySize">	The maximum number of actions kept. </param>
		public ActionManagerContext(int iHistorySize)
		{
			m_iHistorySize = iHistorySize;
		}

		/// <summary>	Disposes all actions and empties the history. </summary>
		public void Dispose()
		{
			Clear();
		}

		/// <summary>	Adds an action to the history, dropping any actions that could be redone. </summary>
		/// <param name="cAction">	The action. </param>
		public void AddAction(IEditAction cAction)
		{
			// Example: history [A,B,C] with the cursor at 2, undone twice, leaves the cursor at 0.
			// Adding D then disposes B and C, leaves [A], appends D and sets the cursor to 1. With
			// the cursor at -1 (everything undone), the whole list is dropped.
			if (m_iCurrentIndex < m_cActions.Count)
			{
				//Throw away everything after the current action.
				for (int i = 0; i < m_cActions.Count - (m_iCurrentIndex + 1); i++)
				{
					m_cActions[m_iCurrentIndex + 1 + i].Dispose();
				}
				m_cActions.RemoveRange(m_iCurrentIndex + 1, m_cActions.Count - (m_iCurrentIndex + 1));
			}

			m_cActions.Add(cAction);

			//Keep the history within its size.
			if (m_cActions.Count > m_iHistorySize)
			{
				// One action is trimmed per add, which is enough while the list starts within the
				// limit; the disposed oldest action can no longer be undone.
				m_cActions[0].Dispose();
				m_cActions.RemoveAt(0);
			}

			// The cursor always ends on the newly added action.
			m_iCurrentIndex = m_cActions.Count - 1;
		}

		/// <summary>	Undoes the current action. </summary>
		public void UndoAction()
		{
			// A cursor of -1 means everything has been undone.
			if (m_iCurrentIndex < 0 || m_cActions.Count == 0)
				return;

			IEditAction cAction = m_cActions[m_iCurrentIndex];
			if (!cAction.CanUndo)
				return;

			if (!cAction.Undo())
				return;

			// The cursor moves only after a successful Undo; an action that refuses or fails stays
			// current.
			m_iCurrentIndex--;
		}

		/// <summary>	Redoes the next action. </summary>
		public void RedoAction()
		{
			if (m_iCurrentIndex + 1 >= m_cActions.Count)
				return;

			IEditAction cAction = m_cActions[m_iCurrentIndex + 1];
			if (!cAction.CanRedo)
				return;

			if (!cAction.Redo())
				return;

			m_iCurrentIndex++;
		}

		/// <summary>	Gets a value indicating whether there is an action to undo. </summary>
		/// <value>	true if there is an action to undo, false if not. </value>
		public bool HasUndoAction
		{
			get { return m_iCurrentIndex >= 0 && m_cActions.Count > 0; }
		}

		/// <summary>	Gets a value indicating whether there is an action to redo. </summary>
		/// <value>	true if there is an action to redo, false if not. </value>
		public bool HasRedoAction
		{
			get { return m_iCurrentIndex + 1 < m_cActions.Count; }
		}

		/// <summary>	Disposes all actions and empties the history. </summary>
		public void Clear()
		{
			for (int i = 0; i < m_cActions.Count; i++)
			{
				m_cActions[i].Dispose();
			}
			m_cActions.Clear();
			// Clear leaves the cursor at 0 with an empty list, the same state as a new context;
			// the Count test in HasUndoAction keeps that state from reading as an undoable action.
			m_iCurrentIndex = 0;
		}
	}
}
