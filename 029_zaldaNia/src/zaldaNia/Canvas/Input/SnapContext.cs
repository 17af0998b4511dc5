/*
 * Computes where a dragged point should land by collecting weighted snap candidates from event
 * handlers and merging them into a SnapState. SnapContext runs a drag lifecycle: InitializeDrag
 * raises Initializing, FinishInitialization marks the context ready, and HandleMove, while
 * initialized and enabled, raises SnapSearching so handlers can fill a SnapSearchEventArgs list.
 * ComputeSnapState sorts that list and lets each SnapResult overwrite coordinates of one SnapState
 * in turn. Dragged then publishes the candidates that the final state matches into the observable
 * SnapResults collection, and DragFinished or CancelDrag reset the context. Chain and FindHandler
 * let input code locate the active context, falling back to the shared void instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input {
	/// <summary>
	/// A weighted snap candidate; sorting orders candidates by ascending Weight, so heavier results
	/// are applied later and win.
	/// </summary>
	public abstract class SnapResult : IComparable<SnapResult> {
		/// <summary>
		/// Backing field for NullResult, created on first access and reused afterwards.
		/// </summary>
		static SnapResult result = null;
		double weight;
		[NotNull]
		public abstract IVisualCreator GetVisualCreator();
		public double Weight { get { return weight; } protected set { weight = value; } }
		object tag;
		[CanBeNull]
		public object Tag {
			get { return tag;}
			protected set {tag = value;}
		}
		[NotNull]
		public static SnapResult NullResult { get {
			return result ?? (result = new NullSnapResult());
		} }
		/// <summary>
		/// Returns -1 when other is heavier, 0 when equal and 1 otherwise, e.g. this.Weight 1 and
		/// other.Weight 3 give a difference of 2 and -1, so this sorts first.
		/// </summary>
		int IComparable<SnapResult>.CompareTo(SnapResult other)
		{
			double comparisonResult = other.Weight - Weight;
			if(comparisonResult > 0)
				return -1;
			return comparisonResult == 0 ? 0 : 1;
		}

		/// <summary>
		/// Default does nothing, so a result that does not override this never moves the point.
		/// </summary>
		public virtual void ApplySnap(
			 Geometry.Structs.PointD unSappedCoordinates, [NotNull]
SnapState currentSnapState)
		{
		}
		/// <summary>
		/// Called by Dragged with the final state to decide whether this result should be shown as
		/// the active snap; the default never matches.
		/// </summary>
		public virtual bool IsSnapped([NotNull] Geometry.Structs.PointD unsnappedCoordinates,[NotNull]
SnapState finalSnapState)
		{
			return false;
		}
		/// <summary>
		/// The only public way shown to create a concrete result; snapType selects which axes
		/// ApplySnap changes and IsSnapped compares.
		/// </summary>
		[NotNull]
		public static SnapResult Create(PointD location, double weight, [CanBeNull] object tag, [NotNull] IVisualCreator visualCreator, SnapTypes snapType)
		{
			return new PointSnapResult(location, weight, tag, visualCreator, snapType);
		}
		protected SnapResult()
		{
		}
		/// <summary>
		/// Returned by NullResult; it has no snap effect, and AddSnapResult refuses it.
		/// </summary>
		private sealed class NullSnapResult : SnapResult
		{
			public override IVisualCreator GetVisualCreator()
			{
				return NullVisualProvider.Instance;
			}
}

		private sealed class PointSnapResult : SnapResult
		{
			readonly Geometry.Structs.PointD location;
			readonly IVisualCreator visualCreator;
			readonly SnapTypes snapType;
			public PointSnapResult(Geometry.Structs.PointD location, double weight, object tag, IVisualCreator visualCreator,SnapTypes snapType)
			{
				this.location = location;
				Weight = weight;
				Tag = tag;
				this.visualCreator = visualCreator;
				this.snapType = snapType;
			}

			public override void ApplySnap(Geometry.Structs.PointD unSappedCoordinates, SnapState currentSnapState)
			{
				// SnappedX and SnappedY replace only that axis and keep the other, while SnappedXY
				// replaces both; any other snapType leaves the state unchanged.
				switch(snapType) {
				case SnapTypes.SnappedY : {
					currentSnapState.SnapToY(location.Y);
					break;
				}
				case SnapTypes.SnappedX : {
					currentSnapState.SnapToX(location.X);
					break;
				}
				case SnapTypes.SnappedXY : {
					currentSnapState.SnapToLocation(location);
					break;
				}
				}
			}
	
			public override bool IsSnapped(Geometry.Structs.PointD unsnappedCoordinates, SnapState finalSnapState)
			{
				// Uses exact equality, so this result counts as snapped only if no heavier result
				// applied later overwrote the same axis with a different value.
				switch(snapType) {
				case SnapTypes.SnappedY: {
					return finalSnapState.Location.Y == this.location.Y;
				}
				case SnapTypes.SnappedX: {
					return finalSnapState.Location.X == this.location.X;
				}
				case SnapTypes.SnappedXY: {
					return finalSnapState.Location == this.location;
				}
				}
				return false;
			}

			public override IVisualCreator GetVisualCreator()
			{
				return visualCreator;
			}
		}
	}
}
namespace zaldaNia.Canvas.Input {
	/// <summary>
	/// Mutable result of a snap pass: SnapResults write into it one after another, so the last
	/// writer per axis decides the location.
	/// </summary>
	public sealed class SnapState {
		PointD location;
		SnapTypes snapType;
		public PointD Location { get { return location; } }
		/// <summary>
		/// Gets or sets the type of snapping of the snapped location
		/// </summary>
		public SnapTypes SnapType { get { return snapType;} set {snapType = value;} }
		public SnapState(PointD location, SnapTypes snapType)
		{
			this.location = location;
			SnapType = snapType;
		}
		public SnapState(PointD location) : this(location, SnapTypes.NotSnapped)
		{
		}
		public override string ToString()
		{
			return string.Format("Location: {0}, SnapType: {1}", Location, SnapType);
		}
		public void SnapToY(double newY)
		{
			location.Y = newY;
			// Adds the Y flag with OR, so an earlier X snap keeps its flag; location is a field,
			// so assigning location.Y changes the stored point.
			SnapType |= SnapTypes.SnappedY;
		}
		public void SnapToX(double newX)
		{
			location.X = newX;
			SnapType |= SnapTypes.SnappedX;
		}
		/// <summary>
		/// Replaces both coordinates and overwrites any flags set earlier, unlike SnapToX and
		/// SnapToY.
		/// </summary>
		public void SnapToLocation(PointD newLocation)
		{
			location = newLocation;
			SnapType = SnapTypes.SnappedXY;
		}
	}
}
namespace zaldaNia.Canvas.Input {
	/// <summary>
	/// Holds the snapping state of a single drag; calls must follow InitializeDrag,
	/// FinishInitialization, HandleMove and Dragged per move, then DragFinished or CancelDrag.
	/// </summary>
	public class SnapContext 
	{
		readonly Model.IObservableCollection<SnapResult> results;
		IInputModeContext inputModeContext;
		bool visualizeSnapResults;
		readonly Support.FilteredCollectionView<SnapResult> filteredResults;
		EventHandler<SnapSearchEventArgs> snapSearchingHandler;
		EventHandler<EventArgs> cleanedUpHandler;
		EventHandler<EventArgs> initializedHandler;
		EventHandler<EventArgs> initializingHandler;
		/// <summary>
		/// Results of the most recent Snap call, already sorted by ComputeSnapState; Dragged reads
		/// them and Reset empties them.
		/// </summary>
		IList<SnapResult> currentResults = new SnapResult[0];
		bool isInitializing;
		public
 event EventHandler<SnapSearchEventArgs> SnapSearching
		{
			// When CanModify returns false, subscribing and unsubscribing are silently ignored;
			// the same holds for the other three events.
			add { if (CanModify()) snapSearchingHandler += value; }
			remove { if (CanModify()) snapSearchingHandler -= value; }
		}
		public
 event EventHandler<EventArgs> CleanedUp
		{
			add { if (CanModify()) cleanedUpHandler += value; }
			remove { if (CanModify()) cleanedUpHandler -= value; }
		}
		public
 event EventHandler<EventArgs> Initialized
		{
			add { if (CanModify()) initializedHandler += value; }
			remove { if (CanModify()) initializedHandler -= value; }
		}
		public
 event EventHandler<EventArgs> Initializing
		{
			add { if (CanModify()) initializingHandler += value; }
			remove { if (CanModify()) initializingHandler -= value; }
		}
		public bool VisualizeSnapResults 
		{ 
			get { return visualizeSnapResults; }
			// Re-evaluating the predicate shows or hides all visible results at once, since
			// IsResultVisible ignores the individual result.
			set {
				if(CanModify()) {
					if(visualizeSnapResults != value) {
						visualizeSnapResults = value;
						filteredResults.PredicateChanged();
					}
				}
			}
		}
		public SnapContext() : base()
		{
			// Must be assigned before the next line, because the filtered view is built from the
			// SnapResults property that returns this field.
			results = new Model.DefaultCollectionModel<SnapResult>(); 
			filteredResults = new Support.FilteredCollectionView<SnapResult>(SnapResults, IsResultVisible);
			// The field starts as false, so this assignment goes through the setter and triggers
			// PredicateChanged.
			VisualizeSnapResults = true;
			SnapDistance = 5d;
		}
		public bool IsInitializing 
		{
			get { return isInitializing; } 
			private set {isInitializing = value; }
		}
		protected virtual void CleanUp()
		{
		}
		/// <summary>
		/// Starts a drag; throws if a drag is already initialized or still initializing, so
		/// DragFinished or CancelDrag must end the previous one.
		/// </summary>
		public virtual void InitializeDrag([NotNull] IInputModeContext context, PointD originalLocation)
		{
			if (context == null) throw new ArgumentNullException("context");
			if (IsInitialized) throw new InvalidOperationException("This context is already initialized.");
			if (IsInitializing) throw new InvalidOperationException("This context is currently being initialized.");
			IsInitializing = true;
			OriginalLocation = originalLocation;
			results.Clear();
			IsInitialized = false;
			// CleanUp runs before the new context is stored, so an override cannot see the context
			// of this drag yet.
			CleanUp();
			inputModeContext = context;
			OnInitializing(EventArgs.Empty);
		}
		[CanBeNull]
		protected IInputModeContext CurrentInputModeContext
		{
			get { return inputModeContext; }
		}
		void Reset()
		{
			results.Clear();
			currentResults = new SnapResult[0];
			CleanUp();
			// CleanedUp fires before the IsInitialized/IsInitializing flags are cleared and while
			// inputModeContext is still set, so handlers can still read the context.
			OnCleanedUp(EventArgs.Empty);
			IsInitialized = false;
			IsInitializing = false;
			inputModeContext = null;
		}
		protected virtual void OnCleanedUp([NotNull] EventArgs eventArgs)
		{
			if(cleanedUpHandler!=null)
				cleanedUpHandler(this, eventArgs);
		}
		/// <summary>
		/// When CanModify returns false, the canvas model gets the installer but no collection, so
		/// nothing is displayed.
		/// </summary>
		[NotNull]
		public virtual Model.CollectionCanvasModel<SnapResult> CreateCollectionModel([NotNull]CanvasControl control)
		{
			var snapLinesListModel = new Model.CollectionCanvasModel<SnapResult>(control);
			snapLinesListModel.AddInstaller(CreateSnapInstaller());
			if(CanModify()) {
				snapLinesListModel.CollectionModel = filteredResults;
			}
			return snapLinesListModel;
		}
		private bool IsResultVisible(SnapResult result)
		{
			return VisualizeSnapResults;
		}
		[NotNull]
		public virtual Canvas.Model.ICanvasObjectInstaller<SnapResult> CreateSnapInstaller()
		{
			return new SnapInstaller();
		}
		/// <summary>
		/// Does not check IsInitializing, so calling it without InitializeDrag still marks the
		/// context initialized, with no input context stored.
		/// </summary>
		public virtual void FinishInitialization()
		{
			IsInitializing = false;
			IsInitialized = true;
			OnInitialized(EventArgs.Empty);
		}

		protected virtual void OnInitialized([NotNull] EventArgs eventArgs)
		{
			if(initializedHandler != null) 
				initializedHandler(this, eventArgs);
		}
		protected virtual void OnInitializing([NotNull] EventArgs eventArgs)
		{
			if(initializingHandler != null)
				initializingHandler(this, eventArgs);
		}
		public virtual void ClearSnapResults()
		{
			currentResults = new SnapResult[0];
			results.Clear();
		}
		/// <summary>
		/// Before FinishInitialization, or after a reset, the point is returned unsnapped with
		/// SnapType NotSnapped.
		/// </summary>
		public virtual SnapState HandleMove(PointD newLocation)
		{
			return IsInitialized ? Snap(OriginalLocation, newLocation) : new SnapState(newLocation);
		}
		SnapState Snap(PointD originalLocation, PointD newLocation)
		{
			if(inputModeContext != null && Enabled) {
				var snapLinesContext = inputModeContext;
				var canvasComponent = snapLinesContext.CanvasControl;
			
				// Converts the view-space SnapDistance into canvas units, e.g. 5 at zoom 2 gives
				// 2.5; without a canvas the zoom is taken as 1.
				double zoom = (canvasComponent != null) ? canvasComponent.Zoom : 1;
				double snapDistance = SnapDistance/zoom;

				var snapResults = new List<SnapResult>();
				var args = new SnapSearchEventArgs(snapLinesContext, originalLocation, newLocation,snapDistance, snapResults);
				OnSnapSearching(args);
				// ComputeSnapState sorts snapResults in place, so the stored currentResults are in
				// ascending weight order.
				var snapState = ComputeSnapState(snapResults, originalLocation, newLocation);
				currentResults = snapResults;

				return snapState;
			} else {
				currentResults = new SnapResult[0];

				return new SnapState(newLocation);
			}
		}
		[NotNull]
		public Model.IObservableCollection<SnapResult> SnapResults { get { return results; } }
		protected virtual SnapState ComputeSnapState([NotNull] List<SnapResult> snapResults, PointD originalLocation, PointD newLocation)
		{
			var toReturn = new SnapState(newLocation);
			if(snapResults.Count > 0) {
				// Ascending order means the heaviest result is applied last and overrides lighter
				// ones on the same axis.
				snapResults.Sort();
				foreach(var snapResult in snapResults) {
					snapResult.ApplySnap(newLocation, toReturn);
				}
			}
			return toReturn;
		}
		protected virtual void OnSnapSearching([NotNull]SnapSearchEventArgs args)
		{
			if(this.snapSearchingHandler != null)
				this.snapSearchingHandler(this, args);
		}
		/// <summary>
		/// Snaps once more with the final location, then resets; the state computed before the
		/// reset is returned. If initialization was never finished, nothing is reset.
		/// </summary>
		public virtual SnapState DragFinished(PointD newLocation)
		{
			if(IsInitialized) {
				var result = Snap(OriginalLocation, newLocation);
				Reset();
				return result;
			}
			return new SnapState(newLocation);
		}

		/// <summary>
		/// Gets or sets a value indicating whether this mode is initialized.
		/// </summary>
		public bool IsInitialized { get; private set; }
		double snapDistance;
		public double SnapDistance { 
			get {
				return snapDistance;
			} 
			set {
				snapDistance = value;
			} 
		}
		/// <summary>
		/// Also resets a drag that is still initializing, unlike DragFinished.
		/// </summary>
		public virtual void CancelDrag()
		{
			if (IsInitialized || IsInitializing) {
				Reset();
			}
		}
		PointD originalLocation;
		public PointD OriginalLocation { get { return originalLocation;} private set {originalLocation = value;} }
		static readonly SnapContext voidInstance = new VoidSnapHandler();
		[NotNull]
		public static SnapContext VoidInstance { get { return voidInstance; } }
		internal bool enabled = true;
		public bool Enabled {
			get { return enabled; }
			set {
				// Contexts whose CanModify returns false reject any change to Enabled, even to
				// false.
				if(CanModify() == false) {
					throw new NotSupportedException("The void context instance cannot be enabled");
				}
				enabled = value;
			}
		}
		/// <summary>
		/// Returns true here; returning false makes event subscriptions, VisualizeSnapResults,
		/// Enabled and the collection binding inert.
		/// </summary>
		internal virtual bool CanModify()
		{
			return true;
		}

		[NotNull]
		public virtual IInputModeContext Chain([NotNull] IInputModeContext context)
		{
			// The void instance adds nothing to a chain, so the original context is returned
			// unchanged.
			if (this == voidInstance) return context;
			return new ChainedInputModeContext(this, context);
		}
		/// <summary>
		/// An explicit snapContext wins over a lookup in context; a missing or disabled handler
		/// yields VoidInstance, so callers never receive null.
		/// </summary>
		[NotNull]
		internal static SnapContext FindHandler([CanBeNull] SnapContext snapContext, [CanBeNull] IInputModeContext context)
		{
			var handler =
				snapContext ?? (context == null ? null : context.Lookup(typeof(SnapContext)) as SnapContext);

			return (handler == null || handler.Enabled == false) ? VoidInstance : handler;
		}
		/// <summary>
		/// Rebuilds SnapResults from the last snap pass, keeping only results that the final state
		/// matches and that carry a tag.
		/// </summary>
		public virtual void Dragged(PointD mouseLocation, SnapState finalSnapState)
		{
			if(!Enabled) {
				results.Clear();
				return;
			}
			if(!IsInitialized) {
				results.Clear();
				return;
			} else {
				var snapCandidates = new HashSet<SnapResult>();
				var seenTags = new HashSet<object>();
				// Iterates from the end, i.e. from the heaviest result, so for duplicate tags the
				// heaviest matching result is the one kept.
				for(int index = currentResults.Count - 1; index >= 0; index--) {
					var snapResult = currentResults[index];
					if(!snapResult.IsSnapped(mouseLocation, finalSnapState)) {
						continue;
					}

					// Results without a tag are never displayed, even when they determined the
					// snapped location.
					if(snapResult.Tag == null) {
						continue;
					} else {
						// HashSet.Add returns false for a tag already kept, which skips lighter
						// results with the same tag.
						if(!seenTags.Add(snapResult.Tag)) 
							continue;
						snapCandidates.Add(snapResult);
					}
				}

				results.Clear();
				foreach(var snapCandidate in snapCandidates) {
					results.Add(snapCandidate);
				}
			}
		}

		private sealed class ChainedInputModeContext : IInputModeContext
		{
			private readonly SnapContext snapContext;
			private readonly IInputModeContext parentContext;

			public ChainedInputModeContext(SnapContext snapContext, IInputModeContext parentContext)
			{
				// Storing null for the void instance makes Lookup return null, so FindHandler
				// falls back to VoidInstance.
				this.snapContext = snapContext == SnapContext.VoidInstance ? null : snapContext;
				this.parentContext = parentContext;
			}

			/// <summary>
			/// Only lookups for SnapContext are answered here; every other type is delegated to the
			/// parent context.
			/// </summary>
			public object Lookup(Type type)
			{
				if(type == typeof(SnapContext)) {
					return snapContext;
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

	public class SnapSearchEventArgs : InputContextEventArgs
	{
		readonly PointD originalLocation;
		readonly PointD newLocation;
		readonly ICollection<SnapResult> snapResults;
		readonly double snapDistance;
		readonly PointD delta;
		/// <summary>
		/// snapResults is the list Snap sorts afterwards, and snapDistance is already converted
		/// into canvas units.
		/// </summary>
		public SnapSearchEventArgs([NotNull] IInputModeContext inputContext, PointD originalLocation, PointD newLocation, double snapDistance, ICollection<SnapResult> snapResults) : base(inputContext)
		{
			this.originalLocation = originalLocation;
			this.newLocation = newLocation;
			this.snapResults = snapResults;
			this.snapDistance = snapDistance;
			// Delta is computed once here, as newLocation minus originalLocation.
			delta = newLocation - originalLocation;
		}
		public PointD OriginalLocation { get { return originalLocation; } }
		public PointD NewLocation { get { return newLocation; } }
		public PointD Delta { get { return delta; } }

		public virtual void AddSnapResult([CanBeNull] SnapResult result)
		{
			// Null and the shared NullResult are dropped, so handlers may pass either without
			// checking.
			if(result == null || result == SnapResult.NullResult) return;
			snapResults.Add(result);
		}

		public double SnapDistance {
			get { return snapDistance; }
		}
	}
}
namespace zaldaNia.Canvas.Drawing.Markup {
}
