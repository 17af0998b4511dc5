/*
 * Applies selection changes that arrive as AlterSelectionRequest to the matching backend text
 * control, converting each requested range from offsets with virtual space into text-control
 * positions. While Do runs, a counter is raised so that IsApplying reports true.
 * SelectionNotifierAlter reads IsApplying and ignores the selection-change events that this write
 * causes, so an applied selection is not committed back as a new alter.
 */
using System.Threading;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Diagnostics;
using JetBrains.Platform.VisualStudio.Backend.Shell;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl;
using JetBrains.TextControl;
using JetBrains.TextControl.Coords;
using JetBrains.TextControl.TextControlsManagement;
using TextControlManager = JetBrains.TextControl.WinFormsImpl.TextControlManager;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.Alter
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class SelectionExecutorAlter : TypedBackendAlterExecutor<AlterSelectionRequest>
  {
    /// <summary>
    /// A counter rather than a flag, changed with Interlocked, so overlapping applications keep it
    /// above zero until every one has finished.
    /// </summary>
    private int myApplying;
    private readonly TextControlManager myTextControlManager;

    public bool IsApplying => myApplying > 0;

    public SelectionExecutorAlter(TextControlManager textControlManager)
    {
      myTextControlManager = textControlManager;
    }

    public override void Do(BackendAlter alter, AlterSelectionRequest req)
    {
      Interlocked.Increment(ref myApplying);
      try
      {
        // An unknown control id fails this assertion; the finally block still lowers the counter.
        var textControl = Assertion.NotNull(myTextControlManager.TryGetTextControlById(req.TextControlId),
          "textControl != null");
        textControl.Selection.Ranges.SetValue(Convert(req, textControl.Coords));
      }
      finally
      {
        Interlocked.Decrement(ref myApplying);
      }
    }

    private static EquatableList<TextControlPosRange> Convert(AlterSelectionRequest req, ITextControlCoords coords)
    {
      // Filled from the last index down, so result[i] always matches req.New[i] and range order is
      // kept; an empty request yields an empty list.
      var result = new EquatableList<TextControlPosRange>(new TextControlPosRange[req.New.Length]);
      var i = req.New.Length;
      while (i-- > 0)
      {
        result[i] = new TextControlPosRange(coords.FromDocOffsetAndVirtual(req.New[i].Start),
          coords.FromDocOffsetAndVirtual(req.New[i].End));
      }

      return result;
    }
  }
}
