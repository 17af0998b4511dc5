// Stand-in for the platform's undo manager: the units that group a document's edits into one step of undo, and the
// long-living units that stay open across commands until they are closed.
using System;
using JetBrains.Lifetimes;
using JetBrains.Util.DataFlow;

namespace JetBrains.DocumentModel
{
  public abstract class UndoManager
  {
    /// <summary>The edits of the document until the cookie is disposed are one step of undo.</summary>
    public abstract IDisposable UsingUndoUnit(IDocument document, string changeName);

    /// <summary>The edits of all documents until the cookie is disposed are one step of undo.</summary>
    public abstract IDisposable UsingGlobalUndoUnit(IDocument document, string changeName);

    /// <summary>The open long-living units, each open until its lifetime ends.</summary>
    public Reasons<LifetimeDefinition> OpenedLongLivingUndoUnit { get; } =
      new Reasons<LifetimeDefinition>(Lifetime.Eternal, "UndoManager.OpenedLongLivingUndoUnit", null);

    /// <summary>Every open long-living unit is closed.</summary>
    public virtual void CloseLongLivingUndoUnits()
    {
      foreach (var unit in OpenedLongLivingUndoUnit.ToArray())
        unit.Terminate();
    }
  }
}
