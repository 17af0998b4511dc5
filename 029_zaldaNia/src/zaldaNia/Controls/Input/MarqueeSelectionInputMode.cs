using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Drawing;

namespace zaldaNia.Controls.Input
{
	/// <summary>
	/// Implementation of an <see cref="IInputMode"/> that lets the user drag a marquee rectangle over the canvas.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	public class MarqueeSelectionInputMode : IInputMode
	{
		#region private fields

		private readonly WeakInputModeImplementation inputModeImplementation;
		private IInputModeContext context;
		private InputModeEventArgs inputModeEventArgs;
		private int priority;

		[NotNull]
		private readonly MutableRectangle marqueeRectangle;
		[NotNull]
		private GeneralPath marqueePath;

		private PointD startPoint;
		private ICanvasObject marqueeCanvasObject;

		private StateMachine.IState preparedState;
		private StateMachine.IState marqueeState;

		private bool initialized;
		private DataTemplate template;
		private Cursor validBeginCursor;

		private InputModeRecognizer validBeginRecognizer;
		private InputModeRecognizer pressedRecognizer;
		private InputModeRecognizer draggedRecognizer;
		private InputModeRecognizer releasedRecognizer;

		private InputModeRecognizer pressedRecognizerTouch;
		private InputModeRecognizer draggedRecognizerTouch;
		private InputModeRecognizer releasedRecognizerTouch;

		private bool exclusive = true;
		private bool useViewCoordinates = true;
		private Cursor marqueeCursor = Cursors.Cross;
		#endregion

		#region Events

		/// <summary>
		/// Occurs while the marquee is being dragged, before the rectangle is updated.
		/// </summary>
		public event EventHandler<InputModeEventArgs> Dragging;

		/// <summary>
		/// Occurs while the marquee is being dragged, after the rectangle has been updated.
		/// </summary>
		public event EventHandler<InputModeEventArgs> Dragged;

		/// <summary>
		/// Occurs after a marquee drag has been canceled.
		/// </summary>
		public event EventHandler<InputModeEventArgs> DragCanceled;

		/// <summary>
		/// Occurs before a marquee drag is canceled.
		/// </summary>
		public event EventHandler<InputModeEventArgs> DragCanceling;

		/// <summary>
		/// Occurs before a marquee drag is finished.
		/// </summary>
		public event EventHandler<InputModeEventArgs> DragFinishing;

		/// <summary>
		/// Occurs after a marquee drag has been finished.
		/// </summary>
		public event EventHandler<InputModeEventArgs> DragFinished;

		/// <summary>
		/// Occurs before a marquee drag starts.
		/// </summary>
		public event EventHandler<InputModeEventArgs> DragStarting;

		/// <summary>
		/// Occurs after a marquee drag has started.
		/// </summary>
		public event EventHandler<InputModeEventArgs> DragStarted;

		#endregion

		#region public Properties

		/// <summary>
		/// Gets or sets the priority of this input mode.
		/// </summary>
		public int Priority
		{
			get { return priority; }
			set
			{
				if (priority != value)
				{
					priority = value;
					// Controller is null before Install, so the new priority is then only stored.
					if (Controller != null)
					{
						Controller.OnPriorityChanged();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether this input mode runs exclusively while it is active.
		/// </summary>
		public bool Exclusive
		{
			get { return exclusive; }
			set
			{
				if (exclusive != value)
				{
					exclusive = value;
					inputModeImplementation.SetExclusive(exclusive);
				}
			}
		}

		/// <summary>
		/// Tries to stop the input mode.
		/// </summary>
		/// <returns><see langword="true"/> if the input mode has been stopped.</returns>
		public virtual bool TryStop()
		{
			// OnStopped runs only when the implementation actually agreed to stop.
			bool stopped = inputModeImplementation.TryStop();
			if (stopped)
			{
				OnStopped();
			}
			return stopped;
		}

		/// <summary>
		/// Determines whether this object is enabled.
		/// </summary>
		/// <remarks>
		/// This allows for programmatically activating/deactivating this input mode.
		/// </remarks>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual bool Enabled
		{
			get { return inputModeImplementation.IsEnabled(); }
			set { inputModeImplementation.SetEnabled(value); }
		}

		public IInputModeContext InputModeContext
		{
			get { return context; }
		}

		[CanBeNull]
		internal CanvasControl Canvas
		{
			// This throws when no context is set, that is, before Install or after Uninstall.
			get { return context.CanvasControl; }
		}
		#endregion

		/// <summary>
		/// Gets the concurrency controller this input mode has been installed with, or <code>null</code> if this input
		/// mode has not been installed (yet).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), CanBeNull]
		protected ConcurrencyController Controller
		{
			get { return inputModeImplementation.Controller; }
		}


		/// <summary>
		/// Returns a cached instance of <see cref="InputModeEventArgs"/> to be used internally.
		/// The instance is created on first use and reused until the input mode is installed or uninstalled again.
		/// </summary>
		[NotNull]
		protected virtual InputModeEventArgs GetEventArgsForPooling()
		{
			// The same instance is handed to every event during a drag. Handlers must not keep it
			// past Install or Uninstall, because both reset it.
			return inputModeEventArgs ?? (inputModeEventArgs = new InputModeEventArgs(InputModeContexts.CreateChildContext(this), this));
		}

		/// <summary>
		/// Called when the concurrency controller activates this input mode.
		/// </summary>
		protected virtual void OnConcurrencyControllerActivated() {}

		/// <summary>
		/// Called when the concurrency controller deactivates this input mode. Resets the cursor.
		/// </summary>
		protected virtual void OnConcurrencyControllerDeactivated()
		{
			// This assumes the mode is installed, because Controller is read without a null check.
			Controller.PreferredCursor = null;
		}

		/// <summary>
		/// Called when the input mode has been stopped.
		/// </summary>
		protected virtual void OnStopped()
		{
		}

		/// <summary>
		/// Called when a marquee selection has been canceled.
		/// </summary>
		protected virtual void OnCanceled()
		{
		}

		/// <summary>
		/// Initializes a new instance of MarqueeSelectionInputMode.
		/// </summary>
		public MarqueeSelectionInputMode()
		{
			var implementation = new WeakInputModeImplementation();
			// This passes on the field default, which is true, because the implementation field is
			// not yet assigned and Exclusive's setter cannot be used here.
			implementation.SetExclusive(Exclusive);
			this.inputModeImplementation = implementation;
			startPoint = new PointD(0,0);
			// Placeholder geometry only; BeginMarquee reshapes it before it is ever shown.
			marqueeRectangle = new MutableRectangle(0, 0, 100, 100);
			marqueePath = new GeneralPath(0);

			ValidBeginRecognizer = EventRecognizers.Always;
			PressedRecognizer = MouseEventRecognizers.LeftPressed;
			DraggedRecognizer = MouseEventRecognizers.LeftDragged;
			ReleasedRecognizer = MouseEventRecognizers.LeftReleased;
			CancelRecognizer = InputModeRecognizerExtensions.Or(KeyEventRecognizers.EscapePressed, MouseEventRecognizers.LostCaptureDuringDrag);

			PressedRecognizerTouch = TouchEventRecognizers.TouchDownPrimary;
			DraggedRecognizerTouch = TouchEventRecognizers.TouchMovePrimary;
			ReleasedRecognizerTouch = TouchEventRecognizers.TouchUpPrimary;
		}

		private void InitializeStateMachine()
		{
			var machine = inputModeImplementation.StateMachine;
			preparedState = machine.CreateState();
			StateMachine.IState pressedState = machine.CreateState();
			marqueeState = machine.CreateState();

			// These self-loops on the start state only forward controller activation and
			// deactivation to the overridable hooks; they do not change state.
			machine.CreateTransition(machine.StartState(), machine.StartState(), inputModeImplementation.DeactivatedRecognizer, new TransitionHandler(OnDeactivatedTransition));
			machine.CreateTransition(machine.StartState(), machine.StartState(), inputModeImplementation.ActivatedRecognizer, new TransitionHandler(OnActivatedTransition));
			// Entering the prepared state only changes the cursor. Nothing is recorded until a
			// press is recognized.
			machine.CreateTransition(machine.StartState(), preparedState, new InputModeRecognizer(ValidBeginRecognize), new TransitionHandler(ShowValidBeginCursor));

			// Mouse and touch presses share the same handler, so startPoint holds whichever input
			// pressed last.
			machine.CreateTransition(preparedState, pressedState, new InputModeRecognizer(PressedRecognize), new TransitionHandler(RecordStartPoint));
			machine.CreateTransition(preparedState, pressedState, new InputModeRecognizer(PressedRecognizeTouch), new TransitionHandler(RecordStartPoint));
			// While the begin condition keeps matching, the mode stays prepared and the cursor is
			// left alone.
			machine.CreateTransition(preparedState, preparedState, new InputModeRecognizer(ValidBeginRecognize));
			// This catch-all for the prepared state falls back to the start state and clears the
			// cursor for any event the transitions above did not take.
			machine.CreateTransition(preparedState, machine.StartState(), EventRecognizers.Always, new TransitionHandler(ResetCursor));

			machine.CreateTransition(pressedState, marqueeState, new InputModeRecognizer(DraggedRecognize), new TransitionHandler(BeginMarquee));
			machine.CreateTransition(pressedState, marqueeState, new InputModeRecognizer(DraggedRecognizeTouch), new TransitionHandler(BeginMarquee));
			// A release before any drag returns to the start state without raising events and
			// without taking the mutex.
			machine.CreateTransition(pressedState, machine.StartState(), new InputModeRecognizer(ReleasedRecognize));
			machine.CreateTransition(pressedState, machine.StartState(), new InputModeRecognizer(ReleasedRecognizeTouch));

			// A cancel event or one of the implementation's default events ends the drag through
			// CancelMarquee. The Canceling and Canceled events are raised instead of the Finish
			// pair.
			machine.CreateTransition(marqueeState, machine.StartState(), new InputModeRecognizer(OnCancelRecognizer), new TransitionHandler(CancelMarquee));
			machine.CreateTransition(marqueeState, marqueeState, new InputModeRecognizer(DraggedRecognize), new TransitionHandler(UpdateMarquee));
			machine.CreateTransition(marqueeState, marqueeState, new InputModeRecognizer(DraggedRecognizeTouch), new TransitionHandler(UpdateMarquee));
			machine.CreateTransition(marqueeState, machine.StartState(), new InputModeRecognizer(ReleasedRecognize), new TransitionHandler(FinishMarquee));
			machine.CreateTransition(marqueeState, machine.StartState(), new InputModeRecognizer(ReleasedRecognizeTouch), new TransitionHandler(FinishMarquee));
			// A stop request while dragging finishes the marquee rather than cancelling it, so
			// DragFinishing and DragFinished are raised.
			machine.CreateTransition(marqueeState, machine.StartState(), inputModeImplementation.StoppedRecognizer, new TransitionHandler(FinishMarquee));
		}

		private void OnActivatedTransition(StateMachine.ITransition transition)
		{
			OnConcurrencyControllerActivated();
		}

		private void OnDeactivatedTransition(StateMachine.ITransition transition)
		{
			OnConcurrencyControllerDeactivated();
		}

		/// <summary>
		/// Cancels the input mode.
		/// </summary>
		public virtual void Cancel()
		{
			inputModeImplementation.Cancel();
		}

		/// <summary>
		/// Gets the rectangle that spans the currently active marquee selection.
		/// </summary>
		public RectD MarqueeRectangle
		{
			get
			{
				// For the non-orthogonal case these are the world bounds of the quadrilateral, so
				// they can be larger than the area the user actually spanned on screen.
				if (UsesOrthogonalMarquee)
					return marqueeRectangle.ToRectD();
				else
					return marqueePath.GetBounds();
			}
		}

		/// <summary>
		/// Gets a new path that describes the currently active marquee selection.
		/// </summary>
		[NotNull]
		public GeneralPath MarqueePath
		{
			// Both branches build a fresh path, so changing the result never touches the internal
			// rectangle or path.
			get
			{
				// a new instance is returned in every case, so callers may modify the result
				if (UsesOrthogonalMarquee)
				{
					var result = new GeneralPath(4);
					result.AppendRectangle(marqueeRectangle, false);
					return result;
				}
				else
				{
					return (GeneralPath) marqueePath.Clone();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the marquee is spanned in view coordinates.
		/// </summary>
		/// <remarks>
		/// If this is <see langword="false"/> or the canvas projection keeps the axes aligned, the marquee is kept as a rectangle;
		/// otherwise it is kept as a general path in world coordinates.
		/// </remarks>
		[DefaultValue(true)]
		public bool UseViewCoordinates
		{
			get { return useViewCoordinates; }
			set
			{
				if (useViewCoordinates != value)
				{
					useViewCoordinates = value;
					// A change of coordinate space affects how the marquee is drawn, so the
					// current visual is redrawn immediately.
					InvalidateVisual();
				}
			}
		}

		/// <summary>
		/// Installs the input mode.
		/// </summary>
		/// <param name="context">The context to install into.</param>
		/// <param name="controller">The controller that manages this input mode.</param>
		public virtual void Install(IInputModeContext context, ConcurrencyController controller)
		{
			this.context = context;
			// The pooled event arguments are discarded here and recreated lazily for the new
			// context.
			inputModeEventArgs = null;

			// An explicit Template wins over the resource lookup. The template is captured here,
			// so setting Template after Install has no effect until the mode is installed again.
			var marqueeVisual = new MarqueeVisual(this, Template ?? (DataTemplate) context.CanvasControl.LookupResource(MarqueeRectangleTemplateKey));
			// The visual is added to the canvas on every install. Uninstall removes it again, so a
			// reinstall does not leave a duplicate behind.
			marqueeCanvasObject = context.CanvasControl.InputModeGroup.AddChild(marqueeVisual, CanvasObjectDescriptors.Visual);
			// The marquee stays hidden until a drag actually begins in BeginMarquee.
			marqueeCanvasObject.Visible = false;

			// The state machine is built only once, even when the mode is installed again. The
			// transitions call wrapper methods that read the recognizer properties on every event,
			// so later changes to PressedRecognizer and the others still take effect without
			// rebuilding it.
			if (!initialized)
			{
				initialized = true;
				InitializeStateMachine();
			}

			inputModeImplementation.Install(context, controller);
		}

		/// <summary>
		/// Gets or sets the data template used by this input mode.
		/// </summary>
		/// <value>The template.</value>
		[CanBeNull]
		public DataTemplate Template
		{
			get { return template; }
			set { template = value; }
		}

		/// <summary>
		/// Uninstalls the input mode.
		/// </summary>
		/// <param name="context">The context to uninstall from.</param>
		public virtual void Uninstall(IInputModeContext context)
		{
			// This guard lets Uninstall run even if Install never added the visual.
			if (marqueeCanvasObject != null)
			{
				marqueeCanvasObject.Remove();
				marqueeCanvasObject = null;
			}

			inputModeImplementation.Uninstall(context);

			// The context is cleared after the implementation has uninstalled, so it can still use
			// it during teardown.
			this.context = null;
			inputModeEventArgs = null;
		}

		private void ShowValidBeginCursor(StateMachine.ITransition transition)
		{
			Controller.PreferredCursor = ValidBeginCursor;
		}

		private void ResetCursor(StateMachine.ITransition transition)
		{
			Controller.PreferredCursor = null;
		}

		/// <summary>
		/// Records the start point of the marquee rectangle.
		/// </summary>
		/// <param name="transition">The transition.</param>
		private void RecordStartPoint(StateMachine.ITransition transition)
		{
			startPoint = inputModeImplementation.Location;
		}

		private void BeginMarquee(StateMachine.ITransition transition)
		{
			// The mutex is requested before any start event, so handlers already run while this
			// mode holds it. FinishMarquee and CancelMarquee release it again.
			inputModeImplementation.RequestMutex();
			OnDragStarting(GetEventArgsForPooling());
			Controller.PreferredCursor = MarqueeCursor;
			// The rectangle is updated before the visual becomes visible, so the first frame never
			// shows the placeholder or the previous marquee.
			UpdateMarqueeRectangle();
			marqueeCanvasObject.Visible = true;
			OnDragStarted(GetEventArgsForPooling());
		}

		private void UpdateMarqueeRectangle()
		{
			if (UsesOrthogonalMarquee)
			{
				marqueeRectangle.Reshape(CreateMarqueeRect(startPoint, inputModeImplementation.Location));
			}
			else
			{
				marqueePath = CreateMarqueeGeneralPath(startPoint, inputModeImplementation.Location);
			}
		}

		/// <summary>
		/// Gets or sets cancel recognizer.
		/// </summary>
		/// <value>The cancel recognizer.</value>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public InputModeRecognizer CancelRecognizer { get; set; }

		private bool OnCancelRecognizer(object sender, EventArgs e)
		{
			// The implementation's default events, such as those it recognizes on cancel, also end
			// the drag, in addition to the configurable CancelRecognizer.
			return inputModeImplementation.RecognizeDefaultEvents(sender, e) || CancelRecognizer.Invoke(sender, e);
		}

		/// <summary>
		/// Gets or sets the cursor to display while the mouse allows beginning a marquee selection.
		/// </summary>
		[CanBeNull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public Cursor ValidBeginCursor
		{
			get { return validBeginCursor; }
			set
			{
				validBeginCursor = value;
				// If the mode is already in the matching state, the new cursor is applied at once
				// rather than waiting for the next transition.
				if (Controller != null && IsCursorControllerState(preparedState))
				{
					Controller.PreferredCursor = validBeginCursor;
				}
			}
		}

		/// <summary>
		/// Gets or sets the cursor to display while actual marquee selection.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public Cursor MarqueeCursor
		{
			get { return marqueeCursor; }
			set
			{
				marqueeCursor = value;
				if (Controller != null && IsCursorControllerState(marqueeState))
				{
					Controller.PreferredCursor = marqueeCursor;
				}
			}
		}

		private bool IsCursorControllerState(StateMachine.IState state)
		{
			// This compares references on purpose. A state field is null until the state machine
			// is built, and then it never matches.
			return state != null && (object) inputModeImplementation.StateMachine.CurrentState() == (object) state;
		}

		/// <summary>
		/// Gets or sets the valid begin recognizer which is called to test if the given <paramref name="sender"/> and
		/// <paramref name="e"/>
		/// indicate that this input mode may begin a marquee selection.
		/// </summary>
		/// <value>The valid begin recognizer.</value>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public InputModeRecognizer ValidBeginRecognizer
		{
			get { return validBeginRecognizer; }
			set { validBeginRecognizer = value; }
		}

		private bool ValidBeginRecognize(object sender, EventArgs e)
		{
			return ValidBeginRecognizer.Invoke(sender, e);
		}

		/// <summary>
		/// Gets or sets the pressed event recognizer which is responsible for initiating a marquee selection
		/// </summary>
		/// <value>The pressed recognizer.</value>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public InputModeRecognizer PressedRecognizer
		{
			get { return pressedRecognizer; }
			set { pressedRecognizer = value; }
		}

		private bool PressedRecognize(object sender, EventArgs e)
		{
			return PressedRecognizer.Invoke(sender, e);
		}

		/// <summary>
		/// Gets or sets the dragged event recognizer which is responsible for initiating a marquee selection
		/// </summary>
		/// <value>The dragged recognizer.</value>
		[NotNull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public InputModeRecognizer DraggedRecognizer
		{
			get { return draggedRecognizer; }
			set { draggedRecognizer = value; }
		}

		private bool DraggedRecognize(object sender, EventArgs e)
		{
			return DraggedRecognizer.Invoke(sender, e);
		}

		/// <summary>
		/// Gets or sets the released recognizer which is responsible for finishing a marquee selection
		/// </summary>
		/// <value>The released recognizer.</value>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public InputModeRecognizer ReleasedRecognizer
		{
			get { return releasedRecognizer; }
			set { releasedRecognizer = value; }
		}

		private bool ReleasedRecognize(object sender, EventArgs e)
		{
			return ReleasedRecognizer.Invoke(sender, e);
		}


		/// <summary>
		/// Gets or sets the pressed event recognizer which is responsible for initiating a marquee selection for touch input
		/// </summary>
		/// <value>The pressed recognizer for touch input.</value>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public InputModeRecognizer PressedRecognizerTouch
		{
			get { return pressedRecognizerTouch; }
			set { pressedRecognizerTouch = value; }
		}

		private bool PressedRecognizeTouch(object sender, EventArgs e)
		{
			return PressedRecognizerTouch.Invoke(sender, e);
		}
		/// <summary>
		/// Gets or sets the dragged event recognizer which is responsible for initiating a marquee selection for touch input
		/// </summary>
		/// <value>The dragged recognizer for touch input.</value>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public InputModeRecognizer DraggedRecognizerTouch
		{
			get { return draggedRecognizerTouch; }
			set { draggedRecognizerTouch = value; }
		}

		private bool DraggedRecognizeTouch(object sender, EventArgs e)
		{
			return DraggedRecognizerTouch.Invoke(sender, e);
		}

		/// <summary>
		/// Gets or sets the released recognizer which is responsible for finishing a marquee selection for touch input
		/// </summary>
		/// <value>The released recognizer for touch input.</value>
		[NotNull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public InputModeRecognizer ReleasedRecognizerTouch
		{
			get { return releasedRecognizerTouch; }
			set { releasedRecognizerTouch = value; }
		}

		private bool ReleasedRecognizeTouch(object sender, EventArgs e)
		{
			return ReleasedRecognizerTouch.Invoke(sender, e);
		}

		private void UpdateMarquee(StateMachine.ITransition transition)
		{
			// Dragging is raised before the geometry changes, so its handlers still see the
			// previous rectangle. Dragged handlers see the new one.
			OnDragging(GetEventArgsForPooling());
			UpdateMarqueeRectangle();
			InvalidateVisual();
			OnDragged(GetEventArgsForPooling());
		}

		/// <summary>
		/// Returns the <see cref="RectD" /> given the start and end points.
		/// </summary>
		/// <param name="start">The start point.</param>
		/// <param name="end">The end point</param>
		protected virtual RectD CreateMarqueeRect(PointD start, PointD end)
		{
			return new RectD(start, end);
		}

		/// <summary>
		/// Returns the <see cref="GeneralPath" /> for the given start and end points.
		/// </summary>
		/// <param name="start">The start point.</param>
		/// <param name="end">The end point</param>
		[NotNull]
		private GeneralPath CreateMarqueeGeneralPath(PointD start, PointD end)
		{
			var marqueeGeneralPath = new GeneralPath(4);
			// The rectangle is built from the two corners in view space, so it looks axis-aligned
			// on screen. Its four corners are then mapped back to world space, which gives a
			// rotated or sheared quadrilateral when the projection is not orthogonal.
			var marqueeRect = CreateMarqueeRect(Canvas.WorldToViewCoordinates(start), Canvas.WorldToViewCoordinates(end));
			// The corners run top-left, top-right, bottom-right, bottom-left in view space, so the
			// path does not cross itself.
			marqueeGeneralPath.MoveTo(Canvas.ViewToWorldCoordinates(marqueeRect.TopLeft));
			marqueeGeneralPath.LineTo(Canvas.ViewToWorldCoordinates(marqueeRect.TopRight));
			marqueeGeneralPath.LineTo(Canvas.ViewToWorldCoordinates(marqueeRect.BottomRight));
			marqueeGeneralPath.LineTo(Canvas.ViewToWorldCoordinates(marqueeRect.BottomLeft));
			marqueeGeneralPath.Close();
			return marqueeGeneralPath;
		}

		/// <summary>
		/// Raises the <see cref="DragStarting"/> event.
		/// </summary>
		/// <param name="inputModeEventArgs">The event arguments.</param>
		protected virtual void OnDragStarting([NotNull] InputModeEventArgs inputModeEventArgs)
		{
			if (this.DragStarting != null)
			{
				this.DragStarting(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// Raises the <see cref="DragStarted"/> event.
		/// </summary>
		/// <param name="inputModeEventArgs">The event arguments.</param>
		protected virtual void OnDragStarted([NotNull] InputModeEventArgs inputModeEventArgs)
		{
			if (this.DragStarted != null)
			{
				this.DragStarted(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// Raises the <see cref="Dragging"/> event.
		/// </summary>
		/// <param name="inputModeEventArgs">The event arguments.</param>
		protected virtual void OnDragging([NotNull] InputModeEventArgs inputModeEventArgs)
		{
			if (this.Dragging != null)
			{
				this.Dragging(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// Raises the <see cref="Dragged"/> event.
		/// </summary>
		/// <param name="inputModeEventArgs">The event arguments.</param>
		protected virtual void OnDragged([NotNull] InputModeEventArgs inputModeEventArgs)
		{
			if (this.Dragged != null)
			{
				this.Dragged(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// Raises the <see cref="DragFinished"/> event.
		/// </summary>
		/// <param name="inputModeEventArgs">The event arguments.</param>
		protected virtual void OnDragFinished([NotNull] InputModeEventArgs inputModeEventArgs)
		{
			if (this.DragFinished != null)
			{
				this.DragFinished(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// Raises the <see cref="DragFinishing"/> event.
		/// </summary>
		/// <param name="inputModeEventArgs">The event arguments.</param>
		protected virtual void OnDragFinishing([NotNull] InputModeEventArgs inputModeEventArgs)
		{
			if (this.DragFinishing != null)
			{
				this.DragFinishing(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// Raises the <see cref="DragCanceled"/> event.
		/// </summary>
		/// <param name="inputModeEventArgs">The event arguments.</param>
		protected virtual void OnDragCanceled([NotNull] InputModeEventArgs inputModeEventArgs)
		{
			if (this.DragCanceled != null)
			{
				this.DragCanceled(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// Raises the <see cref="DragCanceling"/> event.
		/// </summary>
		/// <param name="inputModeEventArgs">The event arguments.</param>
		protected virtual void OnDragCanceling([NotNull] InputModeEventArgs inputModeEventArgs)
		{
			if (this.DragCanceling != null)
			{
				this.DragCanceling(this, inputModeEventArgs);
			}
		}

		/// <summary>
		/// Invalidates the marquee visualization.
		/// </summary>
		private void InvalidateVisual()
		{
			if (marqueeCanvasObject != null)
			{
				marqueeCanvasObject.Invalidate();
			}
		}

		private void FinishMarquee(StateMachine.ITransition transition)
		{
			OnDragFinishing(GetEventArgsForPooling());
			// Finishing handlers run while the marquee is still visible and the mutex is held.
			// ResetMarquee refreshes the geometry from the last location, so MarqueeRectangle in
			// DragFinished reflects the final drag position.
			ResetMarquee();
			inputModeImplementation.ReleaseMutex();
			OnDragFinished(GetEventArgsForPooling());
		}

		private void CancelMarquee(StateMachine.ITransition transition)
		{
			OnDragCanceling(GetEventArgsForPooling());
			ResetMarquee();
			inputModeImplementation.ReleaseMutex();
			OnDragCanceled(GetEventArgsForPooling());
			// OnCanceled runs last, after the mutex is released and DragCanceled has been raised.
			OnCanceled();
		}

		private void ResetMarquee()
		{
			Controller.PreferredCursor = null;
			// The rectangle is kept rather than cleared, so listeners of the finished and canceled
			// events can still read the final area.
			UpdateMarqueeRectangle();
			marqueeCanvasObject.Visible = false;
		}

		/// <summary>
		/// Gets whether the marquee is kept as an axis-aligned rectangle.
		/// </summary>
		internal bool UsesOrthogonalMarquee
		{
			get
			{
				// In world coordinates a rectangle is always used, whatever the projection.
				if (!UseViewCoordinates)
				{
					return true;
				}
				Matrix projection = Canvas.Projection.Value;
				// The marquee stays an axis-aligned rectangle when the projection only scales or
				// mirrors each axis. For example, M11 = 2, M22 = -1, M12 = M21 = 0 keeps it a
				// rectangle. Any shear or rotation makes M12 or M21 nonzero, or M11 zero, and
				// switches to the general path.
				return projection.IsIdentity || projection.M11 != 0 && projection.M12 == 0 && projection.M21 == 0 && projection.M22 != 0;
			}
		}

		/// <summary>
		/// Template key for marquee rectangle data template
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly ResourceKey MarqueeRectangleTemplateKey = new ComponentResourceKey(typeof(MarqueeSelectionInputMode), "MarqueeRectangleTemplateKey");

		/// <summary>
		/// Hosts the marquee visual.
		/// </summary>
		private sealed class MarqueeVisual : IVisualCreator
		{
			private readonly MarqueeSelectionInputMode inputMode;
			private readonly DataTemplate template;

			public MarqueeVisual(MarqueeSelectionInputMode inputMode, DataTemplate template)
			{
				this.inputMode = inputMode;
				this.template = template;
			}

			/// <summary>
			/// Creates a new marquee visual.
			/// </summary>
			/// <param name="parentContext">The render context.</param>
			/// <returns>Returns a new instance.</returns>
			public Visual CreateVisual(IRenderContext parentContext)
			{
				// If the template yields no element, an empty group is returned, and UpdateVisual
				// then leaves it untouched.
				var element = CanvasControl.GetContentInstance(template, new PointD(0, 0));
				var ui = new VisualGroup();
				if (element != null)
				{
					ui.Children.Add(element);
					UpdateVisual(parentContext, ui);
				}
				return ui;
			}

			public Visual UpdateVisual(IRenderContext parentContext, Visual oldVisual)
			{
				var ui = oldVisual as VisualGroup;
				if (ui != null)
				{
					// Only a group holding exactly the one template element gets positioned; any
					// other group is returned unchanged.
					if (ui.Children.Count == 1)
					{
						var element = ui.Children[0] as FrameworkElement;
						if (element != null)
						{
							// These points are used only by the non-orthogonal branch; the
							// orthogonal branch reads MarqueeRectangle instead.
							PointD a = inputMode.startPoint;
							PointD b = inputMode.inputModeImplementation.Location;
							if (inputMode.UsesOrthogonalMarquee)
							{
								MarqueeVisualHelper.UpdateRectangle(parentContext, element, ui, inputMode.MarqueeRectangle,
									inputMode.UseViewCoordinates ? MarqueeVisualHelper.CoordinateSpace.View : MarqueeVisualHelper.CoordinateSpace.World);
							}
							else
							{
								a = parentContext.WorldToViewCoordinates(a);
								b = parentContext.WorldToViewCoordinates(b);

								// Only two opposite view corners are mapped back to world. The
								// helper receives a diagonal, not the full quadrilateral.
								var rect = inputMode.CreateMarqueeRect(a, b);
								a = parentContext.CanvasControl.ViewToWorldCoordinates(rect.TopLeft);
								b = parentContext.CanvasControl.ViewToWorldCoordinates(rect.BottomRight);

								MarqueeVisualHelper.UpdateCorners(parentContext, element, ui, a, b,
									inputMode.UseViewCoordinates ? MarqueeVisualHelper.CoordinateSpace.View : MarqueeVisualHelper.CoordinateSpace.World);
							}
						}
					}
					return ui;
				}

				// A visual of another type is replaced by a freshly created group.
				return CreateVisual(parentContext);
			}
		}
	}
}
