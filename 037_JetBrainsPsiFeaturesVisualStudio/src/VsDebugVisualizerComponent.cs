using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// The value hints of the debugger in the editor: while the debugger stands in a frame, the
  /// calculators that the settings turn on find the values to show (locals, the line's expressions,
  /// return values, LINQ steps, the exception's explanation, the predictive debugger's results), and
  /// each editor that shows the frame's file shows them after their lines. The hints are calculated
  /// again when the frame changes (unless a data tip is being used) or when asked.
  /// </summary>
  [SolutionComponent]
  public class VsDebugVisualizerComponent : IEventProvider
  {
    /// <summary>What is calculated again: all the hints, only the LINQ hints, or the predictive
    /// debugger's (its run going on, or only its hints shown again).</summary>
    public enum CalculateAdornmentsMode
    {
      All,
      UpdateLinqOnly,
      PredictiveContinue,
      PredictiveUpdateAdornments
    }

    private static readonly ILogger ourLog = Logger.GetLogger<VsDebugVisualizerComponent>();

    private readonly ISolution mySolution;
    private readonly IContextBoundSettingsStore mySettings;
    private readonly SequentialLifetimes myCalculations;
    private readonly List<(Lifetime Lifetime, ITextControl Editor, DebugAdornmentsContainer Container)> myEditors =
      new List<(Lifetime, ITextControl, DebugAdornmentsContainer)>();
    private readonly List<(AdornmentCalculatorBase Calculator, System.Linq.Expressions.Expression<System.Func<DebuggerSettings, bool>> Setting)> myCalculators =
      new List<(AdornmentCalculatorBase, System.Linq.Expressions.Expression<System.Func<DebuggerSettings, bool>>)>();
    private int myIgnoreStackFrameChanges;

    public VsDebugVisualizerComponent(Lifetime lifetime, ISolution solution, ISettingsStore settingsStore)
    {
      mySolution = solution;
      mySettings = settingsStore.BindToContextTransient(ContextRange.ApplicationWide);
      myCalculations = new SequentialLifetimes(lifetime);
      UpdateAdornmentsSignal = new Signal<CalculateAdornmentsMode>(lifetime, "VsDebugVisualizerComponent.UpdateAdornments");
      UpdateAdornmentsSignal.Advise(lifetime, UpdateAnnotations);
    }

    /// <summary>Asked to calculate the hints again, in a mode.</summary>
    public Signal<CalculateAdornmentsMode> UpdateAdornmentsSignal { get; }

    /// <summary>The frame that the hints are shown for; null while the debugger stands in none.</summary>
    [CanBeNull]
    public FramePosition CurrentFrame { get; private set; }

    /// <summary>The calculator finds hints while the setting is on (always, for none).</summary>
    public void AddCalculator(Lifetime lifetime, AdornmentCalculatorBase calculator,
      System.Linq.Expressions.Expression<System.Func<DebuggerSettings, bool>> setting = null)
    {
      var entry = (calculator, setting);
      myCalculators.Add(entry);
      lifetime.OnTermination(() => myCalculators.Remove(entry));
    }

    /// <summary>The editor shows hints in the container while the lifetime lasts.</summary>
    public void AddEditor(Lifetime lifetime, ITextControl editor, DebugAdornmentsContainer container)
    {
      var entry = (lifetime, editor, container);
      myEditors.Add(entry);
      lifetime.OnTermination(() => myEditors.Remove(entry));
    }

    /// <summary>The debugger stands in another frame (null: in none); the hints follow unless a data
    /// tip is being used.</summary>
    public void OnStackFrameChanged([CanBeNull] FramePosition frame)
    {
      if (myIgnoreStackFrameChanges > 0)
        return;
      CurrentFrame = frame;
      UpdateAnnotations(CalculateAdornmentsMode.All);
    }

    public void BeginIgnoreStackFrameChangedEvents() => myIgnoreStackFrameChanges++;

    public void EndIgnoreStackFrameChangedEvents()
    {
      if (myIgnoreStackFrameChanges > 0)
        myIgnoreStackFrameChanges--;
    }

    /// <summary>Calculates the hints of the current frame again, in each editor of its file; with no
    /// frame, the hints are removed.</summary>
    public void UpdateAnnotations(CalculateAdornmentsMode mode)
    {
      var lifetime = myCalculations.Next();
      var frame = CurrentFrame;
      foreach (var editor in myEditors.ToList())
      {
        editor.Container.RemoveAllAdornments();
        if (frame != null)
          CalculateAsync(lifetime, mode, frame, editor.Editor, editor.Container).NoAwait();
      }
    }

    private async Task CalculateAsync(Lifetime lifetime, CalculateAdornmentsMode mode, FramePosition frame, ITextControl editor,
      DebugAdornmentsContainer container)
    {
      var projectFile = mySolution.FindProjectItemsByLocation(FileSystemPath.TryParse(frame.CurrentFramePropeties.FileName))
        .OfType<IProjectFile>().FirstOrDefault();
      if (projectFile == null)
        return;
      var sourceFile = projectFile.ToSourceFile();
      var calculators = myCalculators.Where(entry => entry.Setting == null || mySettings.GetValue(entry.Setting))
        .Where(entry => Takes(mode, entry.Calculator)).Select(entry => entry.Calculator).ToList();
      var adornments = new List<IAdornment>();
      var controls = new List<ICustomDebugControl>();
      foreach (var calculator in calculators)
      {
        try
        {
          await calculator.CalculateAsync(lifetime, editor, frame, projectFile, sourceFile);
        }
        catch (System.Exception exception) when (!(exception is System.OperationCanceledException))
        {
          ourLog.Error(exception, "Debugger value hints: " + calculator.GetType().Name);
          continue;
        }
        adornments.AddRange(calculator.GetCalculatedAdornments());
        controls.AddRange(calculator.GetCustomDebugControls());
      }
      if (!lifetime.IsAlive)
        return;

      // The hints of one line are shown together after it, in the order of their nodes.
      foreach (var line in adornments.Select(adornment => (adornment, node: adornment.TreeNodePointer.GetTreeNode()))
                 .Where(pair => pair.node != null)
                 .GroupBy(pair => pair.node.GetDocumentRange().StartOffset.ToDocumentCoords().Line))
      {
        var range = line.Select(pair => pair.node.GetDocumentRange()).Aggregate((a, b) => a.Join(b));
        var annotations = line.Select(pair => pair.adornment.ToAnnotation(lifetime, mySolution)).ToList();
        var lineControls = controls.Where(control => control.Range.IsValid() &&
                                                     control.Range.StartOffset.ToDocumentCoords().Line == line.Key).ToList();
        container.AddAnnotations(range, annotations, lineControls);
      }
    }

    /// <summary>Whether the calculator is asked in the mode: all of them for All, the LINQ calculator
    /// for UpdateLinqOnly, the predictive one for the predictive modes.</summary>
    private static bool Takes(CalculateAdornmentsMode mode, AdornmentCalculatorBase calculator) =>
      mode switch
      {
        CalculateAdornmentsMode.All => true,
        CalculateAdornmentsMode.UpdateLinqOnly => calculator is LinqAdornmentCalculator,
        _ => calculator is IPredictiveCalculator
      };
  }
}
