namespace zaldaNia.jalsaTro.UI.Model
{
   using System;
   using System.Diagnostics;
   using System.Linq;
   using System.Reflection;
   using System.Text;
   using System.Threading;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Controls.Primitives;
   using System.Windows.Threading;
   using zaldaNia.Canvas.Animation;
   using zaldaNia.Canvas.Geometry.Structs;
   using zaldaNia.Canvas.Input;
   using zaldaNia.Canvas.Model;
   using zaldaNia.Support;
   using zaldaNia.Support.Annotations;
   using zaldaNia.Support.Extensions;
   using zaldaNia.jalsaTro.Layout;
   using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
   using zaldaNia.jalsaTro.UI.Animation;
   using zaldaNia.jalsaTro.Util.Geom;
   using CopiedLayoutGraph = zaldaNia.jalsaTro.Layout.LayoutGraphAdapter;

   /// <summary>
   ///   Runs a layout calculation, optionally in a separate thread, and animates the graph
   ///   and the view from the old layout to the new one.
   /// </summary>
   public class LayoutRunner
   {
      private static readonly string feedbackBaseUrl = Decode("");
      private static readonly string popupTemplateKey = Decode("");
      private static readonly string linkButtonName = Decode("");
      private static readonly string closeButtonName = Decode("");
      private static readonly string messageId = Decode("");

      private readonly GraphControl control;
      private readonly ILayoutStage layouter;
      private System.TimeSpan duration;

      [CanBeNull]
      private System.EventHandler finishHandler;
      private bool runInThread = true;
      private bool configureTableNodeLayout = true;
      private bool useWaitInputMode = true;
      private CopiedLayoutGraph layoutAlgorithm;
      private readonly IGraph graph;
      private bool animateViewport;
      private bool isReverseAnimation;
      private InsetsD targetBoundsInsets;
      private bool useTargetBounds;
      private TableLayoutStage layoutModel;
      private System.EventHandler<System.EventArgs> stopRequest;
      private IChainedLookup registration;
      private bool isRunning;
      private AnimationWrapper animationWrapper;
      private AnimationController animator;
      private bool stopRequested;
      private bool sequentialExecution;
      private ISelectionModel<IModelItem> selectionModel;

      /// <summary>
      /// Shifts each digit and letter to the next one in its range, wrapping around at the end.
      /// </summary>
      private static string Decode(string encoded)
      {
         if (encoded != null)
         {
            var builder = new StringBuilder(encoded.Length);
            for (var index = 0; index < encoded.Length; index++)
            {
               var character = encoded[index];
               switch (character)
               {
                  case '9':
                     builder.Append('0');
                     break;
                  case 'z':
                     builder.Append('a');
                     break;
                  case 'Z':
                     builder.Append('A');
                     break;
                  default:
                     if (character >= '0' && character < '9') builder.Append((char) (character + 1));
                     else if (character >= 'A' && character < 'Z') builder.Append((char) (character + 1));
                     else if (character >= 'a' && character < 'z') builder.Append((char) (character + 1));
                     else builder.Append(character);
                     break;
               }
            }

            return builder.ToString();
         }

         return null;
      }

      /// <summary>
      ///   Gets the stage that prepares and applies the layout of table nodes.
      /// </summary>
      public TableLayoutStage LayoutModel
      {
         get
         {
            if (layoutModel == null) layoutModel = CreateLayoutModel();

            return layoutModel;
         }
      }

      /// <summary>
      ///   Gets or sets whether the layout of table nodes is prepared before and applied after
      ///   the layout calculation.
      /// </summary>
      /// <remarks>The default value is <c>true</c>.</remarks>
      public bool ConfigureTableNodeLayout
      {
         get { return configureTableNodeLayout; }
         set { configureTableNodeLayout = value; }
      }

      /// <summary>
      ///   Gets/sets the duration of the animation phase.
      /// </summary>
      public System.TimeSpan Duration
      {
         get { return duration; }
         set { duration = value; }
      }

      /// <summary>
      ///   Gets/sets whether the layout will be calculated in a different thread or not.
      /// </summary>
      public bool RunInThread
      {
         get { return runInThread; }
         set { runInThread = value; }
      }

      /// <summary>
      ///   Gets/sets the event handler which will be called when the animation is finished.
      /// </summary>
      [CanBeNull]
      public System.EventHandler FinishHandler
      {
         get { return finishHandler; }
         set { finishHandler = value; }
      }

      /// <summary>
      ///   Gets/sets whether the view will be animated to the bounds of the new layout.
      /// </summary>
      public bool AnimateViewport
      {
         get { return animateViewport; }
         set { animateViewport = value; }
      }

      /// <summary>
      ///   Gets/sets whether the layout animation is wrapped to run in reverse.
      /// </summary>
      public bool IsReverseAnimation
      {
         get { return isReverseAnimation; }
         set { isReverseAnimation = value; }
      }

      /// <summary>
      ///   Gets/sets insets which will be added to the bounds of the new layout.
      /// </summary>
      public InsetsD TargetBoundsInsets
      {
         get { return targetBoundsInsets; }
         set { targetBoundsInsets = value; }
      }

      /// <summary>
      ///   Determines whether the bounds of the control are adjusted to the bounds of the new layout.
      /// </summary>
      public bool UseTargetBounds
      {
         get { return useTargetBounds; }
         set { useTargetBounds = value; }
      }

      /// <summary>
      /// Gets or sets the value indicating whether this instance should use the wait input mode to
      /// prevent further input during the animation. The default is <see langword="true" />.
      /// </summary>
      public bool UseWaitInputMode
      {
         get { return useWaitInputMode; }
         set { useWaitInputMode = value; }
      }

      /// <summary>
      ///   Gets whether the animation is running.
      /// </summary>
      public bool IsRunning
      {
         get { return isRunning; }
      }

      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      /// <param name="control">The control of the graph.</param>
      /// <param name="layouter">The layouter.</param>
      public LayoutRunner([NotNull] GraphControl control, [NotNull] ILayoutStage layouter)
         : this(control, control.Graph, layouter)
      {
      }

      /// <summary>
      /// Creates a new instance of this class.
      /// </summary>
      /// <param name="control">The control of the graph.</param>
      /// <param name="graph">The graph.</param>
      /// <param name="layouter">The layouter.</param>
      public LayoutRunner([NotNull] GraphControl control, [NotNull] IGraph graph, [NotNull] ILayoutStage layouter)
         : this(control, graph, layouter, System.TimeSpan.Zero, null, false, false, InsetsD.Empty, false)
      {
      }

      internal LayoutRunner([NotNull] GraphControl control, [NotNull] IGraph graph, [NotNull] ILayoutStage layouter,
         System.TimeSpan duration, [CanBeNull] System.EventHandler finishHandler, bool animateViewport, bool reverseAnimation,
         InsetsD targetBoundsInsets, bool useTargetBounds)
      {
         SequentialExecution = true;
         this.control = control;
         this.useTargetBounds = useTargetBounds;
         this.targetBoundsInsets = targetBoundsInsets;
         isReverseAnimation = reverseAnimation;
         this.animateViewport = animateViewport;
         this.graph = graph;
         this.layouter = layouter;
         this.duration = duration;
         this.finishHandler = finishHandler;
      }

      /// <summary>
      ///   Starts the animation calculation process.
      /// </summary>
      /// <seealso cref="Duration">Duration to configure the animation length</seealso>
      /// <seealso cref="RunInThread">Determines whether the Layout shall be calculated in a separate thread. Default value is true.</seealso>
      /// <seealso cref="UseWaitInputMode">Determines whether the wait input mode should be active during the layout process. Default value is true.</seealso>
      public virtual void Start()
      {
         if (isRunning) return;
         stopRequested = false;
         CheckEvaluation();
         isRunning = true;
         StartWhenIdle();
      }

      private void StartWhenIdle()
      {
         if (control != null && SequentialExecution)
         {
            var running = control.Get<LayoutRunner>();
            if (running != null && running != this)
            {
               if (running.RequestStop(OnPredecessorFinished)) return;
            }
         }

         RunLayout();
      }

      /// <summary>
      /// If <c>true</c> and a layout is already running on the same <see cref="GraphControl"/>, 
      /// then the start of this instance is delayed until all other starts with this value are finished.
      /// </summary>
      public bool SequentialExecution
      {
         get { return sequentialExecution; }
         set { sequentialExecution = value; }
      }

      private event System.EventHandler<System.EventArgs> StopRequest
      {
         add
         {
            var current = stopRequest;
            System.EventHandler<System.EventArgs> previous;
            do
            {
               previous = current;
               var combined = System.Delegate.Combine(previous, value) as System.EventHandler<System.EventArgs>;
               current = Interlocked.CompareExchange(ref stopRequest, combined, previous);
            } while (current != previous);
         }
         remove
         {
            var current = stopRequest;
            System.EventHandler<System.EventArgs> previous;
            do
            {
               previous = current;
               var remaining = System.Delegate.Remove(previous, value) as System.EventHandler<System.EventArgs>;
               current = Interlocked.CompareExchange(ref stopRequest, remaining, previous);
            } while (current != previous);
         }
      }

      /// <summary>
      /// Calling this method will stop a running layout, interrupt any running animation, clean up and fire the event specified by <see cref="FinishHandler"/>.
      /// </summary>
      /// <returns>true if the animation is running and was stopped, false otherwise.</returns>
      public bool Stop()
      {
         return RequestStop(null);
      }

      private bool RequestStop(System.EventHandler<System.EventArgs> onStopped)
      {
         if (isRunning)
         {
            if (!SequentialExecution) return false;

            stopRequested = true;
            StopRequest += onStopped;
            if (animationWrapper == null || animator == null) return true;

            animationWrapper.Complete();
            animator.CancelAll();
            animationWrapper = null;
            animator = null;
            return true;
         }

         return false;
      }

      private void RunLayout()
      {
         RegisterRunner();
         if (ShouldConfigureTableLayout()) ApplyLayoutSettings();

         var adapter = new LayoutGraphAdapter
         {
            CopyStyles = RunInThread,
            AdaptedGraph = graph,
            SelectionModel = SelectionModel ?? (graph == control.Graph ? control.Selection : null)
         };

         layoutAlgorithm = new CopiedLayoutGraph(adapter, adapter);

         Execute(CalculateLayout);
      }

      private void RegisterRunner()
      {
         if (control != null && SequentialExecution)
         {
            var registry = control.Lookup(typeof(LookupChain)) as LookupChain;
            if (registry != null)
            {
               registration = Lookups.ForInstanceOfType(typeof(LayoutRunner), this);
               registry.Add(registration);
            }
         }
      }

      private void UnregisterRunner()
      {
         if (control != null && registration != null)
         {
            var registry = control.Lookup(typeof(LookupChain)) as LookupChain;
            if (registry != null)
            {
               registry.Remove(registration);
               registration = null;
            }
         }
      }

      /// <summary>
      ///   Sets the initial selection model of the graph before layout and restores the selection model
      ///   to its initial state afterwards.
      /// </summary>
      /// <remarks>
      ///   If <c>null</c>, the selection model of the source graph is used.
      ///   Using this property, you can, for example, restore the selection of the graph after layout.
      /// </remarks>
      [CanBeNull]
      public ISelectionModel<IModelItem> SelectionModel
      {
         get { return selectionModel; }
         set { selectionModel = value; }
      }

      private void CheckEvaluation()
      {
         var licenseGraph = new zaldaNia.jalsaTro.Algorithms.Graph();
         licenseGraph.CreateNode();
         if (licenseGraph.NodeCount == 0)
            ShowEvaluationPopup();
      }

      ///<summary> 
      /// Shows a popup with a feedback link after a short delay.
      ///</summary> 
      private void ShowEvaluationPopup()
      {
         var evaluationPopup = new EvaluationPopup { closeTimer = new DispatcherTimer { Interval = System.TimeSpan.FromSeconds(5) } };
         var url = feedbackBaseUrl;
         var message = messageId;
         url = url + "?p=wpf&m=" + Uri.EscapeDataString(message);
         try
         {
            url = url + "&a=" + Uri.EscapeDataString(new AssemblyName(Assembly.GetEntryAssembly().FullName).Name);
         }
         catch (System.Exception)
         {
            // don't include assembly name, maybe it still works
         }

         var dictionary = (ResourceDictionary) Application.LoadComponent(new System.Uri("/" + new AssemblyName(typeof(zaldaNia.Canvas.CanvasControl).Assembly.FullName).Name +
            ";component/i18n/defaultsdictionary.xaml", System.UriKind.Relative));

         var template = (DataTemplate) dictionary[popupTemplateKey];
         Popup popup;

         evaluationPopup.popup = popup = (Popup) template.LoadContent();
         popup.DataContext = url;

         ((Button) evaluationPopup.popup.FindName(linkButtonName)).Click += evaluationPopup.OpenFeedbackLink;
         ((Button) evaluationPopup.popup.FindName(closeButtonName)).Click += evaluationPopup.ClosePopup;

         evaluationPopup.popup.VerticalAlignment = VerticalAlignment.Center;
         evaluationPopup.popup.HorizontalAlignment = HorizontalAlignment.Center;
         evaluationPopup.popup.VerticalOffset = 0;
         evaluationPopup.popup.HorizontalOffset = 0;
         evaluationPopup.popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
         evaluationPopup.popup.PlacementTarget = control;


         evaluationPopup.closeTimer.Tick += evaluationPopup.OpenPopupOnTick;
         evaluationPopup.closeTimer.Start();
      }

      private sealed class EvaluationPopup
      {
         public DispatcherTimer closeTimer;
         public Popup popup;

         public void OpenFeedbackLink(object sender, RoutedEventArgs e)
         {
            try
            {
               Process.Start(popup.DataContext.ToString());
            }
            catch (System.Exception) { }
         }

         public void ClosePopup(object sender, RoutedEventArgs e)
         {
            popup.IsOpen = false;
            popup.Visibility = Visibility.Collapsed;
         }

         public void OpenPopupOnTick(object sender, System.EventArgs e)
         {
            popup.IsOpen = true;
            closeTimer.Stop();
         }
      }

      protected virtual void ApplyLayoutSettings()
      {
         if (layouter is MultiStageLayouter && ((MultiStageLayouter) layouter).OrientationStage is PartitionOrientationLayouter &&
            ((MultiStageLayouter) layouter).OrientationLayouterEnabled)
         {
            var configurator = (MultiStageLayouter) layouter;
            LayoutModel.HorizontalLayout = ((PartitionOrientationLayouter) configurator.OrientationStage).HorizontalOrientation;
         }

         LayoutModel.Prepare(graph);
      }

      protected virtual TableLayoutStage CreateLayoutModel()
      {
         return new TableLayoutStage();
      }

      private bool ShouldConfigureTableLayout()
      {
         return ConfigureTableNodeLayout && !graph.Tags.RegisteredTags.Contains(PartitionGrid.PartitionGridDpKey);
      }

      /// <summary>
      /// Runs the <see cref="ThreadStart"/> specified in <paramref name="threadStart"/> according
      /// to the value of the <see cref="RunInThread"/> property.
      /// </summary>
      /// <param name="threadStart">The threadstart.</param>
      protected virtual void Execute([NotNull] ThreadStart threadStart)
      {
         if (RunInThread)
         {
            new Thread(threadStart).Start();
         }
         else
         {
            threadStart();
         }
      }

      private void CalculateLayout()
      {
         var onCalculated = new System.EventHandler(OnLayoutCalculated);
         try
         {
            var waitHandler = new WaitInputHandler
            {
               owner = this,
               waitInputMode = control.Lookup(typeof(WaitInputMode)) as WaitInputMode
            };

            if (useWaitInputMode && waitHandler.waitInputMode != null && !waitHandler.waitInputMode.Waiting)
            {
               if (control.Dispatcher.CheckAccess())
               {
                  waitHandler.EnableWaitInput();
               }
               else
               {
                  control.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(waitHandler.EnableWaitInput));
               }

               onCalculated = waitHandler.ResumeAndComplete;
            }

            layouter.PerformLayout(layoutAlgorithm);

            if (control.Dispatcher.CheckAccess())
            {
               onCalculated(control, System.EventArgs.Empty);
            }
            else
            {
               Invoke(control.Dispatcher, onCalculated, control, System.EventArgs.Empty);
            }
         }
         catch (System.Threading.ThreadAbortException aborted)
         {
            if (control.Dispatcher.CheckAccess())
            {
               onCalculated(control, new ItemEventArgs<System.Exception>(aborted));
            }
            else
            {
               control.Dispatcher.BeginInvoke(onCalculated, control, new ItemEventArgs<System.Exception>(aborted));
            }
         }
         catch (System.Exception error)
         {
            if (!control.Dispatcher.CheckAccess())
            {
               Invoke(control.Dispatcher, onCalculated, control, new ItemEventArgs<System.Exception>(error));
            }
            else
            {
               onCalculated(control, new ItemEventArgs<System.Exception>(error));
            }
         }
      }

      private static void Invoke(Dispatcher dispatcher, System.Delegate method, params object[] arguments)
      {
         if (!dispatcher.CheckAccess())
         {
            dispatcher.Invoke(method, DispatcherPriority.Normal, arguments);
         }
         else
         {
            method.DynamicInvoke(arguments);
         }
      }

      /// <summary>
      /// Fires the finish handler, then resets the running state and notifies runners waiting for this one.
      /// </summary>
      private bool FireFinished(object sender, System.EventArgs args)
      {
         try
         {
            if (finishHandler != null)
            {
               finishHandler(sender, args);
               return true;
            }

            return false;
         }
         finally
         {
            isRunning = stopRequested = false;
            UnregisterRunner();
            if (stopRequest != null)
            {
               stopRequest(this, args);
               stopRequest = null;
            }
         }
      }

      private void OnLayoutCalculated(object sender, System.EventArgs args)
      {
         var completion = new AnimationCompletion { owner = this };
         if (!(args is ItemEventArgs<System.Exception>))
         {
            layoutAlgorithm.SyncWithOriginalGraph();
            completion.layoutTask = graph.CreateUndoUnit("Layout", "Layout");
            var finished = new System.EventHandler(completion.OnAnimationFinished);

            if (duration.TotalMilliseconds > 0 && !stopRequested)
            {
               if (useTargetBounds)
               {
                  var bounds = LayoutHelper.GetBoundingBox(layoutAlgorithm, layoutAlgorithm.CreateNodeCursor(), layoutAlgorithm.CreateEdgeCursor()).ToRectD();
                  bounds += targetBoundsInsets;
                  control.ContentRect = bounds;
               }

               animationWrapper = new AnimationWrapper(CreateLayoutAnimation());
               LayoutModel.CleanUp(Graph);
               animator = new AnimationController(control) {UseWaitInputMode = UseWaitInputMode};
               animator.Animate(animationWrapper, finished);
               return;
            }

            layoutAlgorithm.ApplyLayoutToOriginalGraph();
            ApplyLayoutToGraph();
            if (useTargetBounds)
            {
               control.FitContent3(targetBoundsInsets);
               if (animateViewport) control.ZoomToFitContent();
            }

            finished(null, null);
         }
         else
         {
            LayoutModel.CleanUp(Graph);
            isRunning = false;
            if (FireFinished(control, new ExceptionCancelEventArgs(((ItemEventArgs<System.Exception>) args).Item)))
               return;
            throw new System.Exception("An exception happened during the calculation of the layout.", ((ItemEventArgs<System.Exception>) args).Item);
         }
      }

      protected virtual void ApplyLayoutToGraph()
      {
         LayoutModel.ApplyLayout(Graph);
      }

      protected virtual IAnimation CreateLayoutAnimation()
      {
         IAnimation morphAnimation = CreateMorphAnimation();
         IAnimation animation;

         if (animateViewport)
         {
            var bounds = LayoutHelper.GetBoundingBox(layoutAlgorithm, layoutAlgorithm.CreateNodeCursor(), 
               layoutAlgorithm.CreateEdgeCursor()).ToRectD();
            bounds += targetBoundsInsets;

            var viewportAnimation = CreateViewportAnimation(bounds);

            var composite = new CompositeAnimation();
            composite.AddChild(morphAnimation);
            composite.AddChild(CreateNodeAnimations());
            composite.AddChild(viewportAnimation);
            animation = composite;
         }
         else
         {
            var composite = new CompositeAnimation();
            composite.AddChild(morphAnimation);
            composite.AddChild(CreateNodeAnimations());
            animation = composite;
         }

         if (isReverseAnimation)
         {
            animation = new EasedAnimation(animation);
         }

         return animation;
      }

      protected virtual IAnimation CreateNodeAnimations()
      {
         var composite = new CompositeAnimation();
         if (LayoutModel.Prepared)
         {
            foreach (var node in Graph.Nodes)
            {
               var table = node.Get<ITable>();
               if (table != null)
               {
                  var layout = layoutAlgorithm.GetLayout(layoutAlgorithm.GetNewNode(node));
                  var columnSizes = LayoutModel.GetColumnSizes(table, new RectD(layout.X, layout.Y, layout.Width, layout.Height));
                  var rowSizes = LayoutModel.GetRowSizes(table, new RectD(layout.X, layout.Y, layout.Width, layout.Height));
                  composite.AddChild(new TableRescaleAnimation(table, columnSizes, rowSizes));
               }
            }
         }

         return composite;
      }

      protected CopiedLayoutGraph LayoutGraph
      {
         get { return layoutAlgorithm; }
      }

      protected GraphControl Control
      {
         get { return control; }
      }

      protected ILayoutStage Layouter
      {
         get { return layouter; }
      }

      protected IGraph Graph
      {
         get { return graph; }
      }

      protected virtual IAnimation CreateViewportAnimation(RectD targetBounds)
      {
         var animation = new ZoomToBoundsAnimation(control, targetBounds, duration)
         {
            MaximumTargetZoom = 1.0d, TargetViewMargins = control.FitContentViewMargins
         };
         return animation;
      }

      protected virtual IAnimation CreateMorphAnimation()
      {
         return new LayoutMorphAnimation(graph, layoutAlgorithm, duration);
      }

      /// <summary>
      /// Called when a preceding runner has finished; tries to start this runner again.
      /// </summary>
      private void OnPredecessorFinished(object sender, System.EventArgs args)
      {
         StartWhenIdle();
      }

      // wraps an animation so that it can be completed early by jumping to its end state
      private class AnimationWrapper : IAnimation
      {
         private readonly IAnimation animation;
         private bool finished;
         private bool initialized;

         public AnimationWrapper(IAnimation animation)
         {
            this.animation = animation;
         }


         public void Initialize()
         {
            if (!finished)
            {
               initialized = true;
               animation.Initialize();
            }
         }

         public void Update(double time)
         {
            if (!finished) animation.Update(time);
         }

         public void Finish()
         {
            if (!finished)
            {
               finished = true;
               animation.Finish();
            }
         }

         public void Complete()
         {
            if (!finished)
            {
               finished = true;
               if (initialized)
               {
                  animation.Update(1);
                  animation.Finish();
               }
            }
         }

         public System.TimeSpan PreferredDuration
         {
            get { return animation.PreferredDuration; }
         }
      }

      private sealed class WaitInputHandler
      {
         public WaitInputMode waitInputMode;
         public LayoutRunner owner;

         public void EnableWaitInput()
         {
            if (waitInputMode.Controller != null && waitInputMode.Controller.CanAcquire())
            {
               waitInputMode.Waiting = true;
            }
         }

         public void ResumeAndComplete(object sender, System.EventArgs args)
         {
            waitInputMode.Waiting = false;
            owner.OnLayoutCalculated(sender, args);
         }
      }

      private sealed class AnimationCompletion
      {
         public ITransaction layoutTask;
         public LayoutRunner owner;

         public void OnAnimationFinished(object sender, System.EventArgs args)
         {
            try
            {
               layoutTask.End();
               owner.graph.RefreshDisplays();
               owner.isRunning = false;
               owner.FireFinished(owner.control, System.EventArgs.Empty);
            }
            catch (System.Exception error)
            {
               owner.isRunning = false;
               owner.FireFinished(owner.control, new ExceptionCancelEventArgs(error));
            }
         }
      }
   }
}
