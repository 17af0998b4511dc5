/*
 * Opens compound edits that carry undo and redo names, with or without a set of items, and also
 * accepts single undo units directly.
 */
namespace zaldaNia.Support
{
    using System.Collections.Generic;
    using zaldaNia.Support.Annotations;

    public interface IUndoEngine
    {
        [NotNull]
        ICompoundEdit BeginUndoUnit<T>(string undoName, string redoName, IEnumerable<T> items);

        void AddUnit(IUndoUnit unit);

        [NotNull]
        ICompoundEdit BeginUndoUnit(string undoName, string redoName);
    }
}
