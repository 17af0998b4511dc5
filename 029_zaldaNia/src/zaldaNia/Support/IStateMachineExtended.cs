/*
 * Records single undo units and opens compound edits under undo and redo names, optionally for
 * given items; each of these calls returns a non-null scope.
 */
namespace zaldaNia.Support{using System;public interface IUndoEngine{
[zaldaNia.Support.Annotations.NotNull]IUndoUnitScope BeginCompoundEdit<T>(string undoName,string redoName,System.Collections.Generic.IEnumerable<T> items);void AddUnit(IUndoUnit unit);
[zaldaNia.Support.Annotations.NotNull]IUndoUnitScope BeginCompoundEdit(string undoName,string redoName);}}
