/*
 * Lets the user drag editing handles on a canvas through a state machine. Hovering over a handle
 * arms it, a press starts a drag, moves update the drag, and a release or a cancel gesture ends
 * it. The mode keeps an observable handle collection and draws it through one canvas object, whose
 * visual host reuses one drawing visual per handle. It does its own hit testing from view-space
 * distances. During a drag it moves the handle to its original location plus the pointer delta,
 * passes that through an optional snap context, and raises paired before/after events around each
 * step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Drawing;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Input mode that owns a set of handles, draws them, hit-tests them in view coordinates and
  /// drives their drag lifecycle through the states created in ConfigureMachine.
  /// </summary>
  [Obfuscation( StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false )]
  public class HandleInputMode : StateMachineInputMode {
    /// <summary>
    /// Canvas object that renders the handle collection; it exists only between Install and
    /// Uninstall, which is why every use checks it for null.
    /// </summary>
    private ICanvasObject visual;
    private IObservableCollection<IHandle> handles;
    /// <summary>
    /// Handle currently under the pointer, or the handle chosen by ActivateHandle; StartDrag turns
    /// it into the dragged handle.
    /// </summary>
    private IHandle handle;
    /// <summary>
    /// Handle whose drag is in progress; it is null outside a drag, and is cleared before the
    /// handle's own finish or cancel callbacks run.
    /// </summary>
    private IHandle draggedHandle;
    /// <summary>
    /// Handle location when the drag started; each update adds the pointer delta to it, and a
    /// cancel sends it back to the handle.
    /// </summary>
    private PointD originalHandleLocation;
    /// <summary>
    /// Pointer location when the drag started, subtracted from later pointer locations to get the
    /// drag delta.
    /// </summary>
    private PointD dragStartLocation;
    /// <summary>
    /// States kept from ConfigureMachine so ActivateHandle can walk the machine through them
    /// programmatically.
    /// </summary>
    private State armedState;
    private State allowedState;
    private State draggingState;
    /// <summary>
    /// True only while ActivateHandle runs; ActionChain reads it to choose intermediate instead of
    /// started feedback.
    /// </summary>
    private bool activatingHandle;
    /// <summary>
    /// Context handed to the handle and snap context for one drag; it is chained through the snap
    /// context when one exists.
    /// </summary>
    private IInputModeContext dragContext;
    /// <summary>
    /// Snap handler found for the current drag, or null; it is cleared when the drag finishes or is
    /// cancelled.
    /// </summary>
    private SnapContext activeSnapContext;
    /// <summary>
    /// Set while the snapping-disabled gesture is held; UpdateDrag then skips snapping and clears
    /// earlier snap results.
    /// </summary>
    private bool snappingDisabled;
    /// <summary>
    /// Built lazily on the first Render and reset on Install, so drawings come from the resources
    /// of the canvas it is installed on.
    /// </summary>
    private HandleDrawingCache drawingCache;
    private bool active = true;
    /// <summary>
    /// Chooses the canvas group for the handle visual; by default it is the last group.
    /// </summary>
    private ICanvasObjectGroupProvider<IInputMode> visualGroupProvider = CanvasObjectGroupProviders.ForLastGroup<IInputMode>();

    #region Constructor

    /// <summary>
    /// Default Constructor
    /// </summary>
    public HandleInputMode() {
      // Defaults: the left mouse button or a primary touch long-press starts a drag, Escape or
      // lost capture during a drag cancels, and Ctrl down/up turns snapping off and back on.
      PressedRecognizerTouch = TouchRecognizers.TouchLongPressedPrimary;
      ReleasedRecognizer = MouseRecognizers.MouseLeftReleased;
      CancelRecognizer = EventRecognizerExtensions.Or( InputGestures.EscapePressed, MouseRecognizers.MouseLostCaptureDuringDrag );
      DraggedRecognizer = MouseRecognizers.MouseLeftDragged;
      PressedRecognizer = MouseRecognizers.MouseLeftPressed;
      DraggedRecognizerTouch = TouchRecognizers.TouchMovedPrimary;
      ReleasedRecognizerTouch = TouchRecognizers.TouchUpPrimary;
      EnableSnappingRecognizer = InputGestures.CtrlUp;
      DisableSnappingRecognizer = InputGestures.CtrlDown;

      // Assigning through the property subscribes to the collection's add/remove events, so later
      // changes redraw the handles.
      Handles = new DefaultCollectionModel<IHandle>();
    }
    #endregion


    #region Public Properties

    [NotNull]
    public IEventFilter DisableSnappingRecognizer
    { get; set; }

    /// <summary>
    /// Each recognizer property is wrapped in a private predicate that reads the property at call
    /// time. A recognizer reassigned after ConfigureMachine therefore still takes effect.
    /// </summary>
    private bool DisableSnapping(object sender, EventArgs args) {
      return DisableSnappingRecognizer.Filter(sender, args);
    }

    [NotNull]
    public IEventFilter EnableSnappingRecognizer
    { get; set; }

    private bool EnableSnapping(object sender, EventArgs args) {
      return EnableSnappingRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets whether or not this mode shall be <code>active</code>.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public bool Active {
      // The field is read directly by IsOverHandle, so an inactive mode never arms or grabs a
      // handle.
      get { return active; }
      // Changing the value also hides or shows the installed visual; assigning the current value
      // does nothing.
      set {
        if ( active != value ) {
          active = value;
          if ( visual != null ) {
            visual.Visible = active;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the event recognizer that decides if a drag process should start.
    /// </summary>
    /// <seealso cref="PressedRecognizerTouch"/>
    /// <seealso cref="DraggedRecognizer"/>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public IEventFilter PressedRecognizer { get; set; }
    /// <summary>
    /// Machine predicate for a mouse press; it is used only on the armed-to-dragging transition.
    /// </summary>
    private bool Pressed(object sender, EventArgs args) {
      return PressedRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the event recognizer that decides if a drag should continue.
    /// </summary>
    /// <seealso cref="PressedRecognizer"/>
    /// <seealso cref="DraggedRecognizerTouch"/>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public IEventFilter DraggedRecognizer { get; set; }
    /// <summary>
    /// Machine predicate for a mouse move during a drag; it triggers HandleDragUpdate in every drag
    /// state.
    /// </summary>
    private bool IsDragged(object sender, EventArgs args) {
      return DraggedRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the event recognizer that decides if a drag should be canceled.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public IEventFilter CancelRecognizer { get; set; }
    /// <summary>
    /// Machine predicate that cancels an active drag from any drag state.
    /// </summary>
    private bool Canceled(object sender, EventArgs args) {
      return CancelRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the event recognizer that decides if a drag should end, but keep the drag's result.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public IEventFilter ReleasedRecognizer { get; set; }
    /// <summary>
    /// Mouse-release predicate. From the dragging state, before any move, it cancels; after moves,
    /// it finishes the drag. Either way it returns to the armed state.
    /// </summary>
    private bool Released(object sender, EventArgs args) {
      return ReleasedRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the event recognizer that decides if a drag should start.
    /// </summary>
    /// <seealso cref="PressedRecognizer"/>
    /// <seealso cref="DraggedRecognizerTouch"/>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public IEventFilter PressedRecognizerTouch { get; set; }
    /// <summary>
    /// Touch counterpart of Pressed. It is combined with IsOverHandle, so a long press can start a
    /// drag directly from the start state.
    /// </summary>
    private bool PressedTouch(object sender, EventArgs args) {
      return PressedRecognizerTouch.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the event recognizer that decides if a drag should continue.
    /// </summary>
    /// <seealso cref="DraggedRecognizer"/>
    /// <seealso cref="PressedRecognizerTouch"/>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public IEventFilter DraggedRecognizerTouch { get; set; }
    /// <summary>
    /// Touch move predicate. It is handled only while snapping is enabled, because the
    /// snapping-disabled state has no touch transitions.
    /// </summary>
    private bool DraggedTouch(object sender, EventArgs args) {
      return DraggedRecognizerTouch.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the event recognizer that decides if a drag should end, but keep the drag's result. 
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public IEventFilter ReleasedRecognizerTouch { get; set; }
    /// <summary>
    /// Touch release predicate. It always returns to the start state instead of the armed state,
    /// because touch has no hover.
    /// </summary>
    private bool ReleasedTouch(object sender, EventArgs args) {
      return ReleasedRecognizerTouch.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the collection of <see cref="IHandle"/> that this mode edits.
    /// </summary>
    /// <seealso cref="AddHandle(IHandle)"/>
    /// <seealso cref="RemoveHandle"/>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public IObservableCollection<IHandle> Handles {
      // Returns the collection as stored; it may be whatever a caller assigned, including null.
      get { return handles; }
      set {
        // Unsubscribes from the old collection before swapping, so it can no longer invalidate or
        // cancel drags on this mode.
        if ( handles != value ) {
          if ( handles != null ) {
            handles.ItemAdded -= Handles_ItemAdded;
            handles.ItemRemoved -= Handles_ItemRemoved;
          }
          handles = value;
          // The installed canvas object renders its user object, so it must be repointed at the
          // new collection and redrawn.
          if ( visual != null ) {
            visual.UserObject = value;
            visual.Invalidate();
          }
          if ( handles != null ) {
            handles.ItemAdded += Handles_ItemAdded;
            handles.ItemRemoved += Handles_ItemRemoved;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the snap context that is used during drags.
    /// </summary>
    [CanBeNull]
    public SnapContext SnapContext { get; set; }

    #endregion

    #region Layout

    /// <summary>
    /// Returns the handle that is currently hit or being dragged.
    /// </summary>
    [CanBeNull]
    public IHandle CurrentHandle {
      // Exposes the hovered or activated handle, which may differ from the handle being dragged.
      get { return handle; }
    }


    #endregion

    #region Public Event Handling

    #region DragFinishing

    /// <summary>
    /// Raised by FinishDrag before the final drag update is applied.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragFinishing;
    /// <summary>
    /// This event is fired when the mode is about to finish its drag process.
    /// </summary>
    protected virtual void OnDragFinishing(InputContextEventArgs inputModeEventArgs) {
      // Each raise method below checks for subscribers before invoking and passes this mode as
      // sender.
      if ( DragFinishing != null ) {
        DragFinishing( this, inputModeEventArgs );
      }
    }
    #endregion

    #region DragFinished

    /// <summary>
    /// Raised by FinishDrag after the handle has been told its final location and ownership has
    /// been released.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragFinished;
    /// <summary>
    /// This event is fired when the mode finished its drag process.
    /// </summary>
    protected virtual void OnDragFinished(InputContextEventArgs inputModeEventArgs) {
      if ( DragFinished != null ) {
        DragFinished( this, inputModeEventArgs );
      }
    }
    #endregion

    #region DragStarting

    /// <summary>
    /// Raised by StartDrag after the snap handler and drag context exist but before the handle is
    /// initialized.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragStarting;
    /// <summary>
    /// This event is fired when the mode is about to start a drag process.
    /// </summary>
    protected virtual void OnDragStarting(InputContextEventArgs inputModeEventArgs) {
      if ( DragStarting != null ) {
        DragStarting( this, inputModeEventArgs );
      }
    }

    #endregion

    #region DragStarted

    /// <summary>
    /// Raised by StartDrag after the handle and snap context are initialized, but before the snap
    /// context's FinishInitialization.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragStarted;
    /// <summary>
    /// This event is fired when the mode has started its drag process.
    /// </summary>
    protected virtual void OnDragStarted(InputContextEventArgs inputModeEventArgs) {
      if ( DragStarted != null ) {
        DragStarted( this, inputModeEventArgs );
      }
    }

    #endregion

    #region Dragging

    /// <summary>
    /// Raised by HandleDragUpdate before the handle moves; it shares one event-args instance with
    /// Dragged.
    /// </summary>
    public event EventHandler<InputContextEventArgs> Dragging;
    /// <summary>
    /// This event is fired before the mode processes a step of its drag process.
    /// </summary>
    /// <seealso cref="Dragged"/>
    protected virtual void OnDragging(InputContextEventArgs inputModeEventArgs) {
      if ( Dragging != null ) {
        Dragging( this, inputModeEventArgs );
      }
    }

    #endregion

    #region Dragged

    /// <summary>
    /// Raised by HandleDragUpdate after the handle has moved and the view was invalidated.
    /// </summary>
    public event EventHandler<InputContextEventArgs> Dragged;
    /// <summary>
    /// This event is fired when the mode continued its drag process.
    /// </summary>
    /// <seealso cref="Dragging"/>
    protected virtual void OnDragged([NotNull] InputContextEventArgs inputModeEventArgs) {
      if ( Dragged != null ) {
        Dragged( this, inputModeEventArgs );
      }
    }


    #endregion

    #region DragCanceled

    /// <summary>
    /// Raised by CancelDrag after the handle and snap context were told to cancel, before the base
    /// Canceled notification.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragCanceled;
    /// <summary>
    /// This event is fired when the mode was canceled.
    /// </summary>
    /// <seealso cref="DragCanceling"/>
    protected virtual void OnDragCanceled(InputContextEventArgs inputModeEventArgs) {
      if ( DragCanceled != null ) {
        DragCanceled( this, inputModeEventArgs );
      }
    }

    #endregion

    #region DragCanceling

    /// <summary>
    /// Raised first in CancelDrag, while the dragged handle is still set.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragCanceling;
    /// <summary>
    /// This event is fired when the mode is about to be canceled.
    /// </summary>
    protected virtual void OnDragCanceling(InputContextEventArgs inputModeEventArgs) {
      if ( DragCanceling != null ) {
        DragCanceling( this, inputModeEventArgs );
      }
    }

    #endregion

    #endregion

    #region Public Skin Methods

    /// <summary>
    /// Each key below combines this type with a handle type flag and, optionally, variant flags.
    /// HandleDrawingCache looks them up in the canvas resources to skin handles.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingDefaultKey =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Default );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingMoveKey =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Move );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingResizeKey =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Resize );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingRotateKey =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Rotate );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingShearKey =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Shear );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingInvisibleKey =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Invisible );


    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingInvisibleVariant2Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Variant2 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingInvisibleVariant3Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingInvisibleVariant4Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Variant4 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingDefaultVariant2Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Default | HandleType.Variant2 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingMoveVariant2Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Move | HandleType.Variant2 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingResizeVariant2Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Resize | HandleType.Variant2 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingRotateVariant2Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Rotate | HandleType.Variant2 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingShearVariant2Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Shear | HandleType.Variant2 );


    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingDefaultVariant3Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Default | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingMoveVariant3Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Move | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingResizeVariant3Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Resize | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingRotateVariant3Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Rotate | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingShearVariant3Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Shear | HandleType.Variant3 );


    /// <summary>
    /// Variant4 keys are built as Variant2 combined with Variant3 rather than from the Variant4
    /// flag itself.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingDefaultVariant4Key =
      new ComponentResourceKey( typeof( HandleInputMode ),
                                HandleType.Default | HandleType.Variant2 | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingMoveVariant4Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Move | HandleType.Variant2 | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingResizeVariant4Key =
      new ComponentResourceKey( typeof( HandleInputMode ),
                                HandleType.Resize | HandleType.Variant2 | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingRotateVariant4Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Rotate | HandleType.Variant2 | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingShearVariant4Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Shear | HandleType.Variant2 | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingWarpKey =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Warp );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingWarpVariant2Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Warp | HandleType.Variant2 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingWarpVariant3Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Warp | HandleType.Variant3 );

    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public static readonly ResourceKey HandleDrawingWarpVariant4Key =
      new ComponentResourceKey( typeof( HandleInputMode ), HandleType.Warp | HandleType.Variant2 | HandleType.Variant3 );
    #endregion
    #region Drawing Sets

    /// <summary>
    /// Holds one frozen drawing per variant and handle type. It is indexed by values derived from
    /// the handle type flags, so Draw is a plain array lookup.
    /// </summary>
    private class HandleDrawingCache {
      /// <summary>
      /// Maps the type bits to a column. Invisible goes to 0, Resize to 2, Rotate 3, Move 4, Shear
      /// 5 and Warp 6; Default and any unlisted type fall through to 1.
      /// </summary>
      private static int GetTypeIndex( HandleType handleType ) {
        switch ( ( handleType & HandleType.TypeMask ) ) {
          case HandleType.Invisible:
            return 0;
          case HandleType.Resize:
            return 2;
          case HandleType.Rotate:
            return 3;
          case HandleType.Move:
            return 4;
          case HandleType.Shear:
            return 5;
          case HandleType.Warp:
            return 6;
          default:
            return 1;
        }
      }

      /// <summary>
      /// Maps the variant bits to a row, 0 to 3; any combination not listed falls back to row 0.
      /// </summary>
      private static int GetSetIndex( HandleType handleType ) {
        switch ( ( handleType & HandleType.Variant4 ) ) {
          case HandleType.Variant2:
            return 1;
          case HandleType.Variant3:
            return 2;
          case HandleType.Variant4:
            return 3;
        }
        return 0;
      }

      private readonly Pen whitePen;
      private readonly Pen blackPen;
      private readonly System.Windows.Media.Drawing[,] drawings;
      private readonly Brush black = Brushes.Black;
      private readonly Brush white = Brushes.White;

      /// <summary>
      /// Context may be null, in which case no canvas resources are read and every entry gets the
      /// fallback drawing.
      /// </summary>
      public HandleDrawingCache( [CanBeNull] IInputModeContext context ) {
        whitePen = new Pen( white, 1.0 );
        blackPen = new Pen( black, 1.0 );
        // Pens and brushes are frozen so they can be shared across drawings and cannot be modified
        // afterwards.
        whitePen.Freeze();
        blackPen.Freeze();
        white.Freeze();
        black.Freeze();

        // Column order of the key table below; it must match the order of keys in each of its
        // rows.
        HandleType[] knownTypes = new[] {
          HandleType.Default, 
          HandleType.Move, 
          HandleType.Resize, 
          HandleType.Rotate, 
          HandleType.Shear,
          HandleType.Warp,
          HandleType.Invisible
        };

        // Row order of the key table. The first row's value is OR-ed into every base type, the
        // same way the other rows' variant flags are.
        HandleType[] knownVariants = new[] {
          HandleType.Invisible, 
          HandleType.Variant2, 
          HandleType.Variant3, 
          HandleType.Variant4, 
        };

        // Sized four by seven to match the two tables, although entries are stored at indices
        // computed from the combined flag value.
        drawings = new System.Windows.Media.Drawing[knownVariants.Length, knownTypes.Length];

        // Rows are variants and columns follow knownTypes; each entry is the resource key tried
        // for that combination.
        ResourceKey[,] keys = new[,] {
          {
            HandleDrawingDefaultKey, 
            HandleDrawingMoveKey, 
            HandleDrawingResizeKey, 
            HandleDrawingRotateKey,
            HandleDrawingShearKey,
            HandleDrawingWarpKey,
            HandleDrawingInvisibleKey, 
          },
          {
            HandleDrawingDefaultVariant2Key, 
            HandleDrawingMoveVariant2Key, 
            HandleDrawingResizeVariant2Key, 
            HandleDrawingRotateVariant2Key, 
            HandleDrawingShearVariant2Key, 
            HandleDrawingWarpVariant2Key, 
            HandleDrawingInvisibleVariant2Key, 
          },
          {
            HandleDrawingDefaultVariant3Key, 
            HandleDrawingMoveVariant3Key, 
            HandleDrawingResizeVariant3Key, 
            HandleDrawingRotateVariant3Key, 
            HandleDrawingShearVariant3Key, 
            HandleDrawingWarpVariant3Key, 
            HandleDrawingInvisibleVariant3Key, 
          },
          {
            HandleDrawingDefaultVariant4Key,
            HandleDrawingMoveVariant4Key,
            HandleDrawingResizeVariant4Key,
            HandleDrawingRotateVariant4Key,
            HandleDrawingShearVariant4Key,
            HandleDrawingWarpVariant4Key,
            HandleDrawingInvisibleVariant4Key,
          },
        };

        {
          CanvasControl _canvas = context != null ? context.CanvasControl : null;
          for ( int i = 0; i < knownVariants.Length; i++ ) {
            HandleType _variant = knownVariants[i];
            // Reset per row, so a missing resource inherits the drawing of the previous type in
            // the same variant only. For example, if Default is defined but Move is not, Move
            // reuses Default's drawing.
            System.Windows.Media.Drawing _previous = null;
            for ( int j = 0; j < knownTypes.Length; j++ ) {
              HandleType _handleType = knownTypes[ j ] | _variant;
              System.Windows.Media.Drawing _drawing = null;
              if ( _canvas != null ) {
                // Non-drawing resources fail the cast and are treated as missing.
                _drawing = _canvas.TryGetResource( keys[ i, j ] ) as System.Windows.Media.Drawing;
              }
              if ( _drawing == null ) {
                _drawing = _previous;
              }
              if ( _drawing == null ) {
                _drawing = GetFallbackDrawingForHandleType( _handleType );
              }
              // Stores by indices derived from the combined flags, not by i and j; a later
              // combination that maps to the same cell overwrites the earlier one.
              drawings[ GetSetIndex( _handleType ), GetTypeIndex( _handleType ) ] = _previous = _drawing;
            }
          }
        }
      }

      /// <summary>
      /// Looks up one entry in the shared resource dictionary; the handle type argument does not
      /// influence which drawing is returned.
      /// </summary>
      private System.Windows.Media.Drawing GetFallbackDrawingForHandleType( HandleType handleType ) {
        return Resources.GetDictionary()[ "HandleInputMode.Drawing" ] as System.Windows.Media.Drawing;
      }

      /// <summary>
      /// Draws at the origin; HandleVisual positions the result by setting its visual offset.
      /// </summary>
      public void Draw( DrawingContext context, IHandle handle ) {
        HandleType handleType = handle.Type;
        System.Windows.Media.Drawing drawing = drawings[ GetSetIndex( handleType ), GetTypeIndex( handleType ) ];
        context.DrawDrawing( drawing );
      }
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Creates the drawing cache on first use from the current input mode context; subclasses can
    /// override this to draw handles differently.
    /// </summary>
    protected virtual void Render( [NotNull] DrawingContext drawingContext, [NotNull] IHandle handle ) {
      if ( drawingCache == null ) {
        drawingCache = new HandleDrawingCache( InputModeContext );
      }
      drawingCache.Draw( drawingContext, handle );
    }

    /// <summary>
    /// Descriptor and visual creator for the single canvas object. Its bounds are unbounded, it is
    /// always visible and never hit, so the canvas never picks handles itself; the mode does its
    /// own hit testing.
    /// </summary>
    private sealed class HandleVisualCreator : ICanvasObjectDescriptor, IVisualCreator {
      private ICollection<IHandle> handles;
      private readonly HandleInputMode mode;

      public HandleVisualCreator( HandleInputMode mode ) {
        this.mode = mode;
      }

      /// <summary>
      /// Stores the collection handed in as the user object for later use by CreateVisual and
      /// UpdateVisual; anything that is not a handle collection becomes null and draws nothing.
      /// </summary>
      public IVisualCreator GetVisualCreator( object forUserObject ) {
        handles = forUserObject as ICollection<IHandle>;
        return this;
      }

      public bool Accepts( ICanvasObject canvasObject, ICanvasContext context ) {
        return true;
      }

      public IBoundsProvider GetBoundsProvider( object forUserObject ) {
        return RectBounds.Unbound;
      }

      public IVisibilityTest GetVisibilityTest( object forUserObject ) {
        return VisibilityTests.Always;
      }

      public IHitTestable GetHitTestable( object forUserObject ) {
        return HitTests.Never;
      }

      public Visual CreateVisual( IPaintContext ctx ) {
        HandleVisualHost host = new HandleVisualHost();
        host.UpdateVisuals( ctx, handles, mode );
        return host;
      }

      /// <summary>
      /// Reuses an existing host so per-handle visuals survive redraws; any other visual is
      /// replaced by a new host.
      /// </summary>
      public Visual UpdateVisual( IPaintContext ctx, Visual oldVisual ) {
        HandleVisualHost host = oldVisual as HandleVisualHost;
        if ( host != null ) {
          host.UpdateVisuals( ctx, handles, mode );
          return host;
        }
        return CreateVisual( ctx );
      }
    }

    /// <summary>
    /// Keeps a pool of HandleVisual children in the same order as the handle collection, growing or
    /// shrinking it as the collection changes.
    /// </summary>
    private sealed class HandleVisualHost : CanvasLayer {
      static readonly ICollection<IHandle> none = EmptyCollection<IHandle>.Instance;
      private Transform viewTransform;
      private readonly List<HandleVisual> visuals = new List<HandleVisual>();

      /// <summary>
      /// Visual for one handle: its content is the skin drawing and its offset is the handle's view
      /// position.
      /// </summary>
      private sealed class HandleVisual : DrawingVisual {
        private HandleType handleType;
         public void Update( IHandle current, IPaintContext rtx, HandleInputMode mode ) {
           // Re-renders only when the handle type differs from the type last drawn; the position
           // below is updated on every call.
           if ( current.Type != handleType ) {
             handleType = current.Type;
             using ( DrawingContext context = RenderOpen() ) {
               mode.Render( context, current );
             }
           }
           // Offset flags nudge the drawn position in view pixels: east +2, west −3, south +2,
           // north −3. IsHandleHit applies the same shifts so the hit area matches what is drawn.
           HandleType t = current.Type & HandleType.OffsetMask;
           PointD viewLocation = rtx.WorldToView( current.Location.ToPointD() );
           if ( ( t & HandleType.OffsetEast ) == HandleType.OffsetEast ) {
             viewLocation.X += 2;
           }
           if ( ( t & HandleType.OffsetWest ) == HandleType.OffsetWest ) {
             viewLocation.X -= 3;
           }
           if ( ( t & HandleType.OffsetSouth ) == HandleType.OffsetSouth ) {
             viewLocation.Y += 2;
           }
           if ( ( t & HandleType.OffsetNorth ) == HandleType.OffsetNorth ) {
             viewLocation.Y -= 3;
           }
          
            VisualOffset = new Vector( viewLocation.X, viewLocation.Y );
         }
      }

      internal HandleVisualHost() {
        viewTransform = RenderTransform;
      }

      internal void UpdateVisuals( IPaintContext rtx, ICollection<IHandle> items, HandleInputMode mode ) {
        // Reassigns the render transform only when the view transform reference changes, avoiding
        // needless layout work.
        if ( rtx.ViewTransform != viewTransform ) {
          RenderTransform = viewTransform = rtx.ViewTransform;
        }
        // A null collection is treated as empty, which removes every pooled visual.
        if ( items == null ) {
          items = none;
        }

        int count = items.Count;
        int visualCount = this.visuals.Count;
        // Shrinking path. With 5 visuals and 3 handles, the first 3 are updated, visuals 3 and 4
        // are detached from Children, and RemoveRange(3, 2) trims the list.
        if ( count <= visualCount ) {
          int i = 0;
          foreach ( IHandle current in items ) {
            this.visuals[ i ].Update( current, rtx, mode );
            ++i;
          }
          int used = i;
          for ( ; i < visualCount; i++ ) {
            HandleVisual _ve = this.visuals[ i ];
            this.visuals[ i ] = null;
            Children.Remove( _ve );
          }
          if ( used < this.visuals.Count ) {
            this.visuals.RemoveRange( used, this.visuals.Count - used );
          }
        } else {
          // Growing path. With 3 visuals and 5 handles, the 3 existing visuals are updated in
          // enumeration order and then 2 new ones are created. This relies on Count matching what
          // the enumerator yields.
          IEnumerator<IHandle> _enumerator = items.GetEnumerator();
          for ( int i = 0; i < visualCount; i++ ) {
            _enumerator.MoveNext();
            this.visuals[ i ].Update( _enumerator.Current, rtx, mode );
          }
          if ( this.visuals.Capacity < count ) {
            // Reserves 5 extra slots beyond the needed count so small later growth does not
            // reallocate.
            this.visuals.Capacity = count + 5;
          }
          while ( _enumerator.MoveNext() ) {
            HandleVisual _vis = new HandleVisual();
            _vis.Update( _enumerator.Current, rtx, mode );
            this.visuals.Add( _vis );
            Children.Add( _vis );
          }
        }
      }

    }

    #endregion

    #region Event Handling


    /// <summary>
    /// Any collection change redraws the handles, including changes made directly on the collection
    /// rather than through AddHandle.
    /// </summary>
    private void Handles_ItemAdded( object sender, ItemEventArgs<IHandle>  e) {
      Invalidate();
    }

    private void Handles_ItemRemoved( object sender, ItemEventArgs<IHandle>  e) {
      // Removing the handle being dragged cancels the drag, so the machine never keeps driving a
      // handle that is no longer shown.
      if ( e.Item == draggedHandle && draggedHandle != null ) {
        Cancel();
      }
      Invalidate();
    }

    #endregion

    #region Drawing

    public ICanvasObjectGroupProvider<IInputMode> CanvasGroupProvider {
      get { return visualGroupProvider; }
      set {
        if ( visualGroupProvider != value ) {
          visualGroupProvider = value;
          // When installed, moves the existing visual into the group chosen by the new provider
          // rather than waiting for the next install.
          if ( visual != null && Canvas != null ) {
            ICanvasObjectGroup group = visualGroupProvider.GetCanvasObjectGroup( Canvas, this );
            if ( visual.Group != group ) {
              visual.Group = group;
            }
          }
        }
      }
    }

    /// <summary>
    /// Clears the drawing cache so skins are looked up again on the newly installed canvas, then
    /// adds the handle visual with the current visibility.
    /// </summary>
    public override void Install( IInputModeContext context ) {
      base.Install( context );
      drawingCache = null;
      visual = Canvas.Add( handles, new HandleVisualCreator( this ), visualGroupProvider.GetCanvasObjectGroup( Canvas, this ) );
      visual.Visible = active;
    }

    /// <summary>
    /// Removes the visual before the base uninstall, which may clear the canvas that owns it.
    /// </summary>
    public override void Uninstall( IInputModeContext context ) {
      if ( visual != null ) {
        visual.Remove();
        visual = null;
      }
      base.Uninstall( context );
    }

    /// <summary>
    /// Redraws the handle visual as well as whatever the base mode invalidates.
    /// </summary>
    protected override void Invalidate() {
      if ( visual != null ) {
        visual.Invalidate();
      }
      base.Invalidate();
    }

    /// <summary>
    /// Builds the drag graph. Start arms on hover; armed starts dragging on a press. Dragging moves
    /// to allowed on the first move; allowed and denied differ only in whether snapping runs. A
    /// release from dragging before any move cancels, while a release after moves finishes.
    /// </summary>
    protected override void ConfigureMachine( StateMachine machine, State startState,
                                              State canceledState, State stoppedState, State finishedState ) {

      armedState = machine.CreateState( Arm );
      // Entering the start state drops the hover cursor, so leaving a handle restores the default
      // cursor.
      machine.StartState.StateEntered += ClearPreferredCursor;

      allowedState = machine.CreateState();
      State deniedState = machine.CreateState();
      draggingState = machine.CreateState();

      // True for a touch long-press or for the pointer being over a handle. This lets touch, which
      // has no hover, reach a drag without going through the armed state.
      IEventFilter pressedOrHit = RecognizerFactory.AnyOf( new IEventFilter[] {
        RecognizerFactory.Create( new EventFilterPredicate( PressedTouch ) ),
        RecognizerFactory.Create( new EventFilterPredicate( IsOverHandle ) )
      } );

      // Each drag-start chain reports started feedback, or intermediate feedback when
      // ActivateHandle drives it, and then calls StartDrag.
      machine.AddTransition( machine.StartState, draggingState, pressedOrHit,
        CreateActionChain( CreateInputFeedbackTransition( InputEventArgs.FeedbackType.ActionStarted, null ),
                           CreateInputFeedbackTransition( InputEventArgs.FeedbackType.IntermediateAction, null ), StartDrag ) );
      machine.AddTransition( machine.StartState, armedState, IsOverHandle );
      machine.AddTransition( armedState, draggingState, Pressed,
        CreateActionChain( CreateInputFeedbackTransition( InputEventArgs.FeedbackType.ActionStarted, null ),
                           CreateInputFeedbackTransition( InputEventArgs.FeedbackType.IntermediateAction, null ), StartDrag ) );
      machine.AddTransition( armedState, draggingState, pressedOrHit,
        CreateActionChain( CreateInputFeedbackTransition( InputEventArgs.FeedbackType.ActionStarted, null ),
                           CreateInputFeedbackTransition( InputEventArgs.FeedbackType.IntermediateAction, null ), StartDrag ) );
      machine.AddTransition( armedState, armedState, IsOverHandle );
      // Unconditional fallback: an armed mode that sees neither a press nor a handle under the
      // pointer returns to start.
      machine.AddTransition( armedState, machine.StartState, RecognizerFactory.Always );

      // The first move after a press performs a drag update and enters the snapping-enabled state.
      machine.AddTransition( draggingState, allowedState, IsDragged, HandleDragUpdate );
      machine.AddTransition( draggingState, allowedState, DraggedTouch, HandleDragUpdate );
      machine.AddTransition( draggingState, armedState, Released, CancelDrag );
      machine.AddTransition( draggingState, machine.StartState, ReleasedTouch, CancelDrag );
      machine.AddTransition( draggingState, machine.StartState, Canceled, CancelDrag );
      machine.AddTransition( draggingState, machine.StartState, CancelEventRecognizer, CancelDrag );

      // Holding the snapping-disabled gesture moves to the denied state. That state handles only
      // mouse moves and mouse releases, not touch.
      machine.AddTransition( allowedState, deniedState, DisableSnapping, SnappingDisabled );
      machine.AddTransition( allowedState, allowedState, IsDragged, HandleDragUpdate );
      machine.AddTransition( allowedState, allowedState, DraggedTouch, HandleDragUpdate );
      machine.AddTransition( allowedState, machine.StartState, ReleasedTouch, FinishDrag );
      machine.AddTransition( allowedState, machine.StartState, Canceled, CancelDrag );
      machine.AddTransition( allowedState, machine.StartState, CancelEventRecognizer, CancelDrag );
      machine.AddTransition( allowedState, armedState, Released, FinishDrag );

      machine.AddTransition( deniedState, allowedState, EnableSnapping, SnappingEnabled );
      machine.AddTransition( deniedState, deniedState, IsDragged, HandleDragUpdate );
      machine.AddTransition( deniedState, machine.StartState, Canceled, CancelDrag );
      machine.AddTransition( deniedState, machine.StartState, CancelEventRecognizer, CancelDrag );
      machine.AddTransition( deniedState, armedState, Released, FinishDrag );
    }

    /// <summary>
    /// Wraps three handlers into one delegate bound to a fresh ActionChain, so feedback can depend
    /// on activatingHandle at run time.
    /// </summary>
    private TransitionHandler CreateActionChain( TransitionHandler primaryAction, TransitionHandler fallbackAction,
                                                 TransitionHandler finalAction ) {
      ActionChain chain = new ActionChain();
      chain.primaryAction = primaryAction;
      chain.fallbackAction = fallbackAction;
      chain.finalAction = finalAction;
      chain.owner = this;
      return chain.Execute;
    }

    /// <summary>
    /// Re-runs the drag update when the modifier changes, so the handle jumps between snapped and
    /// raw positions without waiting for the pointer to move.
    /// </summary>
    private void SnappingEnabled( Transition t ) {
      snappingDisabled = false;
      if ( activeSnapContext != null && activeSnapContext.Enabled ) {
        HandleDragUpdate( t );
      }
    }

    private void SnappingDisabled( Transition t ) {
      snappingDisabled = true;
      if ( activeSnapContext != null && activeSnapContext.Enabled ) {
        HandleDragUpdate( t );
      }
    }

    /// <summary>
    /// Restores the handle to the location saved at drag start and cancels snapping. The field is
    /// cleared before callbacks run, so a re-entrant removal event does not cancel twice.
    /// </summary>
    protected virtual void CancelDrag( Transition t ) {
      OnDragCanceling( CreateEventArgs() );
      ReleaseOwnership();
      IHandle _handle = draggedHandle;
      draggedHandle = null;
      if ( _handle != null ) {
        _handle.CancelDrag( dragContext, originalHandleLocation );
        Invalidate();
      }
      if ( activeSnapContext != null ) {
        activeSnapContext.CancelDrag();
        activeSnapContext = null;
      }
      OnDragCanceled( CreateEventArgs() );
      OnCanceled( CreateEventArgs() );
    }

    /// <summary>
    /// Starts dragging a given handle without a pointer press. It resets the machine and steps
    /// start, armed, dragging, then allowed. For example, with the handle at (10,10) and the
    /// pointer at (14,12), the drag starts at (10,10) and the first update moves the handle to
    /// (14,12).
    /// </summary>
    public virtual void ActivateHandle( [NotNull] IHandle handle ) {
      activatingHandle = true;
      try {
        StateMachine machine = Machine;
        machine.Reset();
        RequestOwnership();
        PointD location = LastEventLocation;
        State state = machine.CurrentState;
        // Each step sets handle before and after the transition, so CurrentHandle names the
        // activated handle whatever the transition's handlers did.
        if ( state == machine.StartState ) {
          this.handle = handle;
          // Pretends the event happened on the handle, so StartDrag records the handle location as
          // the drag start.
          LastEventLocation = handle.Location.ToPointD();
          machine.TakeTransition( machine.FindTransition( state, armedState ) );
          this.handle = handle;
        }
        state = machine.CurrentState;
        if ( state == armedState ) {
          this.handle = handle;
          LastEventLocation = handle.Location.ToPointD();
          machine.TakeTransition( machine.FindTransition( state, draggingState ) );
          this.handle = handle;
        }
        state = machine.CurrentState;
        if ( state == draggingState ) {
          this.handle = handle;
          // Restores the real pointer location before the first update, producing the jump from
          // handle to pointer.
          LastEventLocation = location;
          machine.TakeTransition( machine.FindTransition( state, allowedState ) );
          this.handle = handle;
        }
        state = machine.CurrentState;
        if ( state == allowedState ) {
          this.handle = handle;
        }
      } finally {
        activatingHandle = false;
      }
    }

    /// <summary>
    /// Predicate used for hovering and starting: it picks the nearest hit handle, coarse for touch
    /// and fine otherwise, and updates the cursor when the hovered handle changes.
    /// </summary>
    protected virtual bool IsOverHandle( object sender, EventArgs args ) {
      if ( !active ) {
        return false;
      }
      IHandle hit;
      if ( args is Touch2DEventArgs ) {
        hit = FindNearestTouchHandle( LastEventLocation );
      } else {
        hit = FindNearestHandle( LastEventLocation );
      }
      // When nothing is hit, handle becomes null but the cursor is left alone; entering the start
      // state clears it instead.
      if ( hit != handle ) {
        handle = hit;
        if ( handle != null ) {
          PreferredCursor = handle.Cursor;
        }
      }
      return handle != null;
    }


    #region Implementation of IInputMode
    /// <summary>
    /// Arming always re-enables snapping, so a modifier held during an earlier drag does not carry
    /// over.
    /// </summary>
    protected virtual void Arm( State newState, State oldState ) {
      snappingDisabled = false;
      if ( handle != null ) {
        PreferredCursor = handle.Cursor;
      }
    }

    protected virtual void ClearPreferredCursor( State newState, State oldState ) {
      PreferredCursor = null;
    }

    #endregion



    /// <summary>
    /// If no handle was recorded, for example after a transition without hover, probes the last
    /// mouse event before starting.
    /// </summary>
    protected virtual void StartDrag( Transition t ) {
      if ( handle == null && Canvas != null ) {
        IsOverHandle( Canvas, Canvas.LastMouse2DEvent );
      }
      RequestOwnership();
      // Looks up the snap handler once per drag; CreateDragContext then chains through it.
      activeSnapContext = SnapContext.FindHandler( SnapContext, InputModeContext );
      dragContext = CreateDragContext();
      OnDragStarting( CreateEventArgs() );
      if ( handle != null ) {
        draggedHandle = handle;
        dragStartLocation = LastEventLocation;
        originalHandleLocation = draggedHandle.Location.ToPointD();
        activeSnapContext.InitializeDrag( dragContext, originalHandleLocation );
        draggedHandle.InitializeDrag( dragContext );
        PreferredCursor = draggedHandle.Cursor;
      } else {
        draggedHandle = null;
        dragStartLocation = originalHandleLocation = LastEventLocation;
        activeSnapContext.InitializeDrag( dragContext, originalHandleLocation );
      }
      OnDragStarted( CreateEventArgs() );
      activeSnapContext.FinishInitialization();
    }

    /// <summary>
    /// Returns a context for this mode, wrapped by the active snap context when there is one.
    /// </summary>
    [NotNull]
    protected virtual IInputModeContext CreateDragContext() {
      if ( activeSnapContext != null ) {
        return activeSnapContext.Chain( InputModeContext2.Create( this ) );
      }
      return InputModeContext2.Create( this );
    }

    /// <summary>
    /// One event-args instance is shared by Dragging and Dragged, so subscribers can pass state
    /// between the two.
    /// </summary>
    protected virtual void HandleDragUpdate( Transition t ) {
      InputContextEventArgs _em = CreateEventArgs();
      OnDragging( _em );
      UpdateDrag();
      OnDragged( _em );
    }

    /// <summary>
    /// Applies the last pointer position before computing the final location. The snap context's
    /// result wins over the raw location.
    /// </summary>
    protected virtual void FinishDrag( Transition t ) {
      OnDragFinishing( CreateEventArgs() );

      UpdateDrag();

      IHandle _handle = draggedHandle;
      if ( _handle != null ) {
        draggedHandle = null;
        PointD releaseLocation = LastEventLocation;
        // Same formula as UpdateDrag: original location plus the pointer delta since drag start.
        PointD modelLocation = originalHandleLocation + ( releaseLocation - dragStartLocation );
        if ( activeSnapContext != null ) {
          modelLocation = activeSnapContext.DragFinished( modelLocation ).Location;
          activeSnapContext = null;
        }
        _handle.DragFinished( dragContext, originalHandleLocation, modelLocation );
        PreferredCursor = _handle.Cursor;
      }
      ReleaseOwnership();
      OnDragFinished( CreateEventArgs() );
    }
    #endregion

    #region Output / Updating

    /// <summary>
    /// Core move step. With original (100,50), start pointer (102,51) and current pointer (110,60),
    /// the raw location is (108,59). Snapping may replace it before the handle moves.
    /// </summary>
    private void UpdateDrag() {
      PointD _bmv = LastEventLocation;
      IHandle _handle = draggedHandle;
      if ( _handle != null ) {
        PointD gmv = originalHandleLocation + ( _bmv - dragStartLocation );
        // Starts as the raw location so that, without snapping, the handle follows the pointer
        // exactly.
        SnapState snapState = new SnapState( gmv );
        if ( activeSnapContext != null ) {
          if ( !snappingDisabled ) {
            snapState = activeSnapContext.HandleMove( gmv );
          } else {
            // Keeps stale snap results from being shown while snapping is switched off.
            activeSnapContext.ClearSnapResults();
          }
        }
        _handle.HandleMove( dragContext, originalHandleLocation, snapState.Location );
        if ( activeSnapContext != null ) {
          // Reports both the raw location and the snapped result, so the snap context can draw its
          // feedback.
          activeSnapContext.Dragged( gmv, snapState );
        }
        PreferredCursor = _handle.Cursor;
        Invalidate();
      }
    }

    /// <summary>
    /// Compares view-space distances on each axis separately, giving a square hit area around the
    /// offset-adjusted handle position. With HitTestRadius 3 the limit is 4.5, so dx 4 and dy 1 is
    /// a hit with distance 5.
    /// </summary>
    protected virtual bool IsHandleHit( IHandle handle, PointD location, out double distance ) {
      PointD pointerViewLocation = Canvas.WorldToView( location );
      PointD handleViewLocation = Canvas.WorldToView( handle.Location.ToPointD() );
      HandleType t = handle.Type;
      t &= HandleType.OffsetMask;
      if ( ( t & HandleType.OffsetEast ) == HandleType.OffsetEast ) {
        handleViewLocation.X += 2;
      }
      if ( ( t & HandleType.OffsetWest ) == HandleType.OffsetWest ) {
        handleViewLocation.X -= 3;
      }
      if ( ( t & HandleType.OffsetSouth ) == HandleType.OffsetSouth ) {
        handleViewLocation.Y += 2;
      }
      if ( ( t & HandleType.OffsetNorth ) == HandleType.OffsetNorth ) {
        handleViewLocation.Y -= 3;
      }
      double _dx = Math.Abs( handleViewLocation.X - pointerViewLocation.X );
      double _dy = Math.Abs( handleViewLocation.Y - pointerViewLocation.Y );
      // Value used when no canvas is available; otherwise it is the canvas hit radius plus 1.5.
      double _diameter = 3;
      if ( Canvas != null ) {
        _diameter = Canvas.HitTestRadius + 1.5;
      }
      if ( _dx <= _diameter && _dy <= _diameter ) {
        // Manhattan distance, used by FindNearestHandle to rank overlapping hits.
        distance = _dx + _dy;
        return true;
      }
      // A miss reports a very large distance so it never beats a real hit.
      distance = int.MaxValue;
      return false;
    }

    /// <summary>
    /// Larger hit area for touch. With HitTestRadius 3 the base is 6; a handle without the north
    /// offset gets a limit of 12 on each axis.
    /// </summary>
    protected virtual bool IsHandleHitCoarse( IHandle handle, PointD location, out double distance ) {
      PointD pointerViewLocation = Canvas.WorldToView( location );
      PointD handleViewLocation = Canvas.WorldToView( handle.Location.ToPointD() );
      double _diameter = Canvas != null ? Canvas.HitTestRadius + 3 : 6;
      double _height = _diameter;
      HandleType t = handle.Type;
      t &= HandleType.OffsetMask;
      if ( ( t & HandleType.OffsetEast ) == HandleType.OffsetEast ) {
        // The offset shift uses the base value before any doubling, so an east offset moves the
        // centre by 5 when the base is 6.
        handleViewLocation.X += _height - 1;
      }
      if ( ( t & HandleType.OffsetWest ) == HandleType.OffsetWest ) {
        handleViewLocation.X -= _height;
      }
      if ( ( t & HandleType.OffsetSouth ) == HandleType.OffsetSouth ) {
        handleViewLocation.Y += _height - 1;
      }
      if ( ( t & HandleType.OffsetNorth ) == HandleType.OffsetNorth ) {
        handleViewLocation.Y -= _height;
      } else {
        _height *= 2;
      }
      double _dx = Math.Abs( handleViewLocation.X - pointerViewLocation.X );
      double _dy = Math.Abs( handleViewLocation.Y - pointerViewLocation.Y );
      if ( _dx <= _height && _dy <= _height ) {
        distance = _dx + _dy;
        return true;
      }
      distance = int.MaxValue;
      return false;
    }

    /// <summary>
    /// Picks the hit handle with the smallest distance. Ties keep the earlier handle because of the
    /// strict comparison, and no hit returns null.
    /// </summary>
    protected virtual IHandle FindNearestHandle( PointD location ) {
      double hd = double.MaxValue;
      IHandle handle = null;
      foreach ( IHandle _h in this.handles ) {
        double _d;
        if ( IsHandleHit( _h, location, out _d ) && _d < hd ) {
          handle = _h;
          hd = _d;
        }
      }
      return handle;
    }

    /// <summary>
    /// Same selection as FindNearestHandle, using the coarse touch test.
    /// </summary>
    protected virtual IHandle FindNearestTouchHandle( PointD location ) {
      double hd = double.MaxValue;
      IHandle handle = null;
      foreach ( IHandle _h in this.handles ) {
        double _d;
        if ( IsHandleHitCoarse( _h, location, out _d ) && _d < hd ) {
          handle = _h;
          hd = _d;
        }
      }
      return handle;
    }
    #endregion

    #region Public Methods - Handling Handles

    /// <summary>
    /// Adds a default <see cref="IHandle"/> for a given <see cref="IMutablePoint"/>.
    /// </summary>
    /// <param name="p">Each<see cref="IHandle"/> represents a <see cref="IMutablePoint"/>
    /// and operates on that data</param>
    /// <seealso cref="AddHandle(IMutablePoint,System.Windows.Input.Cursor,HandleType)"/>
    /// <seealso cref="AddHandle(IHandle)"/>
    public virtual IHandle AddHandle( IMutablePoint p ) {
      // Wraps the point in a default-type handle with no cursor and registers it through
      // AddHandle(IHandle).
      PointHandle _handle = PointHandle.Create( p, p, null, HandleType.Default );
      AddHandle( _handle );
      return _handle;
    }

    /// <summary>
    /// Adds a <see cref="IHandle"/> for a given <see cref="IMutablePoint"/> with a specific <see cref="Cursor"/> and
    /// <see cref="HandleType"/>.
    /// </summary>
    /// <param name="p">Each<see cref="IHandle"/> represents a <see cref="IMutablePoint"/>
    /// and operates on that data</param>
    /// <param name="cursor">The cursor to use when the user hovers this handle.</param>
    /// <param name="handleType">The visual type of the handle.</param>
    /// <seealso cref="AddHandle(IMutablePoint)"/>
    /// <seealso cref="AddHandle(IHandle)"/>
    public IHandle AddHandle( IMutablePoint p, Cursor cursor, HandleType handleType ) {
      // Same as the point overload, with a caller-chosen cursor and handle type.
      PointHandle _handle = PointHandle.Create( p, p, cursor, handleType );
      AddHandle( _handle);
      return _handle;
    }

    /// <summary>
    /// Adds a registered <paramref name="handle"/> to the <see cref="Handles"/> collection.
    /// </summary>
    /// <remarks>A <see cref="IHandle"/> will only be registered once.</remarks>
    /// <param name="handle">The handle to be added
    /// <seealso cref="AddHandle(IMutablePoint)"/>
    /// <seealso cref="AddHandle(IMutablePoint,System.Windows.Input.Cursor,HandleType)"/>
    /// </param>
    public void AddHandle( IHandle handle ) {
      // Adding a handle that is already present does nothing, so duplicates never appear in the
      // collection.
      if ( !handles.Contains( handle ) ) {
        handles.Add( handle );
        Invalidate();
      }
    }

    /// <summary>
    /// Removes a registered <paramref name="handle"/> from the <see cref="Handles"/> collection.
    /// </summary>
    /// <param name="handle">The handle to be removed.</param>
    public void RemoveHandle( IHandle handle ) {
      // Removing a handle that is not present does nothing. Removing the dragged handle cancels
      // its drag through Handles_ItemRemoved.
      if ( handles.Remove( handle ) ) {
        Invalidate();
      }
    }

    #endregion

    /// <summary>
    /// Holds three handlers for one transition: the primary or fallback action first, depending on
    /// the owner's activatingHandle flag, then the final action.
    /// </summary>
    private sealed class ActionChain {
      public HandleInputMode owner;
      public TransitionHandler primaryAction;
      public TransitionHandler fallbackAction;
      public TransitionHandler finalAction;

      public void Execute( Transition t ) {
        // Read at execution time rather than when the chain is built, so one chain serves both
        // user and programmatic drags.
        if ( owner.activatingHandle ) {
          fallbackAction( t );
        } else {
          primaryAction( t );
        }
        finalAction( t );
      }
    }

  }
}
