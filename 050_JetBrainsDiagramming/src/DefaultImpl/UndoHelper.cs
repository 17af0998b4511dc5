/*
 * Keeps undo and redo stacks of graph actions and hands each action's Do or Undo to the shell's
 * ExecuteOrQueueReadLock under the helper's lifetime. The stacks are updated before the action is
 * handed over. CanUndo and CanRedo therefore reflect stack contents at once, whether or not the
 * action has run yet.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.Diagramming.DefaultImpl
{
	public class UndoHelper
	{
		private readonly Lifetime myLifetime;
		private readonly IShellLocks myLocks;
		private readonly Stack<IGraphAction> myUndoStack = new Stack<IGraphAction>();
		private readonly Stack<IGraphAction> myRedoStack = new Stack<IGraphAction>();

		public UndoHelper(Lifetime lifetime, IShellLocks locks)
		{
			myLifetime = lifetime;
			myLocks = locks;
		}

		public bool CanUndo
		{
			get { return myUndoStack.Count > 0; }
		}

		public bool CanRedo
		{
			get { return myRedoStack.Count > 0; }
		}

		public void DoActionAndPush(IGraphAction action)
		{
			myUndoStack.Push(action);
			// Any new action discards the redo history.
			myRedoStack.Clear();
			myLocks.ExecuteOrQueueReadLock(myLifetime, "UpdateJalsaTroGraph", () => action.Do());
		}

		public void Undo()
		{
			// Undo does nothing on an empty stack, and Redo behaves the same way.
			if (myUndoStack.Count == 0)
				return;
			var action = myUndoStack.Pop();
			myRedoStack.Push(action);
			myLocks.ExecuteOrQueueReadLock(myLifetime, "UpdateJalsaTroGraph", () => action.Undo());
		}

		public void Redo()
		{
			if (myRedoStack.Count == 0)
				return;
			var action = myRedoStack.Pop();
			myUndoStack.Push(action);
			// Like Do and Undo elsewhere, redo runs the action through the read-lock queue.
			myLocks.ExecuteOrQueueReadLock(myLifetime, "UpdateJalsaTroGraph", () => action.Do());
		}

		public void ClearStack()
		{
			myRedoStack.Clear();
			myUndoStack.Clear();
		}
	}
}
