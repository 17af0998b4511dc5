using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Geometry;
using zxGs;

#nullable enable

namespace zaldaNia.Controls.Input {
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class LabelPositionHandler : IDragHandler, IPositionHandler {
    /// <summary>
    /// Cleared to null by Cleanup, so Label, Location and SetPosition need a new handler after a
    /// gesture ends.
    /// </summary>
    private ILabel _label;
    private bool useSnapping = true;
    private Visualization visualization = Visualization.Dummy;
    private readonly IList<LabelPositionHandler.LabelCandidate> candidates;
    /// <summary>
    /// The currently chosen candidate, created in InitializeDrag from the label's parameter and
    /// layout; later steps overwrite its fields in place and do not replace the object.
    /// </summary>
    private LabelPositionHandler.LabelCandidate? position;
    private CanvasControl? canvas;
    private InputModeEventArgsQueue<LabelPositionHandler.LabelCandidate>? candidateQueue;
    /// <summary>
    /// Copy of the label layout taken when the drag starts; dragged and snapped positions are
    /// computed as this center plus the pointer offset.
    /// </summary>
    private IMutableOrientedRectangle? initialLayout;
    private IInputModeContext? inputModeContext;
    private LabelSnapResultsProvider? snapResultsProvider;
    private IEnumerable<ISnapResult>? currentSnapResults;
    private ITransaction? transaction;
    private ILabelLayoutParameter? initialLayoutParameter;
    private SimpleLabel? dummyLabel;
    private ICanvasObject? dummyTemplateLabelInstaller;
    private ICanvasObject? labelCanvasObject;
    /// <summary>
    /// Saved visibility of the real label's canvas object, hidden in Dummy mode and restored when
    /// the drag finishes or is cancelled.
    /// </summary>
    private bool labelWasVisible;
    private bool initiallySelected;
    private static DataTemplate? defaultCandidateTemplate;
    private DataTemplate? candidateTemplate;
    /// <summary>
    /// Once set, GetIndicatorInstaller no longer looks the template up in the canvas resources; the
    /// getter sets it too.
    /// </summary>
    private bool candidateTemplateChanged;
    private static DataTemplate? defaultHighlightTemplate;
    private DataTemplate? highlightTemplate;
    private bool highlightTemplateChanged;

    public LabelPositionHandler([NotNull] ILabel label) {
      if (label == null) {
        throw new ArgumentNullException(nameof(label));
      }

      // The default templates are static, so they are read from the shared resource dictionary
      // only by the first instance and then shared by all.
      if (defaultCandidateTemplate == null) {
        defaultCandidateTemplate = ResourceFactory.LabelPositionHandlerResources["LabelPositionHandler.CandidateTemplate"] as DataTemplate;
      }
      if (defaultHighlightTemplate == null) {
        defaultHighlightTemplate = ResourceFactory.LabelPositionHandlerResources["LabelPositionHandler.HighlightTemplate"] as DataTemplate;
      }

      candidateTemplate = defaultCandidateTemplate;
      highlightTemplate = defaultHighlightTemplate;
      _label = label;
      candidates = new List<LabelPositionHandler.LabelCandidate>();
    }

    /// <summary>
    /// The <see cref="DataTemplate"/> of the visual template that is used for the label candidate indicators.
    /// </summary>
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public DataTemplate CandidateTemplate {
      get {
        candidateTemplateChanged = true;
        return candidateTemplate!;
      }
      set {
        candidateTemplate = value;
        candidateTemplateChanged = true;
      }
    }

    /// <summary>
    /// The <see cref="DataTemplate"/> of the visual template that is used for the highlighted label candidate indicators.
    /// </summary>
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public DataTemplate HighlightTemplate {
      get {
        highlightTemplateChanged = true;
        return highlightTemplate!;
      }
      set {
        highlightTemplate = value;
        highlightTemplateChanged = true;
      }
    }

    /// <summary>
    /// The resource key that is used to look up the <see cref="CandidateTemplate"/> in the resources of the canvas control.
    /// </summary>
    [NotNull, Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CandidateTemplateKey = new ComponentResourceKey(typeof(LabelPositionHandler), "CandidateTemplateKey");

    /// <summary>
    /// The resource key that is used to look up the <see cref="HighlightTemplate"/> in the resources of the canvas control.
    /// </summary>
    [NotNull, Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey HighlightTemplateKey = new ComponentResourceKey(typeof(LabelPositionHandler), "HighlightTemplateKey");

    /// <summary>
    /// Null before InitializeDrag and after Cleanup, because it reads the graph from the stored
    /// input mode context.
    /// </summary>
    [CanBeNull]
    protected IGraph? Graph => inputModeContext == null ? null : inputModeContext.GetGraph();

    [NotNull]
    protected ILabel Label => _label!;
    
    /// <summary>
    /// Reuses the drag logic without a context or start point, so the pointer point is taken as it
    /// is and the Ctrl check is skipped; position must already exist, which only InitializeDrag
    /// ensures.
    /// </summary>
    public virtual void SetPosition(PointD location) {
      SetLabelLocation(null, null, location);
      DoSetLabelLayoutParameter(_label!, position!.LabelLayoutParameter!);
    }

    /// <summary>
    /// The center of the label's current layout, not of the chosen candidate.
    /// </summary>
    public IPoint Location => (IPoint)_label.GetLayout().GetCenter();

    /// <summary>
    /// Must run before HandleMove, DragFinished or CancelDrag, since those read position,
    /// initialLayout and the queue created here.
    /// </summary>
    public virtual void InitializeDrag(IInputModeContext context) {
      canvas = context.CanvasControl;
      IModelItemCollector? draggedItems = context.Lookup<IModelItemCollector>();
      if (draggedItems != null) {
        draggedItems.Add(_label!);
      }

      inputModeContext = context;
      initialLayout = new OrientedRectangle(Label.GetLayout());
      InitializeSnapResultEventListening(context);

      // Candidates are collected only when some visualization is on; with Visualization.None the
      // list stays empty, and that alone makes NeedsFreeSizeCalculation true when snapping is
      // enabled.
      candidates.Clear();
      position = new LabelPositionHandler.LabelCandidate {
        LabelLayoutParameter = _label.LayoutParameter,
        UnrotatedBounds = new OrientedRectangle(_label.GetLayout())
      };
      if (visualization != Visualization.None) {
        ICanvasObjectGroup? inputModeGroup = canvas != null ? canvas.InputModeGroup : null;
        ICanvasObjectInstaller candidateIndicatorInstaller = GetIndicatorInstaller(context, false);
        ICanvasObjectInstaller highlightIndicatorInstaller = GetIndicatorInstaller(context, true);
        foreach (ILabelLayoutParameter candidate in GetCandidates(_label!)) {
          var candidateLocation = new LabelPositionHandler.LabelCandidate {
            LabelLayoutParameter = candidate,
            UnrotatedBounds = new OrientedRectangle(candidate.Model.GetGeometry(_label, candidate))
          };
          candidates.Add(candidateLocation);
        }
        candidateQueue = new InputModeEventArgsQueue<LabelPositionHandler.LabelCandidate> {
          CanvasControl = canvas,
          InputModeGroup = inputModeGroup,
          IndicatorInstaller = candidateIndicatorInstaller,
          HighlightIndicatorInstaller = highlightIndicatorInstaller
        };
        switch (visualization) {
          case Visualization.Ghost:
            // Ghost mode shows all candidates and passes the position object as the highlighted
            // item; SetLabelLocation updates that same object in place.
            candidateQueue.Enqueue(candidates, position);
            break;
          case Visualization.Dummy:
            SelectLabel(context);
            // Dummy mode removes the label's selection indicator, shows every candidate other than
            // the current one, hides the real label and adds an editable SimpleLabel copy to the
            // input mode group as the preview.
            candidateQueue.Enqueue(candidates.Where(IsToBeCleared), null);

            labelCanvasObject = inputModeContext.CanvasControl is GraphControl graphControl
                                  ? graphControl.GraphModelManager.GetCanvasObject(_label)
                                  : null;
            if (labelCanvasObject != null) {
              labelWasVisible = labelCanvasObject.Visible;
              labelCanvasObject.Visible = false;
            }

            dummyLabel = new SimpleLabel(_label.Owner, _label.Text, _label.LayoutParameter) {
              Style = _label.Style,
              PreferredSize = _label.PreferredSize,
              Tag = _label.Tag
            };

            if (inputModeGroup != null) {
              dummyTemplateLabelInstaller = inputModeGroup.AddChild(dummyLabel, new LabelDescriptor(null));
            }

            break;
          case Visualization.Live:
            SelectLabel(context);
            // Live mode edits the real label during the move, so its starting parameter is saved
            // for CancelDrag and the edits are grouped in one undo transaction that DragFinished
            // commits and CancelDrag aborts.
            candidateQueue.Enqueue(candidates.Where(IsNotSameAsPosition), null);
            initialLayoutParameter = _label.LayoutParameter;
            IUndoSupport? undoSupport = Graph.GetUndoSupport();
            if (undoSupport != null) {
              transaction = undoSupport.BeginTransaction("SetLabelLayoutParameter.UndoName".GetString(), "SetLabelLayoutParameter.RedoName".GetString());
            }

            break;
        }
      }
    }

    /// <summary>
    /// Looks up the selection indicator manager from the context, falling back to the
    /// GraphControl's own, records whether the label was selected and removes its indicator while
    /// the drag runs.
    /// </summary>
    private void SelectLabel(IInputModeContext context) {
      ISelectionIndicatorManager<IModelItem>? selectionIndicatorManager = context.Lookup<ISelectionIndicatorManager<IModelItem>>();
      if (selectionIndicatorManager == null) {
        var graphControl = context.CanvasControl as GraphControl;
        if (graphControl != null) {
          selectionIndicatorManager = graphControl.SelectionIndicatorManager;
        }
      }

      if (selectionIndicatorManager != null) {
        initiallySelected = selectionIndicatorManager.Selection.IsSelected(_label);
        if (initiallySelected) {
          selectionIndicatorManager.RemoveSelection(_label);
        }
      } else {
        initiallySelected = false;
      }
    }

    /// <summary>
    /// Puts back the selection indicator only if SelectLabel found the label selected.
    /// </summary>
    private void UndoSelectLabel(IInputModeContext context) {
      ISelectionIndicatorManager<IModelItem>? selectionIndicatorManager = context.Lookup<ISelectionIndicatorManager<IModelItem>>();
      if (selectionIndicatorManager == null) {
        var graphControl = context.CanvasControl as GraphControl;
        if (graphControl != null) {
          selectionIndicatorManager = graphControl.SelectionIndicatorManager;
        }
      }

      if (selectionIndicatorManager != null && initiallySelected) {
        selectionIndicatorManager.AddSelection(_label!);
      }
    }

    /// <summary>
    /// Returns early unless a snap input mode is present, listens to snap events and accepts labels
    /// of this label's owner kind (node, edge or port), and unless the label offers a
    /// LabelSnapResultsProvider; otherwise it subscribes to both snap events, which
    /// CleanupSnapResultEventListening removes.
    /// </summary>
    private void InitializeSnapResultEventListening(IInputModeContext context) {
      ISnapResultProviderInputMode? snapContextInputMode = context.Lookup<ISnapResultProviderInputMode>();
      if (snapContextInputMode == null || !snapContextInputMode.ShouldListenToSnapResultsEvent || (Label.Owner is zaldaNia.Graph.INode && !snapContextInputMode.ShouldListenToLabelsOfNodes ||
                                                                                                   (Label.Owner is IEdge && !snapContextInputMode.ShouldListenToLabelsOfEdges ||
                                                                                                    _label.Owner is IPort && !snapContextInputMode.ShouldListenToLabelsOfPorts))) {
        return;
      }

      snapResultsProvider = _label.Lookup<LabelSnapResultsProvider>();
      if (snapResultsProvider == null) {
        return;
      }

      currentSnapResults = null;
      snapContextInputMode.SnapResultChanged += SnapContextInputModeOnSnapResultChanged;
      snapContextInputMode.SelectedSnapResultsUpdated += SnapContextInputModeOnSelectedSnapResultsUpdated;
      snapResultsProvider.InitializeDrag(snapContextInputMode, context, Label);
    }

    /// <summary>
    /// Stores the snap results the input mode selected, which GetLabelLocation and FreeSizeLocation
    /// read on the next move.
    /// </summary>
    private void SnapContextInputModeOnSelectedSnapResultsUpdated(object sender, SelectedSnapResultsEventArgs ssrea) {
      currentSnapResults = ssrea.SelectedResults;
    }

    [NotNull]
    protected virtual IEnumerable<ILabelLayoutParameter> GetCandidates([NotNull] ILabel label) {
      IMultiplexingLabelModelParameterInfo? multiplexingInfo = label.Lookup(typeof(IMultiplexingLabelModelParameterInfo)) as IMultiplexingLabelModelParameterInfo;
      if (multiplexingInfo != null) {
        return multiplexingInfo.GetAllCandidates(label, label.LayoutParameter.Model);
      }

      return Enumerable.Empty<ILabelLayoutParameter>();
    }

    [NotNull]
    protected virtual ICanvasObjectInstaller GetIndicatorInstaller([NotNull] IInputModeContext context, bool highlight) {
      if (!highlightTemplateChanged && context.CanvasControl != null) {
        HighlightTemplate = context.CanvasControl.TryFindResource(HighlightTemplateKey) as DataTemplate ?? defaultHighlightTemplate!;
      }

      if (!candidateTemplateChanged && context.CanvasControl != null) {
        CandidateTemplate = context.CanvasControl.TryFindResource(CandidateTemplateKey) as DataTemplate ?? defaultCandidateTemplate!;
      }

      return new OrientedRectangleIndicatorInstaller(highlight ? HighlightTemplate : CandidateTemplate,
        candidate => ((LabelPositionHandler.LabelCandidate)candidate).UnrotatedBounds!);
    }

    /// <summary>
    /// Writes through the graph so the change takes part in undo support; does nothing when no
    /// graph is reachable.
    /// </summary>
    protected virtual void DoSetLabelLayoutParameter([NotNull] ILabel label, [NotNull] ILabelLayoutParameter layoutParameter) {
      if (Graph != null) {
        Graph.SetLabelLayoutParameter(label, layoutParameter);
      }
    }

    /// <summary>
    /// Live mode writes the new parameter to the graph on every move, while Dummy mode only moves
    /// the copy; in both modes the indicator of the chosen candidate is dequeued and the others
    /// stay.
    /// </summary>
    public virtual void HandleMove(IInputModeContext context, PointD originalLocation, PointD newLocation) {
      if (visualization == Visualization.None) {
        return;
      }

      SetLabelLocation(context, originalLocation, newLocation);
      if (visualization == Visualization.Live) {
        if (Graph != null) {
          Graph.SetLabelLayoutParameter(_label, position!.LabelLayoutParameter);
        }

        candidateQueue!.Dequeue(candidates.Where(IsNoPosition));
      } else if (visualization == Visualization.Dummy && dummyLabel != null) {
        dummyLabel!.LayoutParameter = position!.LabelLayoutParameter;

        candidateQueue!.Dequeue(candidates.Where(c => c.LabelLayoutParameter != position.LabelLayoutParameter));
      }
    }

    /// <summary>
    /// Does nothing when no location is found or the parameter is unchanged; otherwise it copies
    /// the new parameter and bounds into the existing position object.
    /// </summary>
    private void SetLabelLocation([CanBeNull] IInputModeContext? context, [CanBeNull] PointD? originalLocation, PointD newLocation) {
      LabelPositionHandler.LabelCandidate? newPosition = GetLabelLocation(context, originalLocation, newLocation);
      if (newPosition == null || newPosition.LabelLayoutParameter == position!.LabelLayoutParameter) {
        return;
      }

      position.LabelLayoutParameter = newPosition.LabelLayoutParameter;
      position.UnrotatedBounds!.SetWithoutApplyPostEvent(newPosition.UnrotatedBounds!);
    }

    /// <summary>
    /// With a start point the free placement uses the initial center moved by the drag delta:
    /// center (100,100), pointer from (110,105) to (130,125) gives (120,120). The candidate search
    /// below uses the raw pointer point.
    /// </summary>
    private LabelPositionHandler.LabelCandidate? GetLabelLocation([CanBeNull] IInputModeContext? context, [CanBeNull] PointD? originalLocation, PointD newLocation) {
      PointD actualLocation = originalLocation.HasValue ? initialLayout!.GetCenter() + newLocation - originalLocation.Value : newLocation;
      if (NeedsFreeSizeCalculation(context)) {
        var freeSizeLabelModel = Label.Lookup(typeof(IFreeLabelModel)) as IFreeLabelModel;
        if (freeSizeLabelModel != null) {
          return FreeSizeLocation(freeSizeLabelModel, actualLocation);
        }
      }

      LabelPositionHandler.LabelCandidate? info = GetSnapResultBestSuggestion();
      if (info != null) {
        return info;
      }

      // Picks the candidate with the smallest weighted squared distance; when several tie, the
      // first one in the list wins, and an empty list gives null.
      var bestIndex = -1;
      var minDistance = double.MaxValue;
      var current = 0;
      foreach (LabelPositionHandler.LabelCandidate candidate in candidates) {
        double distance = GetCornerDistanceSquared(candidate.UnrotatedBounds!, newLocation);
        if (distance < minDistance) {
          minDistance = distance;
          bestIndex = current;
        }

        current++;
      }

      if (bestIndex < 0) {
        return null;
      }

      return candidates[bestIndex];
    }

    [NotNull]
    private LabelPositionHandler.LabelCandidate FreeSizeLocation([NotNull] IFreeLabelModel flm, PointD location) {
      double width = _label.PreferredSize.Width;
      double height = _label.PreferredSize.Height;
      double angle = position!.UnrotatedBounds!.UpX;
      double upY = position!.UnrotatedBounds!.UpY;
      var llb = new OrientedRectangle(0, 0, width, height, angle, upY);
      llb.SetCenter(location);
      var freeNodeLabelModel = flm as zaldaNia.Graph.LabelModels.FreeNodeLabelModel;
      PointD? snapLocation = GetBestSnapResultLocation(currentSnapResults, Label);
      ILabelLayoutParameter newLlp = freeNodeLabelModel != null && snapLocation.HasValue
                                        ? freeNodeLabelModel.GetSnappedParameter(((zaldaNia.Graph.INode)Label.Owner).Layout.ToRectD(), llb, snapLocation.Value)
                                        : flm.GetInitialLabelLayoutParameter(_label, _label.LayoutParameter.Model, llb);
      var bestSuggestionPosition = new LabelPositionHandler.LabelCandidate {
        LabelLayoutParameter = newLlp,
        UnrotatedBounds = new OrientedRectangle(_label.LayoutParameter.Model.GetGeometry(_label, newLlp))
      };

      return bestSuggestionPosition;
    }

    private void CleanupCandidateQueue() {
      if (candidateQueue != null) {
        candidateQueue.Cleanup();
      }
    }

    /// <summary>
    /// Gives the snap provider a proposed layout: the initial size and center moved by the snap
    /// delta, turned like the current position.
    /// </summary>
    private void SnapContextInputModeOnSnapResultChanged(object sender, SnapResultChangedEventArgs sne) {
      IOrientedRectangle suggestedLayout = GetSuggestedLayout(initialLayout!, sne.Delta, position!.UnrotatedBounds!);
      snapResultsProvider!.CollectSnapResults((ISnapResultProviderInputMode)sender, sne, suggestedLayout, Label);
    }

    [NotNull]
    private static IOrientedRectangle GetSuggestedLayout(IOrientedRectangle layout, PointD delta, IOrientedRectangle orientation) {
      var suggestedLayout = new OrientedRectangle(0, 0, layout.Width, layout.Height, orientation.UpX, orientation.UpY);
      suggestedLayout.SetCenter(layout.GetCenter() + delta);
      return suggestedLayout;
    }

    /// <summary>
    /// The first LabelParameterSnapResult among the selected results wins; results of other kinds
    /// are skipped.
    /// </summary>
    private LabelPositionHandler.LabelCandidate? GetSnapResultBestSuggestion() {
      if (currentSnapResults == null || !currentSnapResults.Any()) {
        return null;
      }

      foreach (ISnapResult snapResult in currentSnapResults) {
        var snapResultLocationSnapResult = snapResult as LabelParameterSnapResult;
        if (snapResultLocationSnapResult != null) {
          ILabelLayoutParameter flp = snapResultLocationSnapResult.Parameter;
          var c = new LabelPositionHandler.LabelCandidate {
            LabelLayoutParameter = flp,
            UnrotatedBounds = new OrientedRectangle(flp.Model.GetGeometry(Label, flp))
          };

          return c;
        }
      }

      return null;
    }

    [return: CanBeNull]
    private static PointD? GetBestSnapResultLocation([CanBeNull] IEnumerable<ISnapResult>? currentSnapResults, ILabel label) {
      if (currentSnapResults == null) {
        return null;
      }

      var snapLineX = double.NaN;
      var snapLineY = double.NaN;
      PointD? fallback = null;
      foreach (ISnapResult snapResult in currentSnapResults) {
        var con = snapResult as LabelSnapResult;
        if (con != null && con.LabelBeingSnapped == label) {
          var snapLine = con.SnapLine as OrthogonalSnapLine;
          if (snapLine != null) {
            if (snapLine.Orientation == OrthogonalSnapLineOrientation.Horizontal) {
              snapLineY = con.Feedback.Y;
            } else {
              snapLineX = con.Feedback.X;
            }

            fallback = con.Feedback;
          } else {
            return con.Feedback;
          }

          if (!(double.IsNaN(snapLineX) || double.IsNaN(snapLineY))) {
            return new PointD(snapLineX, snapLineY);
          }
        }
      }

      return fallback;
    }

    /// <summary>
    /// True only when snapping is on and either there are no candidates or the last mouse or touch
    /// event had Ctrl held.
    /// </summary>
    protected virtual bool NeedsFreeSizeCalculation([CanBeNull] IInputModeContext? context) {
      return useSnapping && (candidates.Count == 0 || context != null && context!.CanvasControl != null && (GetModifiers(context) & ModifierKeys.Control) == ModifierKeys.Control);
    }

    /// <summary>
    /// Other event types report no modifiers.
    /// </summary>
    private static ModifierKeys GetModifiers(IInputModeContext context) {
      EventArgs lastEventArgs = context.CanvasControl.LastEventArgs;
      if (lastEventArgs is Mouse2DEventArgs mouseEventArgs) {
        return mouseEventArgs.Modifiers;
      }
      if (lastEventArgs is Touch2DEventArgs touchEventArgs) {
        return touchEventArgs.Modifiers;
      }
      return ModifierKeys.None;
    }

    public virtual void CancelDrag(IInputModeContext context, PointD originalLocation) {
      CleanupCandidateQueue();
      if (dummyTemplateLabelInstaller != null) {
        dummyTemplateLabelInstaller.Remove();
      }
      if (visualization == Visualization.Dummy) {
        UndoSelectLabel(context);
        if (labelCanvasObject != null) {
          labelCanvasObject!.Visible = labelWasVisible;
        }
      } else if (visualization == Visualization.Live) {
        UndoSelectLabel(context);
        if (Graph != null) {
          Graph.SetLabelLayoutParameter(_label, initialLayoutParameter!);
        }

        if (transaction != null) {
          transaction.Abort();
        }
      }

      Cleanup();
    }

    /// <summary>
    /// Resolves the final position first, restores the preview state, then writes the parameter
    /// before committing, so the final write belongs to the Live transaction.
    /// </summary>
    public virtual void DragFinished(IInputModeContext context, PointD originalLocation, PointD newLocation) {
      SetLabelLocation(context, originalLocation, newLocation);
      CleanupCandidateQueue();
      if (dummyTemplateLabelInstaller != null) {
        dummyTemplateLabelInstaller.Remove();
      }
      if (visualization == Visualization.Dummy) {
        UndoSelectLabel(context);
        if (labelCanvasObject != null) {
          labelCanvasObject!.Visible = labelWasVisible;
        }
      } else if (visualization == Visualization.Live) {
        UndoSelectLabel(context);
      }

      DoSetLabelLayoutParameter(_label, position!.LabelLayoutParameter!);

      if (transaction != null) {
        transaction.Commit();
      }

      Cleanup();
    }

    /// <summary>
    /// Ends the gesture: unsubscribes snap events while inputModeContext is still set, then drops
    /// all per-gesture references; clearing inputModeContext lets Visualization be changed again.
    /// </summary>
    private void Cleanup() {
      CleanupSnapResultEventListening();
      _label = null!;
      initialLayout = null;
      initialLayoutParameter = null;
      canvas = null;
      inputModeContext = null;
      transaction = null;
      dummyLabel = null;
      dummyTemplateLabelInstaller = null;
      labelCanvasObject = null;
    }

    private void CleanupSnapResultEventListening() {
      ISnapResultProviderInputMode? snapContextInputMode = inputModeContext != null ? inputModeContext.Lookup<ISnapResultProviderInputMode>() : null;
      if (snapContextInputMode != null) {
        snapContextInputMode.SnapResultChanged -= SnapContextInputModeOnSnapResultChanged;
        snapContextInputMode.SelectedSnapResultsUpdated -= SnapContextInputModeOnSelectedSnapResultsUpdated;
      }

      initialLayout = null;
      snapResultsProvider = null;
      currentSnapResults = null;
    }

    /// <summary>
    /// Selects the candidates other than the current position.
    /// </summary>
    private bool IsToBeCleared(LabelPositionHandler.LabelCandidate candidate) {
      return candidate.LabelLayoutParameter != position!.LabelLayoutParameter;
    }

    private bool IsNotSameAsPosition(LabelPositionHandler.LabelCandidate candidate) {
      return candidate.LabelLayoutParameter != position!.LabelLayoutParameter;
    }

    private bool IsNoPosition(LabelPositionHandler.LabelCandidate candidate) {
      return candidate.LabelLayoutParameter != position!.LabelLayoutParameter;
    }

    /// <summary>
    /// Pairs a layout parameter with the geometry the label model computes for it; the indicator
    /// installer reads UnrotatedBounds.
    /// </summary>
    internal class LabelCandidate {
      internal OrientedRectangle? UnrotatedBounds { get; set; }
      internal ILabelLayoutParameter? LabelLayoutParameter { get; set; }
    }

    [DefaultValue(true)]
    public bool UseSnapping {
      get { return useSnapping; }
      set { useSnapping = value; }
    }

    [DefaultValue(Visualization.Dummy)]
    public Visualization Visualization {
      get { return visualization; }
      // Throws between InitializeDrag and the end of the gesture, since the drag state was built
      // for the previous mode.
      set {
        if (inputModeContext != null) {
          throw new InvalidOperationException("The preview policy cannot be changed during a gesture.");
        }

        visualization = value;
      }
    }

    /// <summary>
    /// Measures to the rectangle's center and divides by 100 when the point lies inside, so a
    /// containing candidate with center 5 units away (25 becomes 0.25) beats an outside one 2 units
    /// away (4).
    /// </summary>
    protected virtual double GetCornerDistanceSquared([NotNull] IOrientedRectangle rectangle, PointD location) {
      PointD labelCenter = rectangle.GetCenter();
      if (rectangle.Contains(location, 0)) {
        return (labelCenter - location).SquaredVectorLength * 0.01;
      }

      return (labelCenter - location).SquaredVectorLength;
    }
  }
}
