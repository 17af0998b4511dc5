using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// An input mode that allows for moving an <see cref="IHandle"/> around, e.g. to resize or rotate an object.
  /// </summary>
  /// <remarks>
  /// This input mode helps to implement interactive editing of objects such as
  /// resizing, rotating, moving, or reshaping, by e. g. dragging a handle around using the left mouse button or fingers for touch screens.
  /// </remarks>
  /// <seealso cref="IHandle"/>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class HandleInputMode : IInputMode
  {
    /// <summary>
    /// Stores data about how to display the handles. Stores a <see cref="Drawing"/> holding the look of the handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingDefaultKey = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.Default );

    /// <summary>
    /// Stores data about how to display the move handles. Stores a <see cref="Drawing"/> holding the look of the move handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingMoveKey = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.Move );

    /// <summary>
    /// Stores data about how to display the resize handles. Stores a <see cref="Drawing"/> holding the look of the resize handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingResizeKey = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.Resize );

    /// <summary>
    /// Stores data about how to display the rotate handles. Stores a <see cref="Drawing"/> holding the look of the rotate handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingRotateKey = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.Rotate );
    
    /// <summary>
    /// Stores data about how to display the shear handles. Stores a <see cref="Drawing"/> holding the look of the shear handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingShearKey = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.Shear );

    /// <summary>
    /// Stores data about how to display the invisible handles. Stores a <see cref="Drawing"/> holding the look of the invisible handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingInvisibleKey = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.Invisible );

    /// <summary>
    /// Stores data about how to display the invisible variant 2 handles. Stores a <see cref="Drawing"/> holding the look of the invisible variant 2 handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingInvisibleVariant2Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.InvisibleVariant2);

    /// <summary>
    /// Stores data about how to display the invisible variant 3 handles. Stores a <see cref="Drawing"/> holding the look of the invisible variant 3 handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingInvisibleVariant3Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.InvisibleVariant3);

    /// <summary>
    /// Stores data about how to display the invisible variant 4 handles. Stores a <see cref="Drawing"/> holding the look of the invisible variant 4 handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingInvisibleVariant4Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.InvisibleVariant4);

    /// <summary>
    /// Stores data about how to display the variant 2 handles. Stores a <see cref="Drawing"/> holding the look of the handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingDefaultVariant2Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.DefaultVariant2);

    /// <summary>
    /// Stores data about how to display the variant 2 move handles. Stores a <see cref="Drawing"/> holding the look of the move handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingMoveVariant2Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.MoveVariant2);

    /// <summary>
    /// Stores data about how to display the variant 2 resize handles. Stores a <see cref="Drawing"/> holding the look of the resize handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingResizeVariant2Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.ResizeVariant2);

    /// <summary>
    /// Stores data about how to display the variant 2 rotate handles. Stores a <see cref="Drawing"/> holding the look of the rotate handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingRotateVariant2Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.RotateVariant2);

    /// <summary>
    /// Stores data about how to display the variant 2 shear handles. Stores a <see cref="Drawing"/> holding the look of the shear handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingShearVariant2Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.ShearVariant2);

    /// <summary>
    /// Stores data about how to display the variant 3 handles. Stores a <see cref="Drawing"/> holding the look of the handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingDefaultVariant3Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.DefaultVariant3);

    /// <summary>
    /// Stores data about how to display the variant 3 move handles. Stores a <see cref="Drawing"/> holding the look of the move handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingMoveVariant3Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.MoveVariant3);

    /// <summary>
    /// Stores data about how to display the variant 3 resize handles. Stores a <see cref="Drawing"/> holding the look of the resize handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingResizeVariant3Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.ResizeVariant3);

    /// <summary>
    /// Stores data about how to display the variant 3 rotate handles. Stores a <see cref="Drawing"/> holding the look of the rotate handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingRotateVariant3Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.RotateVariant3);

    /// <summary>
    /// Stores data about how to display the variant 3 shear handles. Stores a <see cref="Drawing"/> holding the look of the shear handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingShearVariant3Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.ShearVariant3);

    /// <summary>
    /// Stores data about how to display the variant 4 handles. Stores a <see cref="Drawing"/> holding the look of the handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingDefaultVariant4Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.DefaultVariant4);

    /// <summary>
    /// Stores data about how to display the variant 4 move handles. Stores a <see cref="Drawing"/> holding the look of the move handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingMoveVariant4Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.MoveVariant4);

    /// <summary>
    /// Stores data about how to display the variant 4 resize handles. Stores a <see cref="Drawing"/> holding the look of the resize handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingResizeVariant4Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.ResizeVariant4);

    /// <summary>
    /// Stores data about how to display the variant 4 rotate handles. Stores a <see cref="Drawing"/> holding the look of the rotate handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingRotateVariant4Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.RotateVariant4);

    /// <summary>
    /// Stores data about how to display the variant 4 shear handles. Stores a <see cref="Drawing"/> holding the look of the shear handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingShearVariant4Key = new ComponentResourceKey(typeof(HandleInputMode), HandleCursorType.ShearVariant4);

    /// <summary>
    /// Stores data about how to display the warp handles. Stores a <see cref="Drawing"/> holding the look of the warp handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingWarpKey = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.Warp );

    /// <summary>
    /// Stores data about how to display the variant 2 warp handles. Stores a <see cref="Drawing"/> holding the look of the warp handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingWarpVariant2Key = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.WarpVariant2 );

    /// <summary>
    /// Stores data about how to display the variant 3 warp handles. Stores a <see cref="Drawing"/> holding the look of the warp handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingWarpVariant3Key = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.WarpVariant3 );

    /// <summary>
    /// Stores data about how to display the variant 4 warp handles. Stores a <see cref="Drawing"/> holding the look of the warp handle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly ResourceKey HandleDrawingWarpVariant4Key = new ComponentResourceKey( typeof( HandleInputMode ), HandleCursorType.WarpVariant4 );

    // system to store drawings
    private class LookupTable
    {
      private readonly Drawing[,]  drawings;

      /// <summary>
      /// Maps the handle type to the column index.
      /// </summary>
      private static int GetDrawingResourceKeyIndex(HandleCursorType resizeCursor)
      {
        // Only the bits under ResizeCursorTypeMask pick the column, so offset and variant bits on
        // a handle type don't change which drawing kind is chosen. Any value not listed, including
        // Default, falls back to column 1.
        switch (resizeCursor & HandleCursorType.ResizeCursorTypeMask)
        {
          case HandleCursorType.Invisible: return 0;
          case HandleCursorType.Resize: return 2;
          case HandleCursorType.Rotate: return 3;
          case HandleCursorType.Move: return 4;
          case HandleCursorType.Shear: return 5;
          case HandleCursorType.Warp: return 6;
          case HandleCursorType.Default:
          default:
            return 1;
        }
      }

      /// <summary>
      /// Maps the handle variant to the row index.
      /// </summary>
      private static int GetDrawingIndex(HandleCursorType resizeCursor)
      {
        // Only the bits under ColorResizeCursorTypeMask pick the row. Values other than the three
        // variant bits land in row 0, the plain look.
        switch (resizeCursor & HandleCursorType.ColorResizeCursorTypeMask)
        {
          case HandleCursorType.InvisibleVariant2: return 1;
          case HandleCursorType.InvisibleVariant3: return 2;
          case HandleCursorType.InvisibleVariant4: return 3;
          case HandleCursorType.None:
          default:
            return 0;
        }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="LookupTable"/> class.
      /// </summary>
      public LookupTable( IInputModeContext context )
      {
        HandleCursorType[] resizeCursorTypes = new []
                                                 {
                                                   HandleCursorType.Default,
                                                   HandleCursorType.Move,
                                                   HandleCursorType.Resize,
                                                   HandleCursorType.Rotate,
                                                   HandleCursorType.Shear,
                                                   HandleCursorType.Warp,
                                                   HandleCursorType.Invisible
                                                 };
        HandleCursorType[] types = new []
                                                 {
                                                   HandleCursorType.None,
                                                   HandleCursorType.InvisibleVariant2,
                                                   HandleCursorType.InvisibleVariant3,
                                                   HandleCursorType.InvisibleVariant4
                                                 };

        // A 4 by 7 table: one row per variant in types, one column per handle kind in
        // resizeCursorTypes.
        drawings = new Drawing[types.Length,resizeCursorTypes.Length];

        // The rows of this key table follow the order of types, and the columns follow the order
        // of resizeCursorTypes. Reordering either array without reordering these keys would attach
        // the wrong drawing to a handle kind.
        var keys = new[,]
                     {
                       {
                         HandleDrawingDefaultKey,
                         HandleDrawingMoveKey,
                         HandleDrawingResizeKey,
                         HandleDrawingRotateKey,
                         HandleDrawingShearKey,
                         HandleDrawingWarpKey,
                         HandleDrawingInvisibleKey
                       },
                       {
                         HandleDrawingDefaultVariant2Key,
                         HandleDrawingMoveVariant2Key,
                         HandleDrawingResizeVariant2Key,
                         HandleDrawingRotateVariant2Key,
                         HandleDrawingShearVariant2Key,
                         HandleDrawingWarpVariant2Key,
                         HandleDrawingInvisibleVariant2Key
                       },
                       {
                         HandleDrawingDefaultVariant3Key,
                         HandleDrawingMoveVariant3Key,
                         HandleDrawingResizeVariant3Key,
                         HandleDrawingRotateVariant3Key,
                         HandleDrawingShearVariant3Key,
                         HandleDrawingWarpVariant3Key,
                         HandleDrawingInvisibleVariant3Key
                       },
                       {
                         HandleDrawingDefaultVariant4Key,
                         HandleDrawingMoveVariant4Key,
                         HandleDrawingResizeVariant4Key,
                         HandleDrawingRotateVariant4Key,
                         HandleDrawingShearVariant4Key,
                         HandleDrawingWarpVariant4Key,
                         HandleDrawingInvisibleVariant4Key
                       }
                     };
        // The context may be null; in that case no themed resources are looked up and every cell
        // gets the fallback drawing.
        var canvasControl = context?.CanvasControl;

        for ( int i = 0; i < types.Length; i++)
        {
          HandleCursorType type = types[i];
          for ( int j = 0; j < resizeCursorTypes.Length; j++)
          {
            // Combines a handle kind with a variant, e.g. Move | InvisibleVariant2, so the two
            // mapping functions can place the drawing in the cell that Render will later read.
            HandleCursorType value = resizeCursorTypes[j] | type;
            Drawing drawing = null;
            if(canvasControl != null)
            {
              drawing = canvasControl.FindResourceOrNull(keys[i, j]) as Drawing;
            }
            
            // Used when there is no canvas, when the key is not found, or when the resource found
            // is not a Drawing. Every cell of the table therefore ends up filled from either the
            // theme or the shared default resources.
            if ( drawing == null )
            {
              drawing = GetFallbackDrawing( value );
            }

            // Stored by the mapped row and column rather than by i and j, because the table's
            // column order differs from the order of resizeCursorTypes: Invisible sits in column 0
            // and Default in column 1. Render looks up with the same two mappings, so both sides
            // always agree.
            drawings[GetDrawingIndex(value), GetDrawingResourceKeyIndex(value)] = drawing;
          }
        }
      }

      /// <summary>
      /// The argument is not used, so every handle kind and variant shares the same fallback
      /// drawing.
      /// </summary>
      private Drawing GetFallbackDrawing( HandleCursorType resizeCursor )
      {
        return DefaultResources.GetResources()[ "HandleInputMode.Drawing" ] as Drawing;
      }

      public void Render( DrawingContext context, IHandle handle)
      {
        HandleCursorType cursor = handle.Type;
        Drawing drawing = drawings[GetDrawingIndex( cursor ), GetDrawingResourceKeyIndex( cursor )];
        context.DrawDrawing( drawing );
      }
    }

    /// <summary>
    /// Renders all handles.
    /// </summary>
    private sealed class VisualCreator : ICanvasObjectDescriptor, IVisualCreator
    {
      private ICollection<IHandle> handles;
      private readonly HandleInputMode inputMode;

      /// <summary>
      /// Initializes a new instance of the <see cref="VisualCreator"/> class.
      /// </summary>
      public VisualCreator( HandleInputMode inputMode )
      {
        this.inputMode = inputMode;
      }

      public IVisualCreator GetVisualCreator( object userInterface )
      {
        // Kept for the next CreateVisual or UpdateVisual call. If the user object is not a handle
        // collection, this becomes null and the container renders the empty FallBack collection
        // instead.
        handles = userInterface as ICollection<IHandle>;
        return this;
      }

      public bool IsDirty( ICanvasContext context, ICanvasObject canvasObject )
      {
        // Always reporting dirty makes the canvas call UpdateVisual on every pass, which is how
        // handle positions follow their moving owners without explicit invalidation.
        return true;
      }

      public IBoundsProvider GetBoundsProvider( object userInterface )
      {
        // Undefined bounds together with an always-visible test keep the handle layer from being
        // culled based on its extent.
        return BoundsProvider.UndefinedBoundsProvider;
      }

      public IVisibilityTestable GetVisibilityTestable( object userInterface )
      {
        return VisibilityTestable.Always;
      }

      public IHitTestable GetHitTestable( object userInterface )
      {
        return HitTestable.Simple;
      }

      public Visual CreateVisual( IRenderContext context)
      {
        HandleContainerVisual c = new HandleContainerVisual();
        c.Initialize( context, handles, inputMode );
        return c;
      }

      public Visual UpdateVisual( IRenderContext context, Visual oldVisual )
      {
        HandleContainerVisual c = oldVisual as HandleContainerVisual;
        if(c != null)
        {
          c.Initialize( context, handles, inputMode );
          return c;
        }
        else
        {
          // A visual of a different type can't be reused, so it is disposed through the render
          // context before a fresh container is built.
          RenderContextHelper.DisposeVisual( context, oldVisual );
          return CreateVisual( context );
        }
      }
    }

    /// <summary>
    /// Holds all created handles. Simple <see cref="Visual"/> for rendering and updating
    /// single handle visuals.
    /// </summary>
    private sealed class HandleContainerVisual : VisualGroup
    {
      private Transform transform;
      private readonly List<VisualCanvasObject> visuals = new List<VisualCanvasObject>();

      internal HandleContainerVisual()
      {
        transform = Transform;
      }

      /// <summary>
      /// Initializes the visual.
      /// </summary>
      internal void Initialize( IRenderContext context, ICollection<IHandle> handles, HandleInputMode mode )
      {
        // With fixed size handles the container uses the zoom transform, and each handle's offset
        // is converted through FromZoom (see VisualCanvasObject). Otherwise the world transform
        // applies and the drawings scale with the view.
        var fallBackTransform = mode.WantsFixedSizeHandles
                                  ? context.ZoomTransform
                                  : context.WorldTransform;

        // only initialize when it changed
        if ( fallBackTransform != transform )
        {
          transform = fallBackTransform;
          Transform = fallBackTransform;
        }

        // Handles may be null; the empty fallback then removes every child visual through the else
        // branch.
        ICollection<IHandle> coll = handles ?? FallBack;
        int count = coll.Count;
        int visualCount = visuals.Count;
        // Existing child visuals are reused in order and only the surplus is created or removed.
        // Visual i always shows the i-th handle of the enumeration.
        if(count > visualCount)
        {
          IEnumerator<IHandle> enumerator = coll.GetEnumerator();
          for ( int i = 0; i < visualCount; i++ )
          {
            // The first visualCount handles reuse existing visuals; the same enumerator then
            // continues with the handles that still need new visuals.
            enumerator.MoveNext();
            visuals[i].Initialize( context, enumerator.Current, mode );
          }
          if ( visuals.Capacity < count )
          {
            // Grows with 5 slots of headroom so a few later additions don't reallocate the list.
            // Example: 12 handles and capacity 8 gives a capacity of 17.
            visuals.Capacity = count + 5;
          }
          while ( enumerator.MoveNext() )
          {
            VisualCanvasObject visualCanvasObject = new VisualCanvasObject();
            visualCanvasObject.Initialize( context, enumerator.Current, mode );
            visuals.Add( visualCanvasObject );
            // The visuals list and Children must stay index-aligned, because removal below uses
            // the same index for both.
            Children.Add( visualCanvasObject );
          }
        }
        else
        {
          int index = 0;
          foreach ( IHandle current in coll )
          {
            visuals[ index ].Initialize( context, current, mode );
            index++;
          }

          // Remove old visuals
          for ( int i = visualCount - 1; i >= index; i-- )
          {
            visuals[i] = null;
            Children.RemoveAt( i );
          }
          if ( index < visuals.Count )
          {
            // Drops the entries nulled above so that visuals.Count equals the handle count again.
            visuals.RemoveRange( index, visuals.Count - index );
          }
        }
      }

      private static readonly ICollection<IHandle> FallBack = EmptyCollection<IHandle>.Instance;

      /// <summary>
      /// Renders a single handle.
      /// </summary>
      private sealed class VisualCanvasObject : DrawingVisual
      {
        private HandleCursorType cursorType;

        /// <summary>
        /// Initializes this visual.
        /// </summary>
        internal void Initialize( IRenderContext context, IHandle handle, HandleInputMode mode )
        {
          // The drawing is re-rendered only when the handle type changes. A position change only
          // moves the visual through VisualOffset.
          if ( handle.Type != cursorType )
          {
            cursorType = handle.Type;
            DrawingContext drawingContext = RenderOpen();
            using ( drawingContext )
            {
              mode.Render( drawingContext, handle );
            }
          }
          var hLocation = handle.Location;
          // The handle location plus its per-direction offset. The same offset is used in hit
          // testing, so the drawing appears where it can be picked.
          var location = new PointD(hLocation) + mode.GetHandleOffset( handle, false );
          if ( mode.WantsFixedSizeHandles )
          {
            // In fixed size mode the container carries the zoom transform, so the world point is
            // turned into zoom space here.
            location = context.FromZoom( location );
          }
          VisualOffset = new Vector( location.X, location.Y );
        }
      }
    }

    private readonly InputModeStateHelper stateHelper;
    private IInputModeContext inputModeContext;
    private InputModeEventArgs eventArgs;
    private int priority;
    private bool wantsFixedSizeHandles;
    private ICanvasObject canvasObject;
    private IObservableCollection<IHandle> handles;
    private IHandle currentHandle;
    private bool initializingDrag;
    private bool finishingDrag;
    private PointD originalHandleLocation;
    private State hoverState;
    private State draggingState;
    private State pressedState;
    private PointD dragStartLocation;
    private PendingTask<bool> pendingDrag;
    private EventRecognizer disableSnappingRecognizer;
    private EventRecognizer enableSnappingRecognizer;
    private EventRecognizer pressedRecognizer;
    private EventRecognizer draggedRecognizer;
    private EventRecognizer cancelRecognizer;
    private EventRecognizer releasedRecognizer;
    private EventRecognizer pressedRecognizerTouch;
    private EventRecognizer draggedRecognizerTouch;
    private EventRecognizer releasedRecognizerTouch;
    private EventRecognizer clickedRecognizer;
    private EventRecognizer clickedRecognizerTouch;
    private bool requestMutexOnPress;
    private bool initialized;
    private IInputModeContext dragContext;
    private IHandle draggedHandle;
    private SnapContext snapContext;
    private bool isDragging;
    private SnapContext activeSnapContext;
    private bool snappingDisabled;
    private LookupTable drawingTable;
    private PointD pressedLocation;
    private bool exclusive = true;

    private readonly ModelItemCollector affectedItemsCollector = new ModelItemCollector(new ItemCollection<IModelItem>());

    /// <summary>
    /// Initializes a new instance of the <see cref="HandleInputMode"/> class.
    /// </summary>
    public HandleInputMode()
    {
      // Default gestures: left button for press, drag, release and click; touch down, move, up and
      // tap for touch. Escape or losing capture during a drag cancels it, and holding Control
      // turns snapping off while it is pressed.
      PressedRecognizerTouch = TouchEventRecognizers.TouchDown;
      ReleasedRecognizer = MouseEventRecognizers.LeftUp;
      CancelRecognizer = RecognizerCombinators.Or( KeyEventRecognizers.EscapeDown, MouseEventRecognizers.LostCaptureDuringDrag );
      DraggedRecognizer = MouseEventRecognizers.LeftDrag;
      PressedRecognizer = MouseEventRecognizers.LeftDown;
      DraggedRecognizerTouch = TouchEventRecognizers.TouchMoved;
      ReleasedRecognizerTouch = TouchEventRecognizers.TouchUp;
      EnableSnappingRecognizer = KeyEventRecognizers.ControlUp;
      DisableSnappingRecognizer = KeyEventRecognizers.ControlDown;
      ClickedRecognizer = MouseEventRecognizers.LeftClick;
      ClickedRecognizerTouch = TouchEventRecognizers.Tap;
      Handles = new ObservableCollection<IHandle>();
      RequestMutexOnPress = true;

      InputModeStateHelper helper = new InputModeStateHelper();
      // The helper is created after the recognizers are set and starts with the current value of
      // the Exclusive property, which defaults to true.
      helper.SetExclusive(Exclusive);
      stateHelper = helper;
    }

    /// <summary>
    /// Gets or sets whether the handles are displayed with a fixed size.
    /// </summary>
    [DefaultValue( false )]
    public Boolean WantsFixedSizeHandles
    {
      get
      {
        return wantsFixedSizeHandles;
      }
      set
      {
        if ( wantsFixedSizeHandles != value )
        {
          wantsFixedSizeHandles = value;
          // Invalidating makes the container re-read the flag and switch between the zoom and
          // world transforms.
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets the priority of this input mode.
    /// </summary>
    public Int32 Priority
    {
      get
      {
        return priority;
      }
      set
      {
        if ( priority != value )
        {
          priority = value;
          // A mode that is not installed has no controller, so changing the priority then only
          // stores the value.
          if ( Controller != null )
          {
            Controller.OnPriorityChanged();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets whether this input mode runs exclusively.
    /// </summary>
    public Boolean Exclusive
    {
      get
      {
        return exclusive;
      }
      set
      {
        if ( exclusive != value )
        {
          exclusive = value;
          // Kept in sync with the helper, which applies the exclusive setting.
          stateHelper.SetExclusive( exclusive );
        }
      }
    }

    /// <summary>
    /// Tries to stop the input mode and calls <see cref="OnStopped"/> on success.
    /// </summary>
    /// <seealso cref="Enabled"/>
    public virtual Boolean TryStop()
    {
      Boolean flag = stateHelper.TryStop();
      if ( flag )
      {
        OnStopped();
      }
      return flag;
    }

    /// <summary>
    /// Cancels the current operation of the input mode.
    /// </summary>
    public virtual void Cancel()
    {
      stateHelper.Cancel();
    }

    /// <summary>
    /// Gets or sets whether or not this input mode is currently enabled.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Disabling an input mode will usually lead to the mode not reacting to any user events.
    /// It may be enabled again later, e.g. by choosing an associated operation from a context menu.
    /// </para>
    /// </remarks>
    /// <seealso cref="TryStop"/>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [Browsable( false )]
    public virtual bool Enabled
    {
      get
      {
        return stateHelper.IsEnabled();
      }
      set
      {
        stateHelper.SetEnabled( value );
        // Hiding the canvas object keeps a disabled mode from showing handles. Install applies the
        // same rule.
        if ( canvasObject != null )
        {
          canvasObject.Visible = value;
        }
      }
    }

    /// <summary>
    /// Returns the input mode context this input mode is assigned to.
    /// </summary>
    /// <seealso cref="Install"/>
    /// <seealso cref="Uninstall"/>
    public IInputModeContext InputModeContext
    {
      get
      {
        return inputModeContext;
      }
    }

    /// <summary>
    /// Gets the canvas the handles are being installed for.
    /// </summary>
    [CanBeNull]
    internal CanvasControl Canvas
    {
      get
      {
        // Valid only while installed: after Uninstall the context is null and this throws.
        return inputModeContext.CanvasControl;
      }
    }

    /// <summary>
    /// Gets the controller that this input mode has been installed with.
    /// </summary>
    /// <seealso cref="Install"/>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [CanBeNull]
    [Browsable( false )]
    protected ConcurrencyController Controller
    {
      get
      {
        return stateHelper.GetController();
      }
    }

    /// <summary>
    /// Gets the cached event arguments that are passed to the drag events.
    /// </summary>
    [NotNull]
    protected virtual InputModeEventArgs GetInputModeEventArgs()
    {
      // One args instance is created lazily and reused for every drag and cancel event.
      return eventArgs ?? (eventArgs = new InputModeEventArgs( InputModeContextFactory.Create( this ) ));
    }

    /// <summary>
    /// Called when the controller activates this input mode.
    /// </summary>
    protected virtual void OnConcurrencyControllerActivated()
    {
    }

    /// <summary>
    /// Called when the controller deactivates this input mode; resets the cursor.
    /// </summary>
    protected virtual void OnConcurrencyControllerDeactivated()
    {
      Controller.PreferredCursor = null;
    }

    /// <summary>
    /// Called after the input mode has been stopped.
    /// </summary>
    protected virtual void OnStopped()
    {
    }

    /// <summary>
    /// Called after the dragging operation was canceled.
    /// </summary>
    protected virtual void OnCanceled()
    {
    }

    /// <summary>
    /// Gets or sets the recognizer that temporarily disables snapping during a drag.
    /// </summary>
    [NotNull]
    public EventRecognizer DisableSnappingRecognizer
    {
      get
      {
        return disableSnappingRecognizer;
      }
      set
      {
        disableSnappingRecognizer = value;
      }
    }

    private bool IsSnappingDisabledEvent( object source, EventArgs args )
    {
      return DisableSnappingRecognizer( source, args );
    }

    /// <summary>
    /// Gets or sets the recognizer that enables snapping again during a drag.
    /// </summary>
    [NotNull]
    public EventRecognizer EnableSnappingRecognizer
    {
      get
      {
        return enableSnappingRecognizer;
      }
      set
      {
        enableSnappingRecognizer = value;
      }
    }

    private bool IsSnappingEnabledEvent( object source, EventArgs args )
    {
      return EnableSnappingRecognizer( source, args );
    }

    private void OnHandleRemoved( object sender, ItemEventArgs<IHandle> args )
    {
      // A removal of the dragged handle cancels the drag, except while BeginDrag or FinishDrag
      // runs. Handle callbacks during those steps may remove handles, and canceling then would
      // tear down the drag in mid-step.
      if ( args.Item == draggedHandle && draggedHandle != null && !initializingDrag && !finishingDrag )
      {
        AbortDrag();
      }
      Invalidate();
    }

    private void OnHandleAdded( object sender, ItemEventArgs<IHandle> args )
    {
      Invalidate();
    }

    /// <summary>
    /// Triggers an invalidation of the visualization.
    /// </summary>
    protected void Invalidate()
    {
      if ( canvasObject != null )
      {
        canvasObject.Invalidate();
      }
      if ( inputModeContext != null )
      {
        // Requires the context to have a canvas control whenever a context is set.
        inputModeContext.CanvasControl.Invalidate();
      }
    }

    /// <summary>
    /// Detects mouse presses using the left mouse button.
    /// </summary>
    [NotNull]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public EventRecognizer PressedRecognizer
    {
      get
      {
        return pressedRecognizer;
      }
      set
      {
        pressedRecognizer = value;
      }
    }

    private bool IsPressed( object source, EventArgs args )
    {
      return PressedRecognizer( source, args );
    }

    /// <summary>
    /// Detects drag gestures using the left mouse button.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public EventRecognizer DraggedRecognizer
    {
      get
      {
        return draggedRecognizer;
      }
      set
      {
        draggedRecognizer = value;
      }
    }

    private bool IsDragged( object source, EventArgs args )
    {
      return DraggedRecognizer( source, args );
    }

    /// <summary>
    /// Detects gestures to cancel the current dragging operation.
    /// </summary>
    [NotNull]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public EventRecognizer CancelRecognizer
    {
      get
      {
        return cancelRecognizer;
      }
      set
      {
        cancelRecognizer = value;
      }
    }

    private bool IsCanceled( object source, EventArgs args )
    {
      return CancelRecognizer( source, args );
    }

    /// <summary>
    /// Detects mouse releases using the left mouse button.
    /// </summary>
    [NotNull]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public EventRecognizer ReleasedRecognizer
    {
      get
      {
        return releasedRecognizer;
      }
      set
      {
        releasedRecognizer = value;
      }
    }

    private bool IsReleased( object source, EventArgs args )
    {
      return ReleasedRecognizer( source, args );
    }

    /// <summary>
    /// Detects presses on touch devices.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public EventRecognizer PressedRecognizerTouch
    {
      get
      {
        return pressedRecognizerTouch;
      }
      set
      {
        pressedRecognizerTouch = value;
      }
    }

    private bool IsPressedTouchOnHandle( object source, EventArgs args )
    {
      // Unlike the mouse press, a touch press is tested from the start state as well, because
      // touch has no hover phase before the press.
      return PressedRecognizerTouch( source, args ) && IsOverHandle( source, args );
    }

    /// <summary>
    /// Detects drag gestures on touch devices.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public EventRecognizer DraggedRecognizerTouch
    {
      get
      {
        return draggedRecognizerTouch;
      }
      set
      {
        draggedRecognizerTouch = value;
      }
    }

    private bool IsDraggedTouch( object source, EventArgs args )
    {
      return DraggedRecognizerTouch( source, args );
    }

    /// <summary>
    /// Detects releases on touch devices.
    /// </summary>
    [NotNull]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public EventRecognizer ReleasedRecognizerTouch
    {
      get
      {
        return releasedRecognizerTouch;
      }
      set
      {
        releasedRecognizerTouch = value;
      }
    }

    private bool IsReleasedTouch( object source, EventArgs args )
    {
      return ReleasedRecognizerTouch( source, args );
    }

    /// <summary>
    /// Detects mouse clicks using the left mouse button.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public EventRecognizer ClickedRecognizer
    {
      get
      {
        return clickedRecognizer;
      }
      set
      {
        clickedRecognizer = value;
      }
    }

    private bool IsClicked( object source, EventArgs args )
    {
      return ClickedRecognizer( source, args );
    }

    /// <summary>
    /// Detects taps on touch devices.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [NotNull]
    public EventRecognizer ClickedRecognizerTouch
    {
      get
      {
        return clickedRecognizerTouch;
      }
      set
      {
        clickedRecognizerTouch = value;
      }
    }

    private bool IsClickedTouch( object source, EventArgs args )
    {
      return ClickedRecognizerTouch( source, args );
    }

    /// <summary>
    /// Gets or sets the collection of <see cref="IHandle"/>s.
    /// </summary>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [NotNull]
    public IObservableCollection<IHandle> Handles
    {
      get
      {
        return handles;
      }
      set
      {
        if ( handles != value )
        {
          // Unsubscribes from the old collection so its later changes no longer invalidate or
          // cancel this mode.
          if ( handles != null )
          {
            handles.ItemAdded -= OnHandleAdded;
            handles.ItemRemoved -= OnHandleRemoved;
          }
          handles = value;
          if ( canvasObject != null )
          {
            // Hands the new collection to the installed canvas object, so the renderer picks it up
            // through GetVisualCreator.
            canvasObject.UserObject = value;
            canvasObject.Invalidate();
          }
          if ( handles != null )
          {
            // Subscribing last means that assigning null leaves no subscription at all.
            handles.ItemAdded += OnHandleAdded;
            handles.ItemRemoved += OnHandleRemoved;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the mutex is requested as soon as a handle is pressed instead of when the drag starts.
    /// </summary>
    [DefaultValue( true )]
    public bool RequestMutexOnPress
    {
      get
      {
        return requestMutexOnPress;
      }
      set
      {
        requestMutexOnPress = value;
      }
    }

    /// <summary>
    /// Initializes the states and transitions of the state machine.
    /// </summary>
    private void InitializeStateMachine()
    {
      StateMachine machine = stateHelper.GetStateMachine();
      hoverState = machine.CreateState( new StateHandler( OnHoverStateEntered ) );
      machine.GetStartState().AddEnterHandler( new StateHandler( OnStartStateEntered ) );
      draggingState = machine.CreateState();
      State snappingDisabledState = machine.CreateState();
      pressedState = machine.CreateState();
      State releasedState = machine.CreateState();
      machine.CreateTransition( machine.GetStartState(), machine.GetStartState(), stateHelper.GetDeactivatedRecognizer(), new TransitionHandler( OnDeactivated ) );
      // Activation while the pointer is already over a handle goes straight to hover. Otherwise
      // the next transition keeps the mode in the start state.
      machine.CreateTransition( machine.GetStartState(), hoverState, RecognizerCombinators.And( stateHelper.GetActivatedRecognizer(), new EventRecognizer( IsOverHandle ) ), new TransitionHandler( OnActivated ) );
      machine.CreateTransition( machine.GetStartState(), machine.GetStartState(), stateHelper.GetActivatedRecognizer(), new TransitionHandler( OnActivated ) );
      machine.CreateTransition( machine.GetStartState(), pressedState, new EventRecognizer( IsPressedTouchOnHandle ), new TransitionHandler( OnPressed ) );
      machine.CreateTransition( machine.GetStartState(), hoverState, new EventRecognizer( IsOverHandle ) );
      machine.CreateTransition( hoverState, pressedState, new EventRecognizer( IsPressedOnHandle ), new TransitionHandler( OnPressed ) );
      machine.CreateTransition( hoverState, pressedState, new EventRecognizer( IsPressedTouchOnHandle ), new TransitionHandler( OnPressed ) );
      machine.CreateTransition( hoverState, hoverState, new EventRecognizer( IsClicked ), new TransitionHandler( OnHandleClicked ) );
      machine.CreateTransition( hoverState, hoverState, new EventRecognizer( IsClickedTouch ), new TransitionHandler( OnHandleClicked ) );
      machine.CreateTransition( hoverState, hoverState, new EventRecognizer( IsOverHandle ) );
      // Events the helper classifies as ignorable keep the hover state, so they don't fall through
      // to the Always transition below.
      machine.CreateTransition( hoverState, hoverState, new EventRecognizer( stateHelper.IsIgnorableEvent ) );
      // Any other event leaves hover for the start state, where the pointer is tested again.
      machine.CreateTransition( hoverState, machine.GetStartState(), EventRecognizers.Always );
      // If another mode takes the mutex while a handle is pressed, the press is dropped without
      // starting a drag.
      machine.CreateTransition( pressedState, machine.GetStartState(), stateHelper.GetMutexStolenRecognizer(), new TransitionHandler( OnPressReleased ) );
      machine.CreateTransition( pressedState, draggingState, new EventRecognizer( IsDragged ), new TransitionHandler( BeginDrag ) );
      machine.CreateTransition( pressedState, draggingState, new EventRecognizer( IsDraggedTouch ), new TransitionHandler( BeginDrag ) );
      // After a mouse release without dragging the pointer is still over the handle, so the mode
      // returns to hover. Touch has no hover, so a touch release goes to the start state.
      machine.CreateTransition( pressedState, hoverState, new EventRecognizer( IsReleased ), new TransitionHandler( OnPressReleased ) );
      machine.CreateTransition( pressedState, machine.GetStartState(), new EventRecognizer( IsReleasedTouch ), new TransitionHandler( OnPressReleased ) );
      machine.CreateTransition( pressedState, machine.GetStartState(), new EventRecognizer( IsCanceled ), new TransitionHandler( OnPressReleased ) );
      // Only the dragging state reacts to the disable gesture. The snapping-disabled state listens
      // for the enable gesture and accepts mouse drags only.
      machine.CreateTransition( draggingState, snappingDisabledState, new EventRecognizer( IsSnappingDisabledEvent ), new TransitionHandler( OnSnappingDisabled ) );
      machine.CreateTransition( draggingState, draggingState, new EventRecognizer( IsDragged ), new TransitionHandler( ContinueDrag ) );
      machine.CreateTransition( draggingState, draggingState, new EventRecognizer( IsDraggedTouch ), new TransitionHandler( ContinueDrag ) );
      machine.CreateTransition( draggingState, releasedState, new EventRecognizer( IsReleasedTouch ), new TransitionHandler( OnReleased ) );
      machine.CreateTransition( draggingState, machine.GetStartState(), new EventRecognizer( IsCanceled ), new TransitionHandler( CancelDrag ) );
      machine.CreateTransition( draggingState, machine.GetStartState(), stateHelper.GetMutexStolenRecognizer(), new TransitionHandler( CancelDrag ) );
      machine.CreateTransition( draggingState, releasedState, new EventRecognizer( IsReleased ), new TransitionHandler( OnReleased ) );
      // After a release the mode returns to hover if the pointer is still over a handle, and to
      // the start state otherwise.
      machine.CreateTransition( releasedState, hoverState, new EventRecognizer( IsOverHandle ) );
      machine.CreateTransition( releasedState, machine.GetStartState(), EventRecognizers.Always );
      machine.CreateTransition( snappingDisabledState, draggingState, new EventRecognizer( IsSnappingEnabledEvent ), new TransitionHandler( OnSnappingEnabled ) );
      machine.CreateTransition( snappingDisabledState, snappingDisabledState, new EventRecognizer( IsDragged ), new TransitionHandler( ContinueDrag ) );
      machine.CreateTransition( snappingDisabledState, machine.GetStartState(), new EventRecognizer( IsCanceled ), new TransitionHandler( CancelDrag ) );
      machine.CreateTransition( snappingDisabledState, machine.GetStartState(), stateHelper.GetMutexStolenRecognizer(), new TransitionHandler( CancelDrag ) );
      machine.CreateTransition( snappingDisabledState, releasedState, new EventRecognizer( IsReleased ), new TransitionHandler( OnReleased ) );
    }

    private void OnHandleClicked( Transition transition )
    {
      if ( currentHandle != null )
      {
        IInputModeContext context = CreateChildInputModeContext();
        // The last input event decides the click data: mouse supplies modifiers, buttons and click
        // count, and touch supplies modifiers and tap count. Without either, one click with no
        // modifiers is reported.
        Mouse2DEventArgs mouseArgs = Canvas.LastInputEvent as Mouse2DEventArgs;
        Touch2DEventArgs touchArgs = Canvas.LastInputEvent as Touch2DEventArgs;
        ModifierKeys modifiers = mouseArgs != null ? mouseArgs.GetModifiers() : touchArgs != null ? touchArgs.GetModifiers() : ModifierKeys.None;
        MouseButtons buttons = mouseArgs != null ? mouseArgs.GetChangedButtons() : MouseButtons.None;
        int clickCount = mouseArgs != null ? mouseArgs.GetClickCount() : touchArgs != null ? touchArgs.GetTapCount() : 1;
        ClickEventArgs clickEventArgs = new ClickEventArgs( context, Canvas.LastEventLocation, modifiers, buttons, clickCount );
        // The handle reacts first, then Clicked listeners are notified.
        HandleClick( context, clickEventArgs, currentHandle );
        OnClicked( clickEventArgs );
        Controller.PreferredCursor = currentHandle.Cursor;
        // The click may have moved or removed the handle. If the pointer is no longer over one,
        // the mode leaves hover for the start state, and entering that state resets the cursor.
        if ( !IsOverHandle( Canvas, Canvas.LastInputEvent ) )
        {
          StateMachine machine = stateHelper.GetStateMachine();
          machine.DoTransition( machine.FindTransition( machine.GetCurrentState(), machine.GetStartState() ) );
        }
        Invalidate();
      }
    }

    /// <summary>
    /// Passes a click on the given handle to the handle.
    /// </summary>
    protected virtual void HandleClick( [NotNull] IInputModeContext context, [NotNull] ClickEventArgs clickEventArgs, [NotNull] IHandle handle )
    {
      handle.HandleClick( clickEventArgs );
    }

    private void OnReleased( Transition transition )
    {
      FinishDrag( transition );
      // The helper is told that the operation finished only after FinishDrag has released the
      // mutex and completed a pending task.
      stateHelper.NotifyFinished( this, EventArgs.Empty );
    }

    private void OnActivated( Transition transition )
    {
      OnConcurrencyControllerActivated();
    }

    private void OnDeactivated( Transition transition )
    {
      OnConcurrencyControllerDeactivated();
    }

    private void OnSnappingEnabled( Transition transition )
    {
      snappingDisabled = false;
      // Repeats the last move immediately so that toggling snapping updates the handle without
      // waiting for the pointer to move. Nothing is repeated when no snap context is in use.
      if ( activeSnapContext != null && activeSnapContext.Enabled )
      {
        ContinueDrag( transition );
      }
    }

    private void OnSnappingDisabled( Transition transition )
    {
      snappingDisabled = true;
      if ( activeSnapContext != null && activeSnapContext.Enabled )
      {
        ContinueDrag( transition );
      }
    }

    internal void AbortDrag()
    {
      // Cancels the state machine through the helper, then runs the cleanup directly, because that
      // path is not reached through a transition here.
      Cancel();
      CancelDrag( null );
    }

    private void CancelDrag( Transition transition )
    {
      OnDragCanceling( GetInputModeEventArgs() );
      // Captured first: the callbacks below may start another drag, and only the handle captured
      // here is cleared at the end.
      IHandle handle = draggedHandle;
      if ( handle != null )
      {
        handle.CancelDrag( dragContext, dragStartLocation );
        Invalidate();
      }
      if ( activeSnapContext != null )
      {
        activeSnapContext.CancelDrag();
        activeSnapContext = null;
      }
      IsDragging = false;
      // The mutex is released and a pending DragHandle task completes with false before the
      // canceled events fire, so listeners see the mode idle.
      stateHelper.ReleaseMutex();
      if ( pendingDrag != null )
      {
        pendingDrag.SetResult( false );
        pendingDrag = null;
      }
      OnDragCanceled( GetInputModeEventArgs() );
      OnCanceled();
      // Cleared only when no new drag replaced the handle while the events ran.
      if ( handle == draggedHandle )
      {
        draggedHandle = null;
      }
      affectedItemsCollector.GetItems().Clear();
    }

    /// <summary>
    /// Installs this input mode into the given context.
    /// </summary>
    public virtual void Install( IInputModeContext context, ConcurrencyController controller )
    {
      inputModeContext = context;
      // Cleared so the drawing table is rebuilt from the resources of the newly installed canvas
      // on first render.
      drawingTable = null;
      if ( context.CanvasControl != null )
      {
        // The handle collection is the user object; VisualCreator reads it back in
        // GetVisualCreator.
        canvasObject = context.CanvasControl.InputModeGroup.AddChild( handles, new VisualCreator( this ) );
      }
      if ( canvasObject != null )
      {
        canvasObject.Visible = Enabled;
      }
      // The state machine is built once and reused if the mode is installed again.
      if ( !initialized )
      {
        initialized = true;
        InitializeStateMachine();
      }
      stateHelper.Install( context, controller );
    }

    /// <summary>
    /// Removes this input mode from the given context.
    /// </summary>
    public virtual void Uninstall( IInputModeContext context )
    {
      // The helper is uninstalled first, then the handle layer is removed, and the context is
      // cleared last, because Invalidate and Canvas need it until then.
      stateHelper.Uninstall( context );
      if ( canvasObject != null )
      {
        canvasObject.Remove();
        canvasObject = null;
      }
      inputModeContext = null;
    }

    /// <summary>
    /// Starts dragging the given handle.
    /// </summary>
    /// <returns>
    /// A task that completes with true when the drag has been finished and with false when it has been canceled or replaced.
    /// </returns>
    [NotNull]
    public virtual Task<bool> DragHandle( [NotNull] IHandle handle )
    {
      StateMachine machine = stateHelper.GetStateMachine();
      // Reset returns the machine to its start state, and the mutex is requested before walking
      // start, hover, pressed and dragging in order.
      machine.Reset();
      stateHelper.RequestMutex();
      // The pointer location from before the walk. It is restored before the last step so the drag
      // starts from where the pointer really is.
      PointD location = stateHelper.GetLastLocation();
      State state = machine.GetCurrentState();
      if ( state == machine.GetStartState() )
      {
        // currentHandle is set before each transition and again after it, because the recognizers
        // and handlers run by the transition may pick another handle or clear this one.
        currentHandle = handle;
        // Pretending the pointer sits on the handle lets the hover and press steps find it. The
        // press records this point as pressedLocation, so the first move places the handle under
        // the real pointer. Example: handle at (10,10), pointer at (50,20) gives 10 + (50 − 10) =
        // 50 and 10 + (20 − 10) = 20, so the handle moves to (50,20).
        stateHelper.SetLastLocation( handle.Location.ToPointD() );
        machine.DoTransition( machine.FindTransition( state, hoverState ) );
        currentHandle = handle;
      }
      state = machine.GetCurrentState();
      if ( state == hoverState )
      {
        currentHandle = handle;
        stateHelper.SetLastLocation( handle.Location.ToPointD() );
        machine.DoTransition( machine.FindTransition( state, pressedState ) );
        currentHandle = handle;
      }
      state = machine.GetCurrentState();
      if ( state == pressedState )
      {
        currentHandle = handle;
        stateHelper.SetLastLocation( location );
        machine.DoTransition( machine.FindTransition( state, draggingState ) );
        currentHandle = handle;
      }
      state = machine.GetCurrentState();
      if ( state == draggingState )
      {
        currentHandle = handle;
      }
      // An earlier programmatic drag still waiting is completed with false, because this call
      // replaces it.
      if ( pendingDrag != null )
      {
        pendingDrag.SetResult( false );
      }
      pendingDrag = new PendingTask<bool>();
      return pendingDrag.GetTask();
    }

    private bool IsOverHandle( [NotNull] object source, [NotNull] EventArgs args )
    {
      // Without an active controller no handle counts as hit, so inactive modes never enter hover.
      if ( Controller == null || !Controller.Active )
      {
        return false;
      }
      IHandle handle = FindHandle( stateHelper.GetLastLocation() );
      // The cursor is changed only when the hit handle changes; a null result keeps the current
      // cursor.
      if ( handle != currentHandle )
      {
        currentHandle = handle;
        if ( currentHandle != null )
        {
          Controller.PreferredCursor = currentHandle.Cursor;
        }
      }
      return currentHandle != null;
    }

    private void OnHoverStateEntered( State from, State to )
    {
      // Every new hover starts with snapping enabled, even if the previous drag ended with it
      // disabled.
      snappingDisabled = false;
      ShowHandleCursor( currentHandle );
    }

    /// <summary>
    /// Shows the cursor of the given handle.
    /// </summary>
    protected virtual void ShowHandleCursor( [CanBeNull] IHandle handle )
    {
      if ( handle != null )
      {
        Controller.PreferredCursor = handle.Cursor;
      }
    }

    private void OnStartStateEntered( State from, State to )
    {
      ResetCursor();
    }

    /// <summary>
    /// Resets the cursor.
    /// </summary>
    protected virtual void ResetCursor()
    {
      Controller.PreferredCursor = null;
    }

    /// <summary>
    /// Draws the specified handle using the specified <see cref="DrawingContext"/>.
    /// </summary>
    protected virtual void Render( [NotNull] DrawingContext context, [NotNull] IHandle handle )
    {
      if ( drawingTable == null )
      {
        // Built lazily because resources are only available once a context is set; Install resets
        // it to null.
        drawingTable = new LookupTable( InputModeContext );
      }
      drawingTable.Render( context, handle );
    }

    private object Lookup( object item, Type type )
    {
      // The child context exposes only the affected items collector, so handles can report the
      // items they change during a drag.
      if ( type != typeof(IModelItemCollector) )
      {
        return null;
      }
      return affectedItemsCollector;
    }

    /// <summary>
    /// Gets or sets the snap context to use during drags.
    /// </summary>
    [CanBeNull]
    public SnapContext SnapContext
    {
      get
      {
        return snapContext;
      }
      set
      {
        snapContext = value;
      }
    }

    /// <summary>
    /// Gets the handle that is currently dragged or hovered.
    /// </summary>
    [CanBeNull]
    public IHandle CurrentHandle
    {
      get
      {
        // During a drag the dragged handle wins, even if the pointer now hovers another handle.
        return draggedHandle ?? currentHandle;
      }
    }

    private SnapContext GetSnapContext()
    {
      // An explicitly set SnapContext takes precedence over one found in the context. A disabled
      // context counts as none.
      SnapContext context = SnapContext ?? (InputModeContext != null ? InputModeContext.Lookup<SnapContext>() : null);
      if ( context == null || !context.Enabled )
      {
        return null;
      }
      return context;
    }

    private bool IsPressedOnHandle( object source, EventArgs args )
    {
      return IsPressed( source, args ) && IsOverHandle( source, args );
    }

    private void OnPressed( Transition transition )
    {
      if ( RequestMutexOnPress )
      {
        stateHelper.RequestMutex();
      }
      // The press point becomes the drag origin in BeginDrag, so small motion before the drag
      // gesture is recognized still counts toward the move.
      pressedLocation = stateHelper.GetLastLocation();
    }

    private void OnPressReleased( Transition transition )
    {
      // The mutex may not be held, either because RequestMutexOnPress is off or because it was
      // already taken away.
      if ( stateHelper.HasMutex() )
      {
        stateHelper.ReleaseMutex();
      }
    }

    /// <summary>
    /// Starts the drag of the current handle.
    /// </summary>
    private void BeginDrag( Transition transition )
    {
      // Marks the setup phase so that a handle removed by the callbacks below doesn't cancel the
      // drag.
      initializingDrag = true;
      if ( currentHandle == null && Canvas != null )
      {
        // Picks the handle again if none is current, e.g. when the press was recognized without a
        // hover first.
        IsOverHandle( Canvas, Canvas.LastInputEvent );
      }
      if ( !RequestMutexOnPress )
      {
        stateHelper.RequestMutex();
      }
      if ( currentHandle != null )
      {
        // The snap context must be set before CreateChildInputModeContext so the drag context gets
        // wrapped by it.
        activeSnapContext = GetSnapContext();
      }
      dragContext = CreateChildInputModeContext();
      OnDragStarting( GetInputModeEventArgs() );
      if ( currentHandle != null )
      {
        draggedHandle = currentHandle;
        dragStartLocation = pressedLocation;
        originalHandleLocation = draggedHandle.Location.ToPointD();
        if ( activeSnapContext != null )
        {
          // Order matters: snapping is initialized before the handle, and DragInitialized is
          // called only after DragStarted, so listeners have had their chance first.
          activeSnapContext.InitializeDrag( dragContext, originalHandleLocation );
        }
        draggedHandle.InitializeDrag( dragContext );
        Controller.PreferredCursor = draggedHandle.Cursor;
        IsDragging = true;
        OnDragStarted( GetInputModeEventArgs() );
        if ( activeSnapContext != null )
        {
          activeSnapContext.DragInitialized();
        }
      }
      else
      {
        // Without a handle the drag events still fire and IsDragging is set, but MoveHandle does
        // nothing.
        IsDragging = true;
        OnDragStarted( GetInputModeEventArgs() );
      }
      initializingDrag = false;
      // Applies the triggering event right away, so the first drag event already moves the handle.
      ContinueDrag( transition );
    }

    /// <summary>
    /// Creates the <see cref="IInputModeContext"/> which is passed along whenever <see cref="IHandle"/>
    /// methods need a context argument.
    /// </summary>
    [NotNull]
    protected virtual IInputModeContext CreateChildInputModeContext()
    {
      // Each new child context starts with an empty list of affected items.
      affectedItemsCollector.GetItems().Clear();
      IInputModeContext context = InputModeContextFactory.CreateChildContext( this, InputModeContext, new LookupCallback( Lookup ) );
      if ( activeSnapContext != null )
      {
        return activeSnapContext.WrapContext( context );
      }
      return context;
    }

    /// <summary>
    /// Moves the dragged handle to the current pointer location.
    /// </summary>
    private void MoveHandle()
    {
      PointD location = stateHelper.GetLastLocation();
      IHandle handle = draggedHandle;
      if ( handle != null )
      {
        // Moves by the pointer's offset since the press rather than to the pointer itself, so
        // grabbing a handle off-center doesn't make it jump. Example: original (100,100), press
        // (102,98), pointer (112,118) gives (110,120).
        PointD newLocation = originalHandleLocation + ( location - dragStartLocation );
        // Without snapping the raw location passes through unchanged.
        SnapResult snapResult = new SnapResult( newLocation, SnapResultType.None );
        if ( activeSnapContext != null )
        {
          snapResult = activeSnapContext.HandleMove( newLocation, snappingDisabled );
        }
        handle.HandleMove( dragContext, originalHandleLocation, snapResult.Location );
        if ( activeSnapContext != null )
        {
          // The snap context is told about the unsnapped location together with the result
          // actually applied.
          activeSnapContext.DragMoved( newLocation, snapResult );
        }
        Controller.PreferredCursor = handle.Cursor;
      }
      if ( handle != null )
      {
        Invalidate();
      }
    }

    private void ContinueDrag( Transition transition )
    {
      InputModeEventArgs inputModeEventArgs = GetInputModeEventArgs();
      OnDragging( inputModeEventArgs );
      MoveHandle();
      OnDragged( inputModeEventArgs );
    }

    private void FinishDrag( Transition transition )
    {
      OnDragFinishing( GetInputModeEventArgs() );
      // Applies the final pointer position once more before the snap context computes the final
      // location passed to DragFinished.
      MoveHandle();
      IHandle handle = draggedHandle;
      if ( handle != null )
      {
        // Guards handle removal during the finish callbacks, like initializingDrag does during
        // setup.
        finishingDrag = true;
        PointD location = stateHelper.GetLastLocation();
        PointD newLocation = originalHandleLocation + ( location - dragStartLocation );
        if ( activeSnapContext != null )
        {
          newLocation = activeSnapContext.DragFinished( newLocation, snappingDisabled ).Location;
          activeSnapContext = null;
        }
        handle.DragFinished( dragContext, originalHandleLocation, newLocation );
        Controller.PreferredCursor = handle.Cursor;
        finishingDrag = false;
      }
      IsDragging = false;
      stateHelper.ReleaseMutex();
      if ( pendingDrag != null )
      {
        pendingDrag.SetResult( true );
        pendingDrag = null;
      }
      OnDragFinished( GetInputModeEventArgs() );
      // Cleared only if the DragFinished listeners didn't start another drag.
      if ( handle == draggedHandle )
      {
        draggedHandle = null;
      }
      affectedItemsCollector.GetItems().Clear();
    }

    /// <summary>
    /// Gets the items that have been affected by the current drag.
    /// </summary>
    [NotNull]
    public IEnumerable<IModelItem> AffectedItems
    {
      get
      {
        // Returns a read-only snapshot, so later clears of the collector don't change a list
        // already handed out.
        return affectedItemsCollector.GetItems().ToList().AsReadOnly();
      }
    }

    /// <summary>
    /// Returns whether or not the user is currently dragging the handle around.
    /// </summary>
    public bool IsDragging
    {
      get
      {
        return isDragging;
      }
      private set
      {
        isDragging = value;
      }
    }

    /// <summary>
    /// Determines whether the specified <paramref name="handle"/> is hit by the mouse.
    /// </summary>
    /// <param name="handle">The handle to perform hit test for.</param>
    /// <param name="location">The location of the pointer.</param>
    /// <param name="distance">The distance between the pointer and the handle.</param>
    /// <returns>
    /// true if the handle is hit, false otherwise.
    /// </returns>
    protected virtual bool IsMouseHit([NotNull] IHandle handle, PointD location, PointD distance)
    {
      // A box test per axis, with 1.5 units added to the canvas hit radius; 3 is used without a
      // canvas. Example: HitTestRadius 2 gives a box of ±3.5 around the handle.
      double radius = Canvas != null ? Canvas.HitTestRadius + 1.5 : 3;
      return distance.X <= radius && distance.Y <= radius;
    }

    /// <summary>
    /// Determines whether the specified <paramref name="handle"/> is hit by a touch.
    /// </summary>
    /// <param name="handle">The handle to perform hit test for.</param>
    /// <param name="location">The location of the pointer.</param>
    /// <param name="distance">The distance between the pointer and the handle.</param>
    /// <returns>
    /// true if the handle is hit, false otherwise.
    /// </returns>
    protected virtual bool IsTouchHit([NotNull] IHandle handle, PointD location, PointD distance)
    {
      double radius = Canvas != null ? Canvas.HitTestRadiusTouch + 3 : 6;
      HandleCursorType offset = handle.Type & HandleCursorType.OffsetMask;
      // Handles with no offset bits sit on the point itself and get twice the touch radius.
      // Example: HitTestRadiusTouch 10 gives 13, doubled to 26.
      if (
        (offset & HandleCursorType.OffsetEast) != HandleCursorType.OffsetEast &&
        (offset & HandleCursorType.OffsetWest) != HandleCursorType.OffsetWest &&
        (offset & HandleCursorType.OffsetSouth) != HandleCursorType.OffsetSouth &&
        (offset & HandleCursorType.OffsetNorth) != HandleCursorType.OffsetNorth
        )
      {
        radius *= 2;
      }
      return distance.X <= radius && distance.Y <= radius;
    }

    /// <summary>
    /// Returns the handle at the specified location, or null if there is no such handle.
    /// </summary>
    /// <param name="loc">The location in the world coordinate system of the view.</param>
    /// <returns>
    /// The handle found or <code>null</code> if <code>loc</code> hits none of
    /// the <see cref="Handles"/>.
    /// </returns>
    /// <remarks>
    /// The <see cref="PickHandleEvent"/> is raised first; if a handler handles it, its handle is returned.
    /// Otherwise <see cref="FindClosestTouchHandle"/> is used for touch input and
    /// <see cref="FindClosestHandle"/> for all other input.
    /// </remarks>
    [CanBeNull]
    protected virtual IHandle FindHandle(PointD loc)
    {
      // Picking needs a context for PickHandleEventArgs even before any drag, so a child context
      // is created lazily and reused by the drag.
      if (dragContext == null)
      {
        dragContext = CreateChildInputModeContext();
      }

      PickHandleEventArgs args = new PickHandleEventArgs(dragContext, loc);
      OnPickHandle(args);
      if (args.IsHandled())
      {
        return args.Handle;
      }

      // The kind of the last event chooses between the touch and the mouse rules for hit radius
      // and offset.
      if (stateHelper.GetLastEventArgs() is Touch2DEventArgs)
      {
        return FindClosestTouchHandle(loc);
      }
      else
      {
        return FindClosestHandle(loc);
      }
    }

    /// <summary>
    /// A simple implementation of picking the closest handle to the mouse pointer.
    /// </summary>
    /// <param name="loc">The location in world coordinate system.</param>
    [CanBeNull]
    protected virtual IHandle FindClosestHandle(PointD loc)
    {
      double bestDist = double.MaxValue;
      IHandle bestHandle = null;
      PointD dc = Canvas.ToIntermediateCoordinates(loc);
      foreach (IHandle handle in handles)
      {
        PointD distancePoint = GetDistance(handle, dc, false);
        double dx = Math.Abs(distancePoint.X);
        double dy = Math.Abs(distancePoint.Y);
        // The closest handle is chosen by the sum of the axis distances, while the hit test itself
        // uses the per-axis box. On a tie, the handle that comes first in the collection is kept.
        double dist = dx + dy;
        if (dist < bestDist && IsMouseHit(handle, dc, new PointD(dx, dy)))
        {
          bestHandle = handle;
          bestDist = dist;
        }
      }
      return bestHandle;
    }

    /// <summary>
    /// A simple implementation of picking the closest handle to a touch location.
    /// </summary>
    /// <param name="loc">The location in world coordinate system.</param>
    [CanBeNull]
    protected virtual IHandle FindClosestTouchHandle(PointD loc)
    {
      double bestDist = double.MaxValue;
      IHandle bestHandle = null;
      PointD dc = Canvas.ToIntermediateCoordinates(loc);
      foreach (IHandle handle in handles)
      {
        PointD distancePoint = GetDistance(handle, dc, true);
        double dx = Math.Abs(distancePoint.X);
        double dy = Math.Abs(distancePoint.Y);
        double dist = dx + dy;
        if (dist < bestDist && IsTouchHit(handle, dc, new PointD(dx, dy)))
        {
          bestHandle = handle;
          bestDist = dist;
        }
      }
      return bestHandle;
    }

    private PointD GetDistance(IHandle handle, PointD location, bool touch)
    {
      PointD loc = handle.Location.ToPointD();
      // Measured in view space so the pixel offset applies before converting back to intermediate
      // coordinates.
      PointD dloc = Canvas.ToViewCoordinates(loc);
      dloc += GetHandleOffset(handle, touch);
      PointD dpos = Canvas.ViewToIntermediateCoordinates(dloc);
      return location - dpos;
    }

    private PointD GetHandleOffset(IHandle handle, bool touch)
    {
      // For touch the offset grows with the canvas hit radius. For mouse it is a fixed 3.
      double radius = touch ? Canvas.HitTestRadius + 3 : 3;
      HandleCursorType offset = handle.Type & HandleCursorType.OffsetMask;
      double dx = 0;
      double dy = 0;
      if ((offset & HandleCursorType.OffsetNorth) == HandleCursorType.OffsetNorth)
      {
        dy -= radius;
      }
      if ((offset & HandleCursorType.OffsetEast) == HandleCursorType.OffsetEast)
      {
        // East and south use radius − 1 while north and west use the full radius. Example: radius
        // 3 with north and east bits gives (2, −3).
        dx += radius - 1;
      }
      if ((offset & HandleCursorType.OffsetSouth) == HandleCursorType.OffsetSouth)
      {
        dy += radius - 1;
      }
      if ((offset & HandleCursorType.OffsetWest) == HandleCursorType.OffsetWest)
      {
        dx -= radius;
      }
      return new PointD(dx, dy);
    }

    /// <summary>
    /// Lets handlers choose the handle at a location before the default search takes place.
    /// </summary>
    public event EventHandler<PickHandleEventArgs> PickHandleEvent;

    /// <summary>
    /// Invokes the callbacks registered with the <see cref="PickHandleEvent"/>.
    /// </summary>
    /// <param name="args">The args.</param>
    protected virtual void OnPickHandle([NotNull] PickHandleEventArgs args)
    {
      if (PickHandleEvent != null)
        PickHandleEvent(this, args);
    }

    /// <summary>
    /// Creates a handle for the given location and adds it to the <see cref="Handles"/>.
    /// </summary>
    [NotNull]
    public IHandle AddHandle( [NotNull] IMutablePoint location, [CanBeNull] Cursor cursor = null, HandleCursorType type = HandleCursorType.Default )
    {
      IHandle handle = new DefaultHandle( location, type, cursor );
      AddHandle( handle );
      return handle;
    }

    /// <summary>
    /// Adds the given handle to the <see cref="Handles"/> unless it is already contained.
    /// </summary>
    public void AddHandle( [NotNull] IHandle handle )
    {
      // Adding a handle that is already present does nothing.
      if ( !handles.Contains( handle ) )
      {
        handles.Add( handle );
        Invalidate();
      }
    }

    /// <summary>
    /// Removes the given handle from the <see cref="Handles"/>.
    /// </summary>
    public void RemoveHandle( [NotNull] IHandle handle )
    {
      if ( handles.Remove( handle ) )
      {
        Invalidate();
      }
    }

    /// <summary>
    /// Notifies implementors that the drag of a handle is about to be finished.
    /// </summary>
    public event EventHandler<InputModeEventArgs> DragFinishing;

    /// <summary>
    /// Notifies implementors that the drag of a handle has been finished.
    /// </summary>
    public event EventHandler<InputModeEventArgs> DragFinished;

    /// <summary>
    /// Notifies implementors that the drag of a handle is about to start.
    /// </summary>
    public event EventHandler<InputModeEventArgs> DragStarting;

    /// <summary>
    /// Notifies implementors that the drag of a handle has started.
    /// </summary>
    public event EventHandler<InputModeEventArgs> DragStarted;

    /// <summary>
    /// Notifies implementors that a handle is about to be moved during a drag.
    /// </summary>
    public event EventHandler<InputModeEventArgs> Dragging;

    /// <summary>
    /// Notifies implementors that a handle has been moved during a drag.
    /// </summary>
    public event EventHandler<InputModeEventArgs> Dragged;

    /// <summary>
    /// Notifies implementors that the drag of a handle has been canceled.
    /// </summary>
    public event EventHandler<InputModeEventArgs> DragCanceled;

    /// <summary>
    /// Notifies implementors that the drag of a handle is about to be canceled.
    /// </summary>
    public event EventHandler<InputModeEventArgs> DragCanceling;

    /// <summary>
    /// Notifies implementors that a handle has been clicked.
    /// </summary>
    public event EventHandler<ClickEventArgs> Clicked;

    /// <summary>
    /// Raises the <see cref="DragStarting"/> event.
    /// </summary>
    protected virtual void OnDragStarting( [NotNull] InputModeEventArgs inputModeEventArgs )
    {
      if ( DragStarting != null )
      {
        DragStarting( this, inputModeEventArgs );
      }
    }

    /// <summary>
    /// Raises the <see cref="DragStarted"/> event.
    /// </summary>
    protected virtual void OnDragStarted( [NotNull] InputModeEventArgs inputModeEventArgs )
    {
      if ( DragStarted != null )
      {
        DragStarted( this, inputModeEventArgs );
      }
    }

    /// <summary>
    /// Raises the <see cref="Dragging"/> event.
    /// </summary>
    protected virtual void OnDragging( [NotNull] InputModeEventArgs inputModeEventArgs )
    {
      if ( Dragging != null )
      {
        Dragging( this, inputModeEventArgs );
      }
    }

    /// <summary>
    /// Raises the <see cref="Dragged"/> event.
    /// </summary>
    protected virtual void OnDragged( [NotNull] InputModeEventArgs inputModeEventArgs )
    {
      if ( Dragged != null )
      {
        Dragged( this, inputModeEventArgs );
      }
    }

    /// <summary>
    /// Raises the <see cref="DragFinished"/> event.
    /// </summary>
    protected virtual void OnDragFinished( [NotNull] InputModeEventArgs inputModeEventArgs )
    {
      if ( DragFinished != null )
      {
        DragFinished( this, inputModeEventArgs );
      }
    }

    /// <summary>
    /// Raises the <see cref="DragFinishing"/> event.
    /// </summary>
    protected virtual void OnDragFinishing( [NotNull] InputModeEventArgs inputModeEventArgs )
    {
      if ( DragFinishing != null )
      {
        DragFinishing( this, inputModeEventArgs );
      }
    }

    /// <summary>
    /// Raises the <see cref="DragCanceled"/> event.
    /// </summary>
    protected virtual void OnDragCanceled( [NotNull] InputModeEventArgs inputModeEventArgs )
    {
      if ( DragCanceled != null )
      {
        DragCanceled( this, inputModeEventArgs );
      }
    }

    /// <summary>
    /// Raises the <see cref="DragCanceling"/> event.
    /// </summary>
    protected virtual void OnDragCanceling( [NotNull] InputModeEventArgs inputModeEventArgs )
    {
      if ( DragCanceling != null )
      {
        DragCanceling( this, inputModeEventArgs );
      }
    }

    /// <summary>
    /// Raises the <see cref="Clicked"/> event.
    /// </summary>
    protected virtual void OnClicked( [NotNull] ClickEventArgs clickEventArgs )
    {
      if ( Clicked != null )
      {
        Clicked( this, clickEventArgs );
      }
    }
  }
}
