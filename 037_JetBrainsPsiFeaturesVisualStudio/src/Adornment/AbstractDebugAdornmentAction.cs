/*
 * Provides click handlers that open a debugger data tip for a syntax node shown as an adornment.
 * Action resolves the node pointer, builds a tree model from it through the supplied generator,
 * finds a visible editor showing the node's document and opens a data tip placed at the clicked
 * element. Subclasses only choose which data tip to create: a plain debug tip, or a predictive tip
 * that also receives the node's source text. On the paths where no tip is shown, the model is
 * disposed before returning.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.UI.Extensions;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment
{
  /// <summary>
  /// TTreeModel must be disposable because Action disposes the model whenever it does not pass it
  /// on to a data tip.
  /// </summary>
  public abstract class AbstractDebugAdornmentAction<TTreeModel, TDataTip, TDescriptor>
    where TTreeModel : ITreeModelAdapter, IDisposable
    where TDataTip : DataTip<TTreeModel, TDescriptor>
    where TDescriptor : AsyncLiveTreeModelBrowserDescriptor
  {
    [NotNull]
    private readonly ITreeNodePointer<ITreeNode> myNodePointer;
    [NotNull]
    private readonly Func<ITreeNode, TTreeModel> myModelGenerator;
    [NotNull]
    protected readonly ISolution Solution;
    [NotNull]
    protected readonly IEventProvider DebugVisualizer;
    [NotNull]
    protected readonly MapTextControlIdsToTextViews TmpTextControlBackendFrontendMapping;
    [NotNull]
    private readonly ITextControlManager myTextControlManager;

    /// <summary>
    /// Passed to ShowDataTip, so every tip opened by this action is bound to this lifetime.
    /// </summary>
    private readonly Lifetime myLifetime;

    public AbstractDebugAdornmentAction(Lifetime lifetime,
      [NotNull] ITreeNodePointer<ITreeNode> nodeGenerator, [NotNull] Func<ITreeNode, TTreeModel> modelGenerator,
      [NotNull] ISolution solution, [NotNull] IEventProvider debugVisualizer,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping,
      [NotNull] ITextControlManager textControlManager)
    {
      myNodePointer = nodeGenerator;
      myModelGenerator = modelGenerator;
      Solution = solution;
      DebugVisualizer = debugVisualizer;
      TmpTextControlBackendFrontendMapping = tmpTextControlBackendFrontendMapping;
      myTextControlManager = textControlManager;
      myLifetime = lifetime;
    }

    /// <summary>
    /// Called with the UI element that was clicked; its screen bounds decide where the tip appears.
    /// </summary>
    public void Action(UIElement anchor)
    {
      var node = myNodePointer.GetTreeNode();
      var model = myModelGenerator(node);

      // A tip is shown only when the model has a root and the node still resolves and is valid; in
      // every other case control falls through to the dispose at the end.
      if (model.RootNode != null && node != null && node.IsValid())
      {
        // If the node's document is not open in any visible editor, nothing is shown and the model
        // is disposed.
        var textControl = FindTextControl(node.GetDocumentRange().Document);
        if (textControl == null)
        {
          model.Dispose();
          return;
        }

        // Screen pixel bounds place the tip next to the adornment rather than in editor
        // coordinates.
        var bounds = anchor.GetElementBoundsInScreenPixels();

        var dataTip = CreateDataTip(node);

        // The method returns here without disposing the model once it has been passed to
        // ShowDataTip.
        dataTip.ShowDataTip(myLifetime, model, textControl, bounds, false, node);
        return;
      }

      model.Dispose();
    }

    /// <summary>
    /// Linear scan of the visible editors comparing documents by equality; the first match wins and
    /// null means the document is not visible.
    /// </summary>
    private ITextControl FindTextControl(IDocument document)
    {
      foreach (var textControl in myTextControlManager.VisibleTextControls)
      {
        if (textControl.Document == document)
          return textControl;
      }

      return null;
    }

    /// <summary>
    /// Called only after the node has been checked as valid and an editor has been found.
    /// </summary>
    protected abstract TDataTip CreateDataTip(ITreeNode treeNode);
  }

  internal class DebugAdornmentAction :
    AbstractDebugAdornmentAction<DebugDataTipDescriptor.DebugDataTipTreeModel, DebugDataTip,
      DebugDataTipDescriptor>
  {
    public DebugAdornmentAction(Lifetime lifetime,
      [NotNull] ITreeNodePointer<ITreeNode> nodeGenerator,
      [NotNull] Func<ITreeNode, DebugDataTipDescriptor.DebugDataTipTreeModel> modelGenerator,
      [NotNull] ISolution solution,
      [NotNull] IEventProvider debugVisualizer,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping,
      ITextControlManager textControlManager) : base(lifetime, nodeGenerator,
      modelGenerator, solution, debugVisualizer, tmpTextControlBackendFrontendMapping, textControlManager)
    {
    }

    /// <summary>
    /// The node is not used; the debug tip is built only from the solution-level services.
    /// </summary>
    protected override DebugDataTip CreateDataTip(ITreeNode treeNode)
    {
      return new DebugDataTip(Solution, DebugVisualizer, TmpTextControlBackendFrontendMapping);
    }
  }

  internal class PredictiveAdornmentAction :
    AbstractDebugAdornmentAction<Predictive.PredictiveDataTipTreeModel, PredictiveDataTip,
      Predictive.PredictiveDataTipDescriptor>
  {
    public PredictiveAdornmentAction(Lifetime lifetime,
      [NotNull] ITreeNodePointer<ITreeNode> nodeGenerator,
      [NotNull] Func<ITreeNode, Predictive.PredictiveDataTipTreeModel> modelGenerator,
      [NotNull] ISolution solution,
      [NotNull] IEventProvider debugVisualizer,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping,
      ITextControlManager textControlManager) : base(lifetime, nodeGenerator,
      modelGenerator, solution, debugVisualizer, tmpTextControlBackendFrontendMapping, textControlManager)
    {
    }

    protected override PredictiveDataTip CreateDataTip(ITreeNode treeNode)
    {
      // The node's source text is handed to the predictive tip as its reference text.
      var referenceText = treeNode.GetText();

      return new PredictiveDataTip(Solution, referenceText, DebugVisualizer, TmpTextControlBackendFrontendMapping);
    }
  }
}
