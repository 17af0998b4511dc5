namespace zaldaNia.Support
{
    using System;

    /// <summary>
    /// TryMerge and TryAbsorb return true when they absorb the given unit.
    /// </summary>
    public interface IUndoUnit : IDisposable
    {
        void Undo();

        void Redo();

        bool CanUndo();

        bool CanRedo();

        string UndoName { get; }

        string RedoName { get; }

        bool TryMerge(IUndoUnit unit);

        bool TryAbsorb(IUndoUnit unit);
    }
}
