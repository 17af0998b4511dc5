/*
 * Backs the IL viewer tool window with lifetime-bound properties for the shown line range, the
 * editor, its WPF element and an unavailability reason. Lines and the editor caret are kept in
 * step both ways. A caret move writes the caret's line into Lines, and a new Lines value, queued
 * at render priority under a read lock, scrolls to and moves the caret. The myLinesChanging flag
 * blocks each direction while the other is writing.
 */
using System;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.Coords;
using JetBrains.DataFlow;
using System.Windows;
using System.Windows.Threading;
using JetBrains.Application.Threading;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.ILViewer;

/// <summary>
/// LineRange(5) sets both ends to 5, and the default value is the range 0 to 0.
/// </summary>
public struct LineRange
{
  public int StartLine;
  public int EndLine;

  public LineRange(int startLine, int endLine)
  {
    StartLine = startLine;
    EndLine = endLine;
  }
  public LineRange(int line) : this(line, line) { }
}

public class IlViewerViewModel : AAutomation
{
  public Lifetime Lifetime { get; private set; }
  public IUIApplication UIApplication { get; private set; }
  public IActionBarManager ActionBarManager { get; private set; }

  public IProperty<LineRange> Lines { get; private set; }
  public IProperty<ITextControl> TextControl { get; private set; }
  public IProperty<UIElement> TextControlElement { get; private set; }
  public IProperty<string> UnavailabilityReason { get; private set; }


  /// <summary>
  /// This flag is set only inside WithLinesChanging, and both handlers return early while it is
  /// true.
  /// </summary>
  private bool myLinesChanging;

  public IlViewerViewModel(Lifetime lifetime, IActionBarManager actionBarManager, IUIApplication uiapp)
  {
    Lifetime = lifetime;
    UIApplication = uiapp;
    ActionBarManager = actionBarManager;

    Lines = new Property<LineRange>(Lifetime, "ILViewerLines", default(LineRange));
    TextControlElement = new Property<UIElement>(Lifetime, "ILViewerTextControlElement");
    TextControl = new Property<ITextControl>(Lifetime, "ILViewerTextControl");
    UnavailabilityReason = new Property<string>(Lifetime, "ILViewerUnavailabilityReason");

    Lines.ForEachValue(Lifetime,
      (linesLifetime, lines) =>
      {
        if (myLinesChanging)
          return;

        var textControl = TextControl.Value;
        if (textControl == null)
          return;

        var currentLine = (int)textControl.Caret.Position.Value.ToTextControlLineColumn().Line;
        if (currentLine == lines.StartLine)
          return;

        // Delay caret moving until render, so that it does't confuse Resizer in AvalonLayoutAdapter
        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
        {
          // The per-value lifetime ends when Lines takes a newer value, so a queued move for a
          // stale range is dropped.
          if (linesLifetime.IsTerminated)
            return;
          uiapp.ShellLocks.ExecuteOrQueueReadLock(linesLifetime, "IlViewerViewModel-Lines-MoveTo",
            UpdateTextControlCaret);
        }));
      });

    // Each text control gets its own caret subscription, which ends when TextControl changes, so
    // an old editor stops updating Lines.
    TextControl.ForEachValue_NotNull(Lifetime, (textControlLifetime, textControl) =>
      textControl.Caret.Position.ForEachValue_NotNull(textControlLifetime, UpdateCaretLine));
  }

  private void UpdateCaretLine(Lifetime positionLifetime, ITextControlPos position)
  {
    if (myLinesChanging)
      return;

    using (ReadLockCookie.Create())
    {
      using (WithLinesChanging())
      {
        var currentLine = (int)position.ToTextControlLineColumn().Line;
        if (currentLine == Lines.Value.StartLine)
          return;

        Lines.Value = new LineRange(currentLine);
      }
    }
  }

  private void UpdateTextControlCaret()
  {
    if (myLinesChanging)
      return;

    var textControl = TextControl.Value;
    if (textControl == null)
      return;

    var linesRange = Lines.Value;
    var currentLine = textControl.Caret.Position.Value.ToDocLineColumn().Line;
    var lineCount = textControl.Document.GetLineCount();
    // Lines from the model can lie outside the document; both ends are clamped to between zero and
    // the last line.
    var line = ((Int32<DocLine>)linesRange.StartLine).Limited(Int32<DocLine>.O, lineCount - 1);
    // With 10 document lines, a range of 8 to 15 becomes 8 to 9.
    var endLine = ((Int32<DocLine>)linesRange.EndLine).Limited(Int32<DocLine>.O, lineCount - 1);

    if (currentLine == line)
      return;

    using (WithLinesChanging())
    {
      // Scrolling to the end line first and then placing the caret at column 0 of the start line
      // shows the whole span. The flag keeps the caret move from shrinking Lines, say from 3 to 7
      // down to 3 to 3.
      textControl.Scrolling.ScrollTo(
        textControl.Coords.FromDocLineColumn(new DocumentCoords(endLine, Int32<DocColumn>.O)),
        TextControlScrollType.CaretRightAfterVisible);
      textControl.Caret.MoveTo(
        textControl.Coords.FromDocLineColumn(new DocumentCoords(line, Int32<DocColumn>.O)),
        CaretVisualPlacement.Generic);
    }
  }

  private IDisposable WithLinesChanging()
  {
    return Disposable.CreateBracket(() => myLinesChanging = true,
      () => myLinesChanging = false, true);
  }
}
