using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Geometry;

namespace zaldaNia.Controls.Input
{
    /// <summary>
    /// Collects and manages snap results while an item is being dragged.
    /// </summary>
    public class SnapContext
    {
        /// <summary>
        /// Holds only the results that apply to the final snap state; UpdateSnapResults refills it
        /// and it is emptied at every start, cleanup and suppressed move.
        /// </summary>
        private readonly IObservableCollection<SnapResult> snapResults;
        private IInputModeContext parentInputModeContext;
        private bool visualize;
        private bool isInitializing;
        /// <summary>
        /// A filtered view over SnapResults whose predicate reads Visualize, so it must be
        /// refreshed whenever that flag changes.
        /// </summary>
        private readonly FilteredObservableCollection<SnapResult> visualizedSnapResults;
        private bool isInitialized;
        private double snapDistance;
        private SnapResultVisualizationType visualizationType;
        private double secondarySnapDistance;
        private PointD originalLocation;
        private bool enabled = true;
        /// <summary>
        /// Every candidate collected by the last Snap call; UpdateSnapResults picks the shown
        /// results from this list.
        /// </summary>
        private IList<SnapResult> currentSnapResults = EmptyList<SnapResult>.Instance;

        /// <summary>
        /// Raised while snapping so that handlers can add their snap results.
        /// </summary>
        public event EventHandler<CollectSnapResultsEventArgs> CollectSnapResults;

        /// <summary>
        /// Raised after this context has been cleaned up.
        /// </summary>
        public event EventHandler<InputModeEventArgs> CleanedUp;

        /// <summary>
        /// Raised after this context has been initialized.
        /// </summary>
        public event EventHandler<InputModeEventArgs> Initialized;

        /// <summary>
        /// Raised while this context is being initialized.
        /// </summary>
        public event EventHandler<InputModeEventArgs> Initializing;

        /// <summary>
        /// Creates a new snap context.
        /// </summary>
        public SnapContext()
        {
            snapResults = new ListObservableCollection<SnapResult>();
            // The filter predicate ignores the result itself and reads only Visualize, so the view
            // shows all results or none.
            visualizedSnapResults = new FilteredObservableCollection<SnapResult>(SnapResults, new Predicate<SnapResult>(ShouldVisualize));
            // Set through the property so the filtered view is refreshed.
            Visualize = true;
            SnapDistance = 5d;
            VisualizationType = SnapResultVisualizationType.None;
            SecondarySnapDistance = 10d;
        }

        /// <summary>
        /// Gets or sets whether the snap results are visualized.
        /// </summary>
        public bool Visualize
        {
            get { return visualize; }
            set
            {
                if (visualize != value)
                {
                    visualize = value;
                    // The predicate reads the flag only when the view is refreshed, so without
                    // this call the view would keep showing the old selection.
                    visualizedSnapResults.Update();
                }
            }
        }

        /// <summary>
        /// Gets whether this context is currently being initialized.
        /// </summary>
        public bool IsInitializing
        {
            get { return isInitializing; }
            private set { isInitializing = value; }
        }

        /// <summary>
        /// Called when the state of this context is reset.
        /// </summary>
        protected virtual void ResetState()
        {
        }

        /// <summary>
        /// Starts a drag operation at the given location.
        /// </summary>
        public virtual void InitializeDrag([NotNull] IInputModeContext context, PointD originalLocation)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // A context runs one drag at a time; a second start throws until CleanUp or
            // DragInitialized has run, and after DragInitialized only CleanUp allows a new start.
            if (IsInitialized)
            {
                throw new InvalidOperationException("This context is already initialized.");
            }
            if (IsInitializing)
            {
                throw new InvalidOperationException("This context is currently being initialized.");
            }
            // Set before the reset and the event so Initializing handlers see the context as
            // initializing.
            IsInitializing = true;
            OriginalLocation = originalLocation;
            snapResults.Clear();
            currentSnapResults = EmptyList<SnapResult>.Instance;
            IsInitialized = false;
            ResetState();
            // Stored before raising Initializing so handlers reading ParentInputModeContext see
            // the new context.
            parentInputModeContext = context;
            OnInitializing(new InputModeEventArgs(parentInputModeContext));
        }

        /// <summary>
        /// Gets the context of the current drag operation.
        /// </summary>
        [CanBeNull]
        protected IInputModeContext ParentInputModeContext
        {
            get { return parentInputModeContext; }
        }

        /// <summary>
        /// Clears state before raising CleanedUp, but the flags and parent context are reset only
        /// afterwards, so handlers still see the context as initialized and can read
        /// ParentInputModeContext.
        /// </summary>
        internal virtual void CleanUp()
        {
            snapResults.Clear();
            currentSnapResults = EmptyList<SnapResult>.Instance;
            ResetState();
            OnCleanedUp(new InputModeEventArgs(parentInputModeContext));
            IsInitialized = false;
            IsInitializing = false;
            parentInputModeContext = null;
        }

        /// <summary>
        /// Raises the <see cref="CleanedUp"/> event.
        /// </summary>
        protected virtual void OnCleanedUp([NotNull] InputModeEventArgs eventArgs)
        {
            if (CleanedUp != null)
            {
                CleanedUp(this, eventArgs);
            }
        }

        /// <summary>
        /// Creates the manager that displays the snap results in the given canvas.
        /// </summary>
        [NotNull]
        public virtual CollectionModelManager<SnapResult> CreateSnapResultsModelManager([NotNull] CanvasControl canvas)
        {
            return new CollectionModelManager<SnapResult> { Descriptor = GetSnapResultDescriptor(), Model = visualizedSnapResults };
        }

        private bool ShouldVisualize(SnapResult snapResult)
        {
            return Visualize;
        }

        /// <summary>
        /// Gets the descriptor used to display the snap results.
        /// </summary>
        [NotNull]
        public virtual ICanvasObjectDescriptor GetSnapResultDescriptor()
        {
            return CanvasObjectDescriptors.Visual;
        }

        /// <summary>
        /// Finishes the initialization of this context.
        /// </summary>
        public virtual void DragInitialized()
        {
            // Snapping begins only once this runs; before that, DragMoved and DragFinished return
            // the location unsnapped.
            IsInitializing = false;
            IsInitialized = true;
            OnInitialized(new InputModeEventArgs(parentInputModeContext));
        }

        /// <summary>
        /// Raises the <see cref="Initialized"/> event.
        /// </summary>
        protected virtual void OnInitialized([NotNull] InputModeEventArgs eventArgs)
        {
            if (Initialized != null)
            {
                Initialized(this, eventArgs);
            }
        }

        /// <summary>
        /// Raises the <see cref="Initializing"/> event.
        /// </summary>
        protected virtual void OnInitializing([NotNull] InputModeEventArgs eventArgs)
        {
            if (Initializing != null)
            {
                Initializing(this, eventArgs);
            }
        }

        /// <summary>
        /// Snaps the given location during a drag operation.
        /// </summary>
        [NotNull]
        public virtual SnapState DragMoved(PointD newLocation, bool suppressSnapping)
        {
            if (IsInitialized)
            {
                if (suppressSnapping)
                {
                    // Both lists are cleared so that no stale guides stay visible while snapping
                    // is suppressed.
                    currentSnapResults = EmptyList<SnapResult>.Instance;
                    snapResults.Clear();
                    return new SnapState(newLocation, SnapTypes.NotSnapped);
                }
                // Always measured from the start location, not the previous move, so collectors
                // receive the whole offset of the drag.
                return Snap(OriginalLocation, newLocation);
            }
            return new SnapState(newLocation, SnapTypes.NotSnapped);
        }

        /// <summary>
        /// Works whether or not the context is initialized, but without a parent context or with
        /// snapping disabled it returns the location unchanged and drops the candidates.
        /// </summary>
        [NotNull]
        internal virtual SnapState Snap(PointD originalLocation, PointD newLocation)
        {
            if (parentInputModeContext != null && Enabled)
            {
                // Distances are given in view units; dividing by zoom turns them into world units.
                // At zoom 2 the default 5 becomes 2.5 and the secondary 10 becomes 5. Without a
                // canvas the zoom counts as 1.
                double zoom = parentInputModeContext.CanvasControl != null ? parentInputModeContext.CanvasControl.Zoom : 1d;
                double distance = SnapDistance / zoom;
                double secondaryDistance = SecondarySnapDistance / zoom;
                List<SnapResult> results = new List<SnapResult>();
                CollectSnapResultsEventArgs args = new CollectSnapResultsEventArgs(parentInputModeContext, originalLocation, newLocation, distance, secondaryDistance, results);
                OnCollectSnapResults(args);
                SnapState state = ProcessSnapResults(results, originalLocation, newLocation);
                // Stored after processing so that UpdateSnapResults can later pick the results
                // that matched the final state.
                currentSnapResults = results;
                return state;
            }
            currentSnapResults = EmptyList<SnapResult>.Instance;
            return new SnapState(newLocation, SnapTypes.NotSnapped);
        }

        /// <summary>
        /// Gets the snap results that are currently shown.
        /// </summary>
        [NotNull]
        public IObservableCollection<SnapResult> SnapResults
        {
            get { return snapResults; }
        }

        internal IList<SnapResult> CurrentSnapResults
        {
            get { return currentSnapResults; }
        }

        /// <summary>
        /// Applies the collected snap results to the new location.
        /// </summary>
        [NotNull]
        protected virtual SnapState ProcessSnapResults([NotNull] List<SnapResult> snapResults, PointD originalLocation, PointD newLocation)
        {
            // With no candidates the returned state is not snapped.
            if (snapResults.Count > 0)
            {
                // Sorting uses the SnapResult comparison, and every result is applied in that
                // order to one shared state, so the order decides which result has its say first.
                snapResults.Sort();
                SnapState state = new SnapState(newLocation, SnapTypes.NotSnapped);
                foreach (SnapResult snapResult in snapResults)
                {
                    snapResult.Snap(newLocation, state);
                }
                return state;
            }
            return new SnapState(newLocation, SnapTypes.NotSnapped);
        }

        /// <summary>
        /// Raises the <see cref="CollectSnapResults"/> event.
        /// </summary>
        protected virtual void OnCollectSnapResults([NotNull] CollectSnapResultsEventArgs args)
        {
            if (CollectSnapResults != null)
            {
                CollectSnapResults(this, args);
            }
        }

        /// <summary>
        /// Finishes the drag operation and returns the final snap state.
        /// </summary>
        [NotNull]
        public virtual SnapState DragFinished(PointD newLocation, bool suppressSnapping)
        {
            // A finish without a prior DragInitialized returns the location unsnapped and skips
            // cleanup.
            if (IsInitialized)
            {
                SnapState state;
                if (suppressSnapping)
                {
                    state = new SnapState(newLocation, SnapTypes.NotSnapped);
                }
                else
                {
                    state = Snap(OriginalLocation, newLocation);
                }
                // The state is computed before cleanup because CleanUp clears the parent context,
                // which Snap needs.
                CleanUp();
                return state;
            }
            return new SnapState(newLocation, SnapTypes.NotSnapped);
        }

        /// <summary>
        /// Gets whether this context has been initialized.
        /// </summary>
        public bool IsInitialized
        {
            get { return isInitialized; }
            private set { isInitialized = value; }
        }

        /// <summary>
        /// Gets or sets the distance within which snapping takes place.
        /// </summary>
        public double SnapDistance
        {
            get { return snapDistance; }
            set { snapDistance = value; }
        }

        /// <summary>
        /// Gets or sets how snap results are visualized.
        /// </summary>
        [DefaultValue(SnapResultVisualizationType.None)]
        public SnapResultVisualizationType VisualizationType
        {
            get { return visualizationType; }
            set { visualizationType = value; }
        }

        /// <summary>
        /// Gets or sets the second distance handed to the snap result collectors.
        /// </summary>
        [DefaultValue(10d)]
        public double SecondarySnapDistance
        {
            get { return secondarySnapDistance; }
            set { secondarySnapDistance = value; }
        }

        /// <summary>
        /// Cancels the current drag operation.
        /// </summary>
        public virtual void Cancel()
        {
            // A drag that is still initializing is cleaned up by a cancel as well.
            if (IsInitialized || IsInitializing)
            {
                CleanUp();
            }
        }

        /// <summary>
        /// Gets the location where the drag operation started.
        /// </summary>
        public PointD OriginalLocation
        {
            get { return originalLocation; }
            private set { originalLocation = value; }
        }

        /// <summary>
        /// Gets or sets whether snapping is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Wraps the given context so that it provides this snap context.
        /// </summary>
        [NotNull]
        public virtual IInputModeContext CreateInputModeContext([NotNull] IInputModeContext context)
        {
            return new SnapContextInputModeContext(this, context);
        }

        /// <summary>
        /// Replaces the shown snap results with those that apply to the final snap state.
        /// </summary>
        public virtual void UpdateSnapResults(PointD location, [NotNull] SnapState finalSnapState)
        {
            // Cleared first, so the shown results are empty whenever snapping is disabled or no
            // drag is active.
            snapResults.Clear();
            if (Enabled && IsInitialized)
            {
                foreach (SnapResult snapResult in GetSnappedResults(location, finalSnapState, currentSnapResults))
                {
                    snapResults.Add(snapResult);
                }
            }
        }

        /// <summary>
        /// Walks backwards so that, of the candidates sharing one non-null tag, only the last one
        /// in the list is kept. Candidates without a tag are never deduplicated. The result is a
        /// set, so its order is unspecified.
        /// </summary>
        internal static IEnumerable<SnapResult> GetSnappedResults(PointD location, [NotNull] SnapState snapState, IList<SnapResult> candidates)
        {
            HashSet<SnapResult> result = new HashSet<SnapResult>();
            HashSet<object> tags = new HashSet<object>();
            for (int i = candidates.Count - 1; i >= 0; i--)
            {
                SnapResult candidate = candidates[i];
                if (!candidate.IsSnapped(location, snapState))
                {
                    continue;
                }
                if (candidate.Tag == null || tags.Add(candidate.Tag))
                {
                    result.Add(candidate);
                }
            }
            return result;
        }

        private sealed class SnapContextInputModeContext : IInputModeContext, ICanvasContext, ILookup
        {
            private readonly SnapContext snapContext;
            private readonly IInputModeContext parentContext;

            public double HitTestRadius
            {
                get { return CanvasControl.CanvasContext.HitTestRadius; }
            }

            public double Zoom
            {
                get { return CanvasControl.CanvasContext.Zoom; }
            }

            public SnapContextInputModeContext(SnapContext snapContext, IInputModeContext parentContext)
            {
                this.snapContext = snapContext;
                this.parentContext = parentContext;
            }

            /// <summary>
            /// Hands out the snap context only while it is enabled, so lookups see no snap context
            /// when snapping is off; every other type goes to the wrapped context.
            /// </summary>
            public object Lookup(Type type)
            {
                if (type == typeof(SnapContext))
                {
                    if (snapContext != null && snapContext.Enabled)
                    {
                        return snapContext;
                    }
                    return null;
                }
                return parentContext.Lookup(type);
            }

            public CanvasControl CanvasControl
            {
                get { return parentContext.CanvasControl; }
            }

            public IInputMode ParentInputMode
            {
                get { return parentContext.ParentInputMode; }
            }
        }
    }
}
