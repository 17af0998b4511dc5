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
using JetBrains.Threading;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.MelbeTra.Psi.CodeAnnotations;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util.dataStructures;
using JetBrains.VsIntegration.Shell.EnvDte;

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
    private readonly Lifetime myLifetime;
    private readonly MapTextControlIdsToTextViews myTextViews;
    private readonly ITextControlManager myTextControls;
    private readonly IContextBoundSettingsStore mySettings;
    private readonly SequentialLifetimes myCalculations;
    private readonly List<(Lifetime Lifetime, ITextControl Editor, DebugAdornmentsContainer Container)> myEditors =
      new List<(Lifetime, ITextControl, DebugAdornmentsContainer)>();
    private readonly List<(AdornmentCalculatorBase Calculator, System.Linq.Expressions.Expression<System.Func<DebuggerSettings, bool>> Setting)> myCalculators =
      new List<(AdornmentCalculatorBase, System.Linq.Expressions.Expression<System.Func<DebuggerSettings, bool>>)>();
    private int myIgnoreStackFrameChanges;

    public VsDebugVisualizerComponent(Lifetime lifetime, ISolution solution, ISettingsStore settingsStore, ShellLocks locks,
      VsDebuggerSettings debuggerSettings, MapTextControlIdsToTextViews textViews, ITextControlManager textControls,
      SyncEvaluator evaluator, IEnvDteWrapper envDte)
    {
      mySolution = solution;
      myLifetime = lifetime;
      myTextViews = textViews;
      myTextControls = textControls;
      mySettings = settingsStore.BindToContextTransient(ContextRange.ApplicationWide);
      myCalculations = new SequentialLifetimes(lifetime);
      UpdateAdornmentsSignal = new Signal<CalculateAdornmentsMode>(lifetime, "VsDebugVisualizerComponent.UpdateAdornments");
      UpdateAdornmentsSignal.Advise(lifetime, UpdateAnnotations);

      // The hints of each kind that the settings turn on, and the predictive debugger's.
      var tracker = new Boxed<VSDebuggerCallStackTracker>(new VSDebuggerCallStackTracker(lifetime, debuggerSettings));
      AddCalculator(lifetime, new LocalValuesAdornmentCalculator(locks, solution, solution.GetComponent<DebuggerLocalSymbolProvider>(),
        debuggerSettings, textViews, this, textControls), s => s.LocalVariablesEditorAdornmentsEnabled);
      AddCalculator(lifetime, new ExpressionInRegionAdornmentCalculator(locks, solution, solution.GetComponent<IExpressionEvaluationInfoManager>(),
        debuggerSettings, textViews, this, evaluator, textControls), s => s.TrivialExpressionsEditorAdornmentsEnabled);
      AddCalculator(lifetime, new ReturnValuesAdornmentCalculator(locks, solution, debuggerSettings, textViews, tracker, this, textControls),
        s => s.ReturnValuesEditorAdornmentsEnabled);
      var bulbMenu = solution.GetComponent<BulbMenuComponent>();
      AddCalculator(lifetime, new LinqAdornmentCalculator(locks, solution, debuggerSettings, textViews, this, evaluator, textControls, bulbMenu,
        UpdateAdornmentsSignal), s => s.LinqDebugAdornmentsEnabled);
      AddCalculator(lifetime, new AI.ExceptionExplanationAdornmentCalculator(solution, locks));
      var currentCode = new PredictiveDebuggerContainer.CurrentCodeContainer();
      var factory = new PredictiveAdornmentFactory(lifetime, solution.GetComponent<ITheming>(), locks, solution, this, textViews, bulbMenu,
        UpdateAdornmentsSignal, currentCode, textControls, solution.GetComponent<ClrTypeElementPainter>());
      var predictiveDebugger = new PredictiveDebugger(solution, solution.GetComponent<CodeAnnotationsCache>(), locks, UpdateAdornmentsSignal,
        factory, currentCode);
      AddCalculator(lifetime, new PredictiveCalculator(lifetime, locks, evaluator, predictiveDebugger,
        solution.GetComponent<PredictiveButtonHighlighting>(), solution.GetComponent<IDocumentMarkupManager>(), ourLog,
        settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide)
          .GetValueProperty(lifetime, (DebuggerSettings s) => s.AsyncPredictiveDebuggerAdornments)));

      // The hints follow the frame that the debugger stops in.
      tracker.Value.CurrentStackFrame.Change.Advise(lifetime, frame =>
        OnStackFrameChanged(frame == null || envDte.Debugger?.CurrentStackFrame == null
          ? null
          : new FramePosition(envDte.Debugger.CurrentStackFrame, frame, CurrentFrame)));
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
      // Each editor that Visual Studio shows gets a container of hints in its view, the first time it is seen.
      foreach (var textControl in myTextControls.VisibleTextControls.Where(textControl => myEditors.All(entry => entry.Editor != textControl)))
        if (myTextViews.TryGetTextView(textControl.Id) is { } view)
          AddEditor(myLifetime, textControl, new DebugAdornmentsContainer(myLifetime, mySolution, textControl, view));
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
        var ranges = line.Select(pair => pair.node.GetDocumentRange()).ToList();
        var range = new DocumentRange(ranges[0].Document,
          new TextRange(ranges.Min(r => r.TextRange.StartOffset), ranges.Max(r => r.TextRange.EndOffset)));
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
