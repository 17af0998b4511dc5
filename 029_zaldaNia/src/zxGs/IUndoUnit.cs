/*
 * Disposable undo step with names for undo and redo, and two Try methods that return whether they
 * succeeded.
 */
using System;

namespace zxGs
{
    public interface IUndoUnit : IDisposable
    {
        void Undo();
        void Redo();
        [Fxfb]
        string UndoName { get; }
        [Fxfb]
        string RedoName { get; }
        bool TryMergeUnit([Fxfb] IUndoUnit unit);
        bool TryReplaceUnit([Fxfb] IUndoUnit unit);
    }
}
