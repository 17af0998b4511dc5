using System;
using System.Diagnostics.CodeAnalysis;

namespace zxGs
{
  /// <summary>
  /// Base class for undo units which
  /// encapsulate respective undo and redo actions.
  /// </summary>
  public abstract class HxTD : ExXi, IDisposable
  {
    private readonly string undoName;
    private readonly string redoName;

    /// <summary>
    /// Undoes the action of this unit.
    /// </summary>
    public abstract void Undo();

    /// <summary>
    /// Redoes the action of this unit.
    /// </summary>
    public abstract void Redo();

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="undoName">The name of the unit as displayed in the undo queue.</param>
    /// <param name="redoName">The name of the unit as displayed in the redo queue.
    /// If this parameter is omitted, <paramref name="undoName" /> is also used as the redo name.
    /// </param>
    protected HxTD([Fxfb] string undoName, [CanBeNull] string redoName = null)
    {
      this.undoName = undoName;
      // A null redo name falls back to the undo name, so H05t never returns null when undoName is
      // given.
      this.redoName = redoName ?? undoName;
    }

    /// <summary>
    /// Returns the name of this unit.
    /// </summary>
    /// <returns>The name of this unit.</returns>
    public string N05h
    {
      get { return undoName; }
    }

    /// <summary>
    /// Returns the name that describes the redo action.
    /// </summary>
    /// <returns>The name that describes the redo action.</returns>
    public virtual string H05t
    {
      get
      {
        return redoName;
      }
    }

    /// <summary>
    /// Checks whether this <code>HxTD</code> can undo the specified <paramref name="edit"/>
    /// as well.
    /// By default this method always returns <code>false</code>.
    /// </summary>
    /// <param name="edit">Determines whether this edit should be able to be undone/redone
    /// in the same step.</param>
    /// <returns><code>true</code> if <paramref name="edit"/> can be undone by this edit
    /// as well; <code>false</code> otherwise.</returns>
    public virtual bool u05z(ExXi edit)
    {
      // Returning false means this unit is never merged with a following edit unless a subclass
      // overrides it.
      return false;
    }

    /// <summary>
    /// Checks whether this <code>HxTD</code> can redo the specified <paramref name="edit"/>
    /// as well.
    /// By default this method always returns <code>false</code>.
    /// </summary>
    /// <param name="edit">Determines whether this edit should be able to be redone
    /// in the same step.</param>
    /// <returns><code>true</code> if <paramref name="edit"/> can be redone by this edit
    /// as well; <code>false</code> otherwise.</returns>
    public virtual bool H04W(ExXi edit)
    {
      return false;
    }

    /// <summary>
    /// Cleans up unmanaged resources.
    /// The default implementation does nothing.
    /// </summary>
    public virtual void Dispose()
    {
    }

    /// <summary>
    /// Provides debug information for this unit.
    /// </summary>
    /// <returns>The debug information.</returns>
    public override string ToString()
    {
      // This shows the stored redo name, which after the constructor is already the undo name when
      // none was given.
      return GetType().Name + "[UndoName: " + undoName + "; RedoName: " + redoName + "]";
    }
  }
}
