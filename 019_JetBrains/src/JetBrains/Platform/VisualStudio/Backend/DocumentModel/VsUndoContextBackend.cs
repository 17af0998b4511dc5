/*
 * Groups the document edits made during one command into a single global undo unit. The first
 * text-buffer change or undo-handler addition while a command runs opens a unit named after the
 * current command, and later notifications reuse it. When IsExecutingCommand changes to false, the
 * unit is disposed under a read lock. myOpenedUnit is the shared state: a non-null value means a
 * unit is open.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.ContentModel;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;
using System;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel
{
  [ShellComponent(InstantiationEx.LegacyDefault)]
  public class VsUndoContextBackend
  {
    private static readonly ILogger ourLog = Logger.GetLogger<VsUndoContextBackend>();

    private readonly UndoManager myUndoManager;

    [CanBeNull]
    private IDisposable myOpenedUnit;

    public ICommandProcessor CommandProcessor { get; }

    public VsUndoContextBackend(Lifetime lifetime, ICommandProcessor commandProcessor, UndoManager undoManager,
      IShellLocks locks)
    {
      myUndoManager = undoManager;
      CommandProcessor = commandProcessor;

      ContentModelFork.AssertNotForked();
      commandProcessor.IsExecutingCommand.Change.Advise(lifetime, args =>
      {
        ContentModelFork.AssertNotForked();
        ourLog.Trace("IsExecutingCommand={0}", args.HasNew ? args.New.ToString() : "null");
        // Changes to true, or to no value, are ignored; only a change to false closes the unit.
        if (args.HasNew && !args.New)
        {
          using (locks.UsingReadLock())
            CloseUndoContextIfNecessary();
        }
      });
    }

    public void NotifyBeforeTextBufferChange(IDocument document)
    {
      OpenUndoUnitIfNecessary(document);
    }

    public void NotifyBeforeUndoHandlersAdded(IDocument document)
    {
      OpenUndoUnitIfNecessary(document);
    }

    private void OpenUndoUnitIfNecessary(IDocument document)
    {
      if (!CommandProcessor.IsExecutingCommand.Value)
        return;

      if (myOpenedUnit != null)
        return;

      // A failure to open is logged and leaves myOpenedUnit null, so the next notification in the
      // same command tries again.
      try
      {
        myOpenedUnit = myUndoManager.UsingGlobalUndoUnit(document, CommandProcessor.CurrentCommand.Name);
      }
      catch (Exception ex)
      {
        ourLog.Error(ex, "Failed to open VS undo context.");
      }
    }

    private void CloseUndoContextIfNecessary()
    {
      var undoUnit = myOpenedUnit;
      // The field is cleared before Dispose, so a throwing Dispose cannot leave a stale unit that
      // would block reopening.
      myOpenedUnit = null;
      undoUnit?.Dispose();
    }
  }
}
