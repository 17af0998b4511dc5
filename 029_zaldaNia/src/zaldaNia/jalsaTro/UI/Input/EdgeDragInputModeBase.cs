using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using InputEventArgs = zaldaNia.Canvas.Input.InputEventArgs;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	///     An abstract input mode that recognizes dragging an <see cref="IEdge" /> via touch or mouse and
	///     delegates the actual modification of the edge to <see cref="DragEdge" />.
	/// </summary>
	/// <example>
	///     The default implementation works in the following phases:
	///     <list type="number">
	///         <item>If the mode may begin a drag, the <see cref="ArmedCursor" /> is shown.</item>
	///         <item>When a drag is detected, the edge at the current location is determined.</item>
	///         <item>
	///             The <see cref="Dragging" /> event is raised, <see cref="DragEdge" /> gets called and the
	///             <see cref="Dragged" /> event is raised.
	///         </item>
	///         <item>If the action is canceled, the <see cref="DragCanceled" /> event is raised.</item>
	///     </list>
	/// </example>
	/// <seealso cref="CreateBendInputMode" />
	public abstract class EdgeDragInputModeBase : StateMachineInputMode
	{
		#region Option Bendble

		private readonly Point currentLocation;

		#endregion

		#region Option Graph

		private IGraph currentGraph;

		#endregion

		#region Option ArmedCursor

		private Cursor armedCursor;

		/// <summary>
		///     Gets or sets the cursor to display when the mode is armed, i.e. the mode will initialize a new drag on left
		///     press at this time.
		/// </summary>
		/// <value>The cursor.</value>
		/// <seealso cref="ShowArmedCursor" />
		[CanBeNull]
		public Cursor ArmedCursor
		{
			get { return armedCursor; }
			set { armedCursor = value; }
		}

		#endregion

		#region Option PressedRecognizer

		private IEventFilter pressedRecognizer;

		/// <summary>
		///     Gets or sets the recognizer that detects when this mode is asked to start the process of moving the selected
		///     object.
		/// </summary>
		/// <value>The pressed recognizer.</value>
		[NotNull]
		public IEventFilter PressedRecognizer
		{
			get { return pressedRecognizer; }
			set { pressedRecognizer = value; }
		}

		private bool IsPressed(object source, EventArgs args)
		{
			return PressedRecognizer.Filter(source, args);
		}

		#endregion

		#region Option DraggedRecognizer

		private IEventFilter draggedRecognizer;

		/// <summary>
		///     Gets or sets the recognizer that detects when this mode is asked to handle an edge dragging event.
		/// </summary>
		/// <value>The drag recognizer.</value>
		[NotNull]
		public IEventFilter DraggedRecognizer
		{
			get { return draggedRecognizer; }
			set { draggedRecognizer = value; }
		}

		private bool IsDragged(object source, EventArgs args)
		{
			return DraggedRecognizer.Filter(source, args);
		}

		#endregion

		#region Option CancelRecognizer

		private IEventFilter cancelRecognizer;

		/// <summary>
		///     Gets or sets the recognizer that detects when this mode is asked to cancel the moving process.
		/// </summary>
		/// <value>The cancel recognizer.</value>
		[NotNull]
		public IEventFilter CancelRecognizer
		{
			get { return cancelRecognizer; }
			set { cancelRecognizer = value; }
		}

		private bool IsCanceled(object source, EventArgs args)
		{
			return CancelRecognizer.Filter(source, args);
		}

		#endregion

		#region Option ReleasedRecognizer

		private IEventFilter releasedRecognizer;

		/// <summary>
		///     Gets or sets the recognizer that detects when the moving process is done.
		/// </summary>
		/// <value>The release recognizer.</value>
		[NotNull]
		public IEventFilter ReleasedRecognizer
		{
			get { return releasedRecognizer; }
			set { releasedRecognizer = value; }
		}

		private bool IsReleased(object source, EventArgs args)
		{
			return ReleasedRecognizer.Filter(source, args);
		}

		#endregion

		#region Touch Recognizers
		private IEventFilter prepareRecognizerTouch;

		/// <summary>
		///     Gets or sets the recognizer that detects when this mode is asked to start the process of moving the selected
		///     object.
		/// </summary>
		/// <value>The prepare recognizer.</value>
		[NotNull]
		public IEventFilter PrepareRecognizerTouch
		{
			get { return prepareRecognizerTouch; }
			set { prepareRecognizerTouch = value; }
		}

		private bool IsTouchPrepared(object source, EventArgs args)
		{
			return PrepareRecognizerTouch.Filter(source, args);
		}

		private IEventFilter movedRecognizerTouch;

		/// <summary>
		///     Gets or sets the recognizer that detects when this mode is asked to handle an movement event.
		/// </summary>
		/// <value>The drag recognizer.</value>
		[NotNull]
		public IEventFilter MovedRecognizerTouch
		{
			get { return movedRecognizerTouch; }
			set { movedRecognizerTouch = value; }
		}

		private bool IsTouchMoved(object source, EventArgs args)
		{
			return MovedRecognizerTouch.Filter(source, args);
		}

		private IEventFilter releasedRecognizerTouch;

		/// <summary>
		///     Gets or sets the recognizer that detects when the moving process is done.
		/// </summary>
		/// <value>The release recognizer.</value>
		[NotNull]
		public IEventFilter ReleasedRecognizerTouch
		{
			get { return releasedRecognizerTouch; }
			set { releasedRecognizerTouch = value; }
		}

		private bool IsTouchReleased(object source, EventArgs args)
		{
			return ReleasedRecognizerTouch.Filter(source, args);
		}
		#endregion

		#region Option BeginHitTestable

		private IHitTestable beginHitTestable;

		/// <summary>
		///     Indicates whether dragging should start at this view coordinate.
		/// </summary>
		/// <remarks>
		///     This is an optional IHitTestable that possibly disables the dragging operation at a certain view coordinate.
		/// </remarks>
		/// <value>The begin hit test.</value>
		public IHitTestable BeginHitTestable
		{
			get { return beginHitTestable; }
			set { beginHitTestable = value; }
		}

		#endregion

		#region Option Location

		/// <summary>
		///     The current location of the dragged element.
		/// </summary>
		/// <value>The location.</value>
		public PointD Location
		{
			get { return currentLocation.ToPointD(); }
		}

		#endregion

		#region Option Graph

		/// <summary>
		///     Gets or sets the graph.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[CanBeNull]
		public IGraph Graph
		{
			// A graph set explicitly takes precedence; otherwise it falls back to the graph from
			// the input mode context, and null when there is neither.
			get
			{
				if (currentGraph != null)
				{
					return currentGraph;
				}
				if (InputModeContext != null)
				{
					return InputModeContext.GetGraph();
				}
				return null;
			}
			set { SetGraph(value); }
		}

		#endregion

		/// <summary>
		///     Modifies the given edge for a drag at the given location.
		/// </summary>
		/// <param name="edge">The dragged edge.</param>
		/// <param name="dragLocation">The drag location.</param>
		protected abstract void DragEdge([NotNull] IEdge edge, PointD dragLocation);

		/// <summary>
		///     Creates a new instance of this class.
		/// </summary>
		protected EdgeDragInputModeBase() : this(null)
		{
		}

		/// <summary>
		///     Creates a new instance of this class using the given <see cref="IGraph" />.
		/// </summary>
		/// <param name="graph">The graph.</param>
		protected EdgeDragInputModeBase([CanBeNull] IGraph graph)
		{
			ReleasedRecognizer = MouseRecognizers.MouseLeftReleased;
			CancelRecognizer = EventRecognizerExtensions.Or(
				InputGestures.EscapePressed,
				MouseRecognizers.MouseLostCaptureDuringDrag);
			DraggedRecognizer = MouseRecognizers.MouseDragged;
			PressedRecognizer = MouseRecognizers.MouseLeftPressed;

			PrepareRecognizerTouch = TouchRecognizers.TouchLongPressedPrimary;
			MovedRecognizerTouch = TouchRecognizers.TouchMovedPrimary;
			ReleasedRecognizerTouch = TouchRecognizers.TouchUpPrimary;

			ArmedCursor = Cursors.Hand;

			currentGraph = graph;
			BeginHitTestable = new EdgeHitTestable(this);
			currentLocation = Point.Create(0, 0);
		}

		#region Internal

		/// <summary>
		/// Default begin hit test reports a hit when the point lies on any edge of the current
		/// graph, using each edge's style renderer.
		/// </summary>
		private class EdgeHitTestable : IHitTestable
		{
			private readonly EdgeDragInputModeBase owner;

			public EdgeHitTestable(EdgeDragInputModeBase owner)
			{
				this.owner = owner;
			}


			public bool IsHit(PointD p, ICanvasContext ctx)
			{
				// With no canvas or no graph nothing can be hit, so dragging never begins.
				if (owner.Canvas != null && owner.Graph != null)
				{
					ICanvasContext context = owner.GetCanvasContext();
					using (IEnumerator<IEdge> enumerator = owner.Graph.Edges.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IEdge current = enumerator.Current;
							IHitTestable hitTestable = current.Style.Renderer.GetHitTestable(current, current.Style);
							if (hitTestable.IsHit(p, context))
							{
								return true;
							}
						}
					}
				}
				return false;
			}
		}

		#endregion

		#region Overrides of AbstractInputMode

		protected override void ConfigureMachine(StateMachine machine, State startState, State canceledState,
			State stoppedState, State finishedState)
		{
			State armedState = machine.CreateState();
			State draggingState = machine.CreateState();
			// Accepts either a touch long press or a plain begin-drag hit, so a drag can start
			// from the start state without passing through the armed state.
			IEventFilter x = RecognizerFactory.AnyOf(new IEventFilter[]
			{
				RecognizerFactory.Create(new EventFilterPredicate(IsTouchPrepared)),
				RecognizerFactory.Create(new EventFilterPredicate(CanBeginDrag))
			});
			// Only arms when the pointer is over something CanBeginDrag accepts; with the default
			// BeginHitTestable that means over some edge of the graph.
			machine.AddTransition(
				startState, armedState,
				new EventFilterPredicate(CanBeginDrag),
				new TransitionHandler(ShowArmedCursor));
			// Start to dragging on x shows the armed cursor and captures the location, so a touch
			// drag gets the same setup as a mouse press.
			machine.AddTransition(
				startState, draggingState, x,
				EventRecognizerExtensions.And(
					CreateInputFeedbackTransition(InputEventArgs.FeedbackType.ActionStarted, null),
					new TransitionHandler(PrepareTouchDrag)));
			// A mouse press records LastEventLocation here, and later drag events read that stored
			// point through Location.
			machine.AddTransition(
				armedState, draggingState, new EventFilterPredicate(IsPressed),
				EventRecognizerExtensions.And(
					CreateInputFeedbackTransition(InputEventArgs.FeedbackType.ActionStarted, null),
					new TransitionHandler(UpdateLocation)));
			machine.AddTransition(
				armedState, draggingState, x,
				EventRecognizerExtensions.And(
					CreateInputFeedbackTransition(InputEventArgs.FeedbackType.ActionStarted, null),
					new TransitionHandler(PrepareTouchDrag)));
			machine.AddTransition(
				armedState, canceledState, CancelEventRecognizer,
				new TransitionHandler(CancelDrag));
			// Moving while still over an edge keeps the mode armed without re-running
			// ShowArmedCursor.
			machine.AddTransition(
				armedState, armedState, new EventFilterPredicate(CanBeginDrag));
			// Always-transition catches every other event once the pointer leaves a hit edge,
			// clearing the cursor and finishing the mode.
			machine.AddTransition(
				armedState, finishedState, RecognizerFactory.Always,
				new TransitionHandler(HideArmedCursor));
			// Each drag or touch move returns to the start state after one ProcessDrag, so every
			// recognized move handles the edge once.
			machine.AddTransition(
				draggingState, startState, new EventFilterPredicate(IsDragged),
				new TransitionHandler(ProcessDrag));
			machine.AddTransition(
				draggingState, startState, new EventFilterPredicate(IsTouchMoved),
				new TransitionHandler(ProcessDrag));
			machine.AddTransition(
				draggingState, canceledState, CancelEventRecognizer,
				new TransitionHandler(CancelDrag));
			// A mouse release goes back to armed because the pointer is still over the edge, while
			// a touch release returns to start since there is no hover.
			machine.AddTransition(
				draggingState, armedState, new EventFilterPredicate(IsReleased));
			machine.AddTransition(
				draggingState, startState, new EventFilterPredicate(IsTouchReleased));
		}

		private void CancelDrag(Transition transition)
		{
			OnDragCanceled(CreateEventArgs());
		}

		private void PrepareTouchDrag(Transition transition)
		{
			ShowArmedCursor(transition);
			UpdateLocation(transition);
		}


		/// <summary>
		///     Drags the edge that is hit at the current <see cref="Location" />.
		/// </summary>
		protected virtual void ProcessDrag(Transition t)
		{
			// Acquiring and then releasing ownership runs only when the mode may stop; if CanStop
			// is false the drag event is ignored.
			if (CanStop())
			{
				RequestOwnership();
				ReleaseOwnership();
				// Uses the location stored at press time, not the current pointer, so the same
				// edge is found for every move of one gesture.
				PointD location = Location;
				IEdge hitEdge = FindEdge(location);
				// No edge under the stored point means no events are raised and DragEdge is not
				// called.
				if (hitEdge != null)
				{
					// Dragging and Dragged receive the same event args instance, so handlers can
					// pass state from one to the other.
					InputContextEventArgs eventArgs = CreateEventArgs();
					OnDragging(eventArgs);
					DragEdge(hitEdge, location);
					OnDragged(eventArgs);
				}
			}
		}

		#endregion

		#region Event Dragging

		/// <summary>
		///     This event is raised before the hit edge is dragged.
		/// </summary>
		/// <seealso cref="OnDragging" />
		public event EventHandler<InputContextEventArgs> Dragging;

		#endregion

		#region Event Dragged

		/// <summary>
		///     This event is raised after the hit edge has been dragged.
		/// </summary>
		public event EventHandler<InputContextEventArgs> Dragged;

		/// <summary>
		///     Notifies about a drag operation by invoking the <see cref="Dragged" /> event,
		///     if any subscribers are registered.
		/// </summary>
		protected virtual void OnDragged([NotNull] InputContextEventArgs inputModeEventArgs)
		{
			if (Dragged != null)
			{
				Dragged(this, inputModeEventArgs);
			}
		}

		#endregion

		#region Event DragInitialized

		/// <summary>
		///     Notifies about an upcoming drag operation by invoking the <see cref="Dragging" /> event,
		///     if any subscribers are registered.
		/// </summary>
		/// <seealso cref="Dragging" />
		protected virtual void OnDragging([NotNull] InputContextEventArgs inputModeEventArgs)
		{
			if (Dragging != null)
			{
				Dragging(this, inputModeEventArgs);
			}
		}

		#endregion

		#region Event DragCanceled

		/// <summary>
		///     Occurs when the drag operation has been canceled.
		/// </summary>
		/// <remarks><seealso cref="OnDragCanceled" /></remarks>
		public event EventHandler<InputContextEventArgs> DragCanceled;

		/// <summary>
		///     Notifies about the canceling of the current drag operation by invoking the
		///     <see cref="DragCanceled" /> event,
		///     if any subscribers are registered.
		/// </summary>
		protected virtual void OnDragCanceled([NotNull] InputContextEventArgs inputModeEventArgs)
		{
			if (DragCanceled != null)
			{
				DragCanceled(this, inputModeEventArgs);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		///     Creates a new input mode context for this mode.
		/// </summary>
		/// <returns></returns>
		[NotNull]
		protected virtual IInputModeContext CreateInputContext()
		{
			return InputModeContext2.Create(this);
		}

		/// <summary>
		///     Find a possible edge that may act as the drag target edge.
		/// </summary>
		/// <param name="location">Used to test the hit in the coordinate system of the graph.</param>
		/// <returns></returns>
		[CanBeNull]
		protected virtual IEdge FindEdge(PointD location)
		{
			// A context-provided hit enumerator takes priority, and only its first hit is used;
			// when it exists the graph scan below is skipped even if it finds nothing.
			if (InputModeContext != null)
			{
				var hitEnumerator = InputModeContext.Get<IHitEnumerator<IEdge>>();
				if (hitEnumerator != null)
				{
					return hitEnumerator.EnumerateHits(location).FirstOrDefault();
				}
			}
			// Fallback scan returns the first edge in Graph.Edges order whose style reports a hit.
			if (Canvas != null && Graph != null)
			{
				foreach (IEdge edge in Graph.Edges)
				{
					IHitTestable hitTestable = edge.Style.Renderer.GetHitTestable(edge, edge.Style);
					if (hitTestable.IsHit(location, GetCanvasContext()))
					{
						return edge;
					}
				}
			}
			return null;
		}


		/// <summary>
		///     Returns <see langword="true" /> if a drag may begin at the last event location.
		/// </summary>
		protected virtual bool CanBeginDrag(object source, EventArgs args)
		{
			// When BeginHitTestable is null, a drag may begin anywhere, even without a canvas.
			if (BeginHitTestable != null)
			{
				return Canvas != null && BeginHitTestable.IsHit(LastEventLocation,
					GetCanvasContext());
			}
			return true;
		}

		/// <summary>
		///     Sets the PreferredCursor to the <see cref="ArmedCursor" />.
		/// </summary>
		protected virtual void ShowArmedCursor(Transition t)
		{
			PreferredCursor = ArmedCursor;
		}

		/// <summary>
		///     Sets the PreferredCursor to null.
		/// </summary>
		public virtual void HideArmedCursor(Transition t)
		{
			PreferredCursor = null;
		}

		private void UpdateLocation(Transition transition)
		{
			currentLocation.Set(LastEventLocation);
		}

		#endregion

		#region Callbacks

		/// <summary>
		///     Callback invoked when the graph has changed.
		/// </summary>
		/// <param name="oldGraph">The old graph.</param>
		/// <param name="newGraph">The new graph.</param>
		protected virtual void OnGraphChanged([CanBeNull] IGraph oldGraph, [CanBeNull] IGraph newGraph)
		{
		}

		/// <summary>
		///     Sets the graph and invokes <see cref="OnGraphChanged" /> if it has changed.
		/// </summary>
		/// <param name="newGraph">The new graph.</param>
		protected virtual void SetGraph([CanBeNull] IGraph newGraph)
		{
			// The comparison reads the Graph property, which may return the context graph, so
			// setting null while a context graph exists still counts as a change.
			if (Graph != newGraph)
			{
				IGraph graph = Graph;
				// currentGraph is updated before the callback so OnGraphChanged sees the new graph
				// through Graph.
				currentGraph = newGraph;
				OnGraphChanged(graph, newGraph);
			}
			currentGraph = newGraph;
		}

		#endregion
	}
}
