/*
 * One step of an edit history: it says whether it can be undone or redone, does so, reporting
 * whether it worked, and is disposed once the history drops it.
 */
using System;

namespace DaltaVex.Actions
{
	public interface IEditAction : IDisposable
	{
		bool Undo();
		bool Redo();
		bool CanUndo { get; }
		bool CanRedo { get; }
	}
}
