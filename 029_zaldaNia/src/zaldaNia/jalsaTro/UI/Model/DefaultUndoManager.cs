using System.Collections.Generic;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The undo manager a graph makes (see <c>DefaultGraph.CreateUndoManager</c>): it records the graph's
  /// changes into the graph's undo engine, as compound edits, as units, or as the states of given items
  /// (read through each item's state accessor) kept from the start of the edit to its end.
  /// </summary>
  public class DefaultUndoManager : IUndoManager
  {
    private readonly UndoEngine undoEngine;

    /// <param name="undoEngine">The engine the edits and units go to.</param>
    /// <param name="graph">The graph whose changes are recorded.</param>
    public DefaultUndoManager(UndoEngine undoEngine, IGraph graph)
    {
      this.undoEngine = undoEngine;
    }

    /// <inheritdoc />
    public ITransaction BeginTransaction<T>(string undoName, string redoName, IEnumerable<T> items)
    {
      var mementos = new List<MementoEntry>();
      foreach (T item in items)
      {
        var lookup = item as ILookupSource;
        var accessor = lookup == null ? null : lookup.Lookup(typeof(IStateAccessor)) as IStateAccessor;
        if (accessor != null)
        {
          mementos.Add(new MementoEntry(accessor, item, accessor.GetState(item)));
        }
      }
      return new MementoUndoableEdit(this, mementos, undoName, redoName);
    }

    /// <inheritdoc />
    public void AddUnit(IUndoUnit unit)
    {
      undoEngine.AddUnit(unit);
    }

    /// <inheritdoc />
    public ITransaction BeginTransaction(string undoName, string redoName)
    {
      return undoEngine.BeginCompoundEdit(undoName, redoName);
    }
  }
}
