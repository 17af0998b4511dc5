/*
 * Declares the shared contracts, enums and delegates for four areas: canvas input, the canvas
 * model, support services, and GraphML reading and writing. No method bodies appear here. An input
 * mode is installed with a context that also works as a type lookup. Draggables, handles and
 * bounds resizers report a gesture through begin, update, cancel and finish calls, and each update
 * or finish call carries the original value next to the new one. Services are found through
 * ILookup, through lookup steps linked by SetNext, and through a registry keyed by Type. The
 * GraphML side pairs a parse context with a write context, and its element, key, namespace and
 * reference names are string constants.
 */
namespace zaldaNia.Canvas.Input
{
	/// <summary>
	/// None is 0, so an unset field or default(KeyEventType) reads as None rather than as one of
	/// the three real key events.
	/// </summary>
	public  enum KeyEventType
	{
		None = 0,
		Pressed = 1,
		Typed = 2,
		Released = 3,
	}
	/// <summary>
	/// Because this extends ILookup, a mode can ask its context for further services by Type as
	/// well as read the two properties; both properties are marked CanBeNull, so callers test them
	/// before use.
	/// </summary>
	public interface IInputModeContext : zaldaNia.Support.ILookup
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		CanvasControl CanvasControl { get; }
		[zaldaNia.Support.Annotations.CanBeNull]
		IInputMode ParentInputMode { get; }
	}
	/// <summary>
	/// Install and Uninstall both take a non-null context of the same type. Stop hands a bool back
	/// to the caller while Cancel returns nothing, so only Stop gives the caller a result to act
	/// on.
	/// </summary>
	public interface IInputMode
	{
		void Install([zaldaNia.Support.Annotations.NotNull] IInputModeContext context);
		bool Stop();
		void Cancel();
		void Uninstall([zaldaNia.Support.Annotations.NotNull] IInputModeContext context);
	}
	public delegate void InputEventHandler(object sender, ModeEventArgs me);
	/// <summary>
	/// Both methods receive the input mode context; CreateHandle is asked for one HandlePositions
	/// value at a time and is marked NotNull, so it may not answer with null.
	/// </summary>
	public interface IHandleProvider
	{
		HandlePositions GetHandlePositions(IInputModeContext inputModeContext);
		[zaldaNia.Support.Annotations.NotNull]
		IHandle CreateHandle(IInputModeContext inputModeContext, HandlePositions position);
	}
	/// <summary>
	/// The x and y axes each get their own value in IGridSnapper.SnapToGrid; NoSnapping is 0 and
	/// therefore the default.
	/// </summary>
	public  enum SnapPolicy
	{
		NoSnapping = 0,
		ToNearest = 1,
		ToGreater = 2,
		ToSmaller = 3,
	}
	public delegate void SnapEventHandler(object sender, SnapEventArgs args);
	/// <summary>
	/// The grid is described by a width per axis plus an origin. SnapToGrid writes its result into
	/// the caller's mutable point instead of returning a new one, and returns a bool alongside it.
	/// </summary>
	public interface IGridSnapper<T>
	{
		double HorizontalGridWidth { get; }
		double VerticalGridWidth { get; }
		zaldaNia.Canvas.Geometry.Structs.PointD GridOrigin { get; }
		bool SnapToGrid([zaldaNia.Support.Annotations.NotNull] IInputModeContext context, T item, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Geometry.IMutablePosition point, SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy);
	}
	/// <summary>
	/// Location is marked NotNull, and every call below takes the input mode context so an
	/// implementation can look up what it needs through ILookup.
	/// </summary>
	public interface IDraggable
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Geometry.IReadOnlyPosition Location { get; }
		void InitializeDrag([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext);
		/// <summary>
		/// Each move call gets both the start and the current location, so an implementation can
		/// work from the total offset since the start: original (10, 10) and new (25, 5) give an
		/// offset of (15, -5).
		/// </summary>
		bool HandleMove([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation, zaldaNia.Canvas.Geometry.Structs.PointD newLocation);
		/// <summary>
		/// Only the original location is passed here, unlike the other calls that also carry a new
		/// one.
		/// </summary>
		void CancelDrag([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation);
		void DragFinished([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation, zaldaNia.Canvas.Geometry.Structs.PointD newLocation);
	}
	/// <summary>
	/// Accepts has the same parameter list and bool result as EventPredicate, so a method written
	/// for one can back the other.
	/// </summary>
	public interface IEventFilter
	{
		bool Accepts(object eventSource, System.EventArgs eventArg);
	}
	/// <summary>
	/// Ten values; None at 0 is the default and LostCapture at 9 is the highest.
	/// </summary>
	public  enum MouseEventType
	{
		None = 0,
		Moved = 1,
		Dragged = 2,
		Pressed = 3,
		Released = 4,
		Entered = 5,
		Exited = 6,
		WheelTurned = 7,
		Clicked = 8,
		LostCapture = 9,
	}
	/// <summary>
	/// The values 0 to 2 line up one for one with ClickMode, so the same number means the matching
	/// setting for touch and for mouse.
	/// </summary>
	public  enum TapMode
	{
		DoubleTapOnly = 0,
		InitialSingleAndDoubleTap = 1,
		BothSingleTapsAndDoubleTap = 2,
	}
	/// <summary>
	/// The result is marked NotNull, so a source with no handles returns an empty collection, not
	/// null.
	/// </summary>
	public interface IHandleSource
	{
		[zaldaNia.Support.Annotations.NotNull]
		System.Collections.Generic.ICollection<IHandle> GetHandles(IInputModeContext inputModeContext);
	}
	/// <summary>
	/// SnappedXY equals SnappedX | SnappedY (1 | 2 = 3) and NotSnapped is 0, so per-axis outcomes
	/// can be OR-ed together. HasFlag(NotSnapped) is true for every value, so test for it with ==
	/// instead.
	/// </summary>
	[System.Flags]
	public  enum SnapResult
	{
		SnappedX =           1,
		SnappedY =           2,
		SnappedXY =          3,
		NotSnapped =         0,
	}
	/// <summary>
	/// Adds a direct SetPosition on top of the drag calls inherited from IDraggable.
	/// </summary>
	public interface ISettableDraggable : zaldaNia.Canvas.Input.IDraggable
	{
		void SetPosition(zaldaNia.Canvas.Geometry.Structs.PointD location);
	}
	/// <summary>
	/// The minimum and maximum are sizes, while the enclosed area is a full rectangle, so it
	/// carries a position as well as an extent.
	/// </summary>
	public interface IResizeConstraints<T>
	{
		zaldaNia.Canvas.Geometry.Structs.SizeD GetMinimumSize(T item);
		zaldaNia.Canvas.Geometry.Structs.SizeD GetMaximumSize(T item);
		zaldaNia.Canvas.Geometry.Structs.RectD GetMinimumEnclosedArea(T item);
	}
	/// <summary>
	/// None is 0 and the default; LostCapture at 8 is the highest of the nine values.
	/// </summary>
	public  enum TouchEventType
	{
		None = 0,
		Moved = 1,
		Down = 2,
		Up = 3,
		Entered = 4,
		Exited = 5,
		Tapped = 6,
		LongPress = 7,
		LostCapture = 8,
	}
	/// <summary>
	/// The values 0 to 2 mirror TapMode in the same order.
	/// </summary>
	public  enum ClickMode
	{
		DoubleClickOnly = 0,
		InitialSingleAndDoubleClick = 1,
		BothSingleClicksAndDoubleClick = 2,
	}
	/// <summary>
	/// The same shape as IEventFilter.Accepts.
	/// </summary>
	public delegate bool EventPredicate(object eventSource, System.EventArgs eventArg);
	/// <summary>
	/// A handle is an IDraggable that also has a HandleType and a cursor; the cursor is marked
	/// NotNull.
	/// </summary>
	public interface IHandle : zaldaNia.Canvas.Input.IDraggable
	{
		HandleType Type { get; }
		[zaldaNia.Support.Annotations.NotNull]
		System.Windows.Input.Cursor Cursor { get; }
	}
	/// <summary>
	/// The resize counterpart of IDraggable, with rectangles in place of points. HandleResize and
	/// ResizeFinished get the original and new bounds, while CancelResize gets only the original
	/// bounds.
	/// </summary>
	public interface IBoundsDraggable
	{
		zaldaNia.Canvas.Geometry.RectangleBounds Bounds { get; }
		void InitializeResize([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext);
		bool HandleResize([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds, zaldaNia.Canvas.Geometry.Structs.RectD newBounds);
		void CancelResize([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds);
		void ResizeFinished([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds, zaldaNia.Canvas.Geometry.Structs.RectD newBounds);
	}
	/// <summary>
	/// Controller has only a setter here, so code holding this interface can hand a mode its
	/// controller but cannot read it back; PreferredCursor may be null.
	/// </summary>
	public interface IConfigurableInputMode : zaldaNia.Canvas.Input.IInputMode
	{
		bool Enabled { get; set; }
		[zaldaNia.Support.Annotations.CanBeNull]
		System.Windows.Input.Cursor PreferredCursor { get; }
		InputModeController Controller { set; }
	}
	public delegate void TouchEventHandler(object sender, TapEventArgs te);
	/// <summary>
	/// Always is Mouse | Touch, which is 1 | 2 = 3. A test such as (kinds &amp; PointerKinds.Touch)
	/// != 0 checks one kind, and Never (0) matches no kind.
	/// </summary>
	[System.Flags]
	public  enum PointerKinds
	{
		Never =   0,
		Mouse = 1 << 0,
		Touch = 1 << 1,
		Always =  Mouse | Touch,
	}
}

namespace zaldaNia.Canvas.Model
{
	/// <summary>
	/// Eight values from 0 to 7; FlowRight is 0 and therefore the default.
	/// </summary>
	public  enum FlowDirection
	{
		FlowRight = 0,
		FlowLeft = 1,
		Positive = 2,
		Negative = 3,
		Left = 4,
		Right = 5,
		Up = 6,
		Down = 7,
	}
	/// <summary>
	/// The indexer both reads and writes values, and RemoveValue removes the entry for a key.
	/// </summary>
	public interface IValueMap<K, V>
	{
		V this[K key] { get; set; }
		void RemoveValue(K key);
	}
	/// <summary>
	/// Every query takes the render context, so shape, direction, height and scale can come out
	/// differently from one rendering to the next.
	/// </summary>
	public interface IDashStyle
	{
		zaldaNia.Canvas.Model.DashShape GetShape(zaldaNia.Canvas.Drawing.IRenderContext context);
		zaldaNia.Canvas.Model.FlowDirection GetDirection(zaldaNia.Canvas.Drawing.IRenderContext context);
		double GetHeight(zaldaNia.Canvas.Drawing.IRenderContext context);
		double GetScale(zaldaNia.Canvas.Drawing.IRenderContext context);
		/// <summary>
		/// Gets the path being built, the gap's start and end points and its length.
		/// </summary>
		void PaintGap(zaldaNia.Canvas.Drawing.IRenderContext context, zaldaNia.Canvas.Drawing.PathGeometry path, zaldaNia.Canvas.Geometry.Structs.PointD startPoint, zaldaNia.Canvas.Geometry.Structs.PointD endPoint, double gapLength);
	}
	/// <summary>
	/// Gap is 0 and therefore the default; Custom at 7 is the last value.
	/// </summary>
	public  enum DashShape
	{
		Gap = 0,
		Rectangle = 1,
		RectangleScaled = 2,
		TwoSides = 3,
		TwoSidesScaled = 4,
		Arc = 5,
		ArcScaled = 6,
		Custom = 7,
	}
	/// <summary>
	/// Install receives the context and the item together, so an implementation needs no state of
	/// its own to know what to install.
	/// </summary>
	public interface IItemInstaller<T>
	{
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		void Install(IInstallContext context, T item);
	}
	/// <summary>
	/// The handler type used by the ItemSelected and ItemDeselected events of ISelectionModel.
	/// </summary>
	public delegate void ItemEventHandler<T>(object source, SelectionEventArgs<T> evt);
	/// <summary>
	/// Builds a V from a K; the type parameters are in the same K, V order as IValueMap&lt;K,
	/// V&gt;.
	/// </summary>
	public delegate V KeyedValueFactory<K, V>(K key);
	/// <summary>
	/// Pairs one item with a list of canvas objects.
	/// </summary>
	public interface ICanvasObjectHolder<T>
	{
		T Item { get; }
		System.Collections.Generic.IList<zaldaNia.Canvas.Model.CanvasObject> CanvasObjects { get; }
	}
	/// <summary>
	/// Canvas and CanvasObjectGroup are both marked NotNull, and AddCanvasObject adds through the
	/// context; as an ILookup it also serves further services by Type.
	/// </summary>
	public interface IInstallContext : zaldaNia.Support.ILookup
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Input.CanvasControl Canvas { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Model.CanvasObjectGroup CanvasObjectGroup { get; }
		void AddCanvasObject(zaldaNia.Canvas.Model.CanvasObject canvasObject);
	}
	/// <summary>
	/// GetPath is marked CanBeNull, so callers need to handle a provider that yields no path for a
	/// given context.
	/// </summary>
	public interface ICanvasPathProvider
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		zaldaNia.Canvas.Drawing.PathGeometry GetPath(zaldaNia.Canvas.Drawing.IRenderContext canvasContext);
	}
	/// <summary>
	/// Enumerating the model yields its items, and Count gives their number. SetSelected takes a
	/// bool, so one call both selects and deselects. The two events report those changes per item.
	/// </summary>
	public interface ISelectionModel<T> : System.Collections.Generic.IEnumerable<T>
	{
		bool IsSelected(T o);
		void SetSelected(T o, bool selected);
		int Count { get; }
		event zaldaNia.Canvas.Model.ItemEventHandler<T> ItemSelected;
		event zaldaNia.Canvas.Model.ItemEventHandler<T> ItemDeselected;
		void Clear();
	}
	/// <summary>
	/// Resolves the canvas object group for one item on a given canvas.
	/// </summary>
	public interface IGroupProvider<T>
	{
		zaldaNia.Canvas.Model.CanvasObjectGroup GetCanvasObjectGroup(zaldaNia.Canvas.Input.CanvasControl canvas, T forItem);
	}
	/// <summary>
	/// Four values from 0 to 3; HorizontalBridgesVertical is 0 and therefore the default.
	/// </summary>
	public  enum BridgePriority
	{
		HorizontalBridgesVertical = 0,
		VerticalBridgesHorizontal = 1,
		MoreHorizontalBridgesLessHorizontal = 2,
		MoreVerticalBridgesLessVertical = 3,
	}
}
namespace zaldaNia.Support
{
	/// <summary>
	/// Both the item and the returned lookup are marked NotNull.
	/// </summary>
	public interface IContextProvider<T>
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Support.ILookup GetContext([zaldaNia.Support.Annotations.NotNull] T item);
	}
	/// <summary>
	/// A step that can be linked to the next one through SetNext, which takes a non-null step.
	/// </summary>
	public interface ILookupChain : zaldaNia.Support.ILookupStep
	{
		void SetNext([zaldaNia.Support.Annotations.NotNull] zaldaNia.Support.ILookupStep next);
	}
	/// <summary>
	/// The result type comes first and the context second, the opposite order to
	/// BaseImplementationFunc&lt;TContext, TResult&gt;.
	/// </summary>
	public delegate TResult ContextFunc<TResult, TContext>(TContext context);
	public delegate void StateHandler(zaldaNia.Support.StateMachine machine, zaldaNia.Support.State state);
	/// <summary>
	/// Tag is marked CanBeNull, so an untagged object returns null.
	/// </summary>
	public interface ITaggable
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		object Tag { get; set; }
	}
	/// <summary>
	/// AreEqual lets the caller compare two states through the accessor instead of relying on the
	/// state objects' own Equals.
	/// </summary>
	public interface IStateAccessor
	{
		object GetState(object subject);
		void SetState(object subject, object state);
		bool AreEqual(object state1, object state2);
	}
	/// <summary>
	/// Registration is keyed by Type; Unregister takes the same chain that was registered, so the
	/// pair must be passed back to remove it.
	/// </summary>
	public interface ILookupRegistry
	{
		bool IsRegistered(System.Type t);
		void Register(System.Type t, zaldaNia.Support.ILookupChain lookup);
		void Unregister(System.Type t, zaldaNia.Support.ILookupChain lookup);
	}
	/// <summary>
	/// Gets both the machine and the transition.
	/// </summary>
	public delegate void TransitionHandler(zaldaNia.Support.StateMachine machine, zaldaNia.Support.StateTransition transition);
	/// <summary>
	/// AddUnit and CanAppend return bool, so a unit can refuse to take in another one. Because it
	/// is IDisposable, it also has a Dispose call.
	/// </summary>
	public interface IUndoUnit : System.IDisposable
	{
		void Undo();
		void Redo();
		bool CanUndo();
		bool CanRedo();
		string UndoName { get; }
		string RedoName { get; }
		bool AddUnit(zaldaNia.Support.IUndoUnit unit);
		bool CanAppend(zaldaNia.Support.IUndoUnit unit);
	}
	/// <summary>
	/// Because it is IDisposable, a transaction can sit in a using block, with End or Cancel called
	/// inside it.
	/// </summary>
	public interface IUndoTransaction : System.IDisposable
	{
		void Cancel();
		void End();
	}
	/// <summary>
	/// The same shape as ILookupStep.Lookup, which takes the subject first and then the Type.
	/// </summary>
	public delegate object SubjectLookupFunc(object subject, System.Type type);
	public interface ILookupStep
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		object Lookup(object item, [zaldaNia.Support.Annotations.NotNull] System.Type type);
	}
	/// <summary>
	/// Both overloads return a non-null transaction; the generic one also receives the items
	/// involved.
	/// </summary>
	public interface IUndoEngine
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Support.IUndoTransaction BeginUnit<T>(string undoName, string redoName, System.Collections.Generic.IEnumerable<T> items);
		void AddUnit(zaldaNia.Support.IUndoUnit unit);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Support.IUndoTransaction BeginUnit(string undoName, string redoName);
	}
	/// <summary>
	/// Gets only the transition, unlike TransitionHandler, which also gets the machine.
	/// </summary>
	public delegate void TransitionAction(zaldaNia.Support.StateTransition t);
	/// <summary>
	/// Has the same parameters as StateChangingHandler below, with the new state first and the last
	/// state second.
	/// </summary>
	public delegate void StateChangedHandler(zaldaNia.Support.State newState, zaldaNia.Support.State lastState);
	public delegate void StateChangingHandler(zaldaNia.Support.State newState, zaldaNia.Support.State lastState);
	/// <summary>
	/// Returns null when nothing of the requested Type is known, as the CanBeNull mark allows.
	/// </summary>
	public interface ILookup
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		object Lookup([zaldaNia.Support.Annotations.NotNull] System.Type type);
	}
}
namespace zaldaNia.Support.Extensions
{
	/// <summary>
	/// TResult is constrained to a class, so baseImplementation can be null and the result may be
	/// null as well.
	/// </summary>
	[zaldaNia.Support.Annotations.CanBeNull]
	public delegate TResult BaseImplementationFunc<TContext, TResult>(TContext item, [zaldaNia.Support.Annotations.CanBeNull] TResult baseImplementation)
		where TResult : class;
}
namespace zaldaNia.jalsaTro.GraphML
{
	/// <summary>
	/// May return null, so callers need a fallback when no parser exists for the key and value
	/// types.
	/// </summary>
	public interface IGraphMLParserLookup
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		zaldaNia.jalsaTro.GraphML.Parser.IElementParser CreateParser<TKey, TValue>([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.ParseArgs args);
	}
	/// <summary>
	/// These strings are the element and attribute names of the GraphML format. The public ones are
	/// constants, so other assemblies that compile against them keep the old text until they are
	/// rebuilt.
	/// </summary>
	public static class GraphMLElementNames
	{
		internal const string RootElementName = "graphml";
		internal const string GraphElementName = "graph";
		internal const string EdgeElementName = "edge";
		internal const string NodeElementName = "node";
		internal const string PortElementName = "port";
		internal const string KeyElementName = "key";
		internal const string DataElementName = "data";
		internal const string KeyMetadataElementName = "KeyMetadata";
		public const string DescriptionElementName = "desc";
		public const string DefaultElementName = "default";
		internal const string IdAttributeName = "id";
		public const string SourceAttributeName = "source";
		public const string TargetAttributeName = "target";
		public const string SourcePortAttributeName = "sourceport";
		public const string TargetPortAttributeName = "targetport";
		/// <summary>
		/// DirectedDefaultValue below holds the same text, so comparing against either constant
		/// gives the same result.
		/// </summary>
		internal const string DirectedValue = "directed";
		internal const string UndirectedValue = "undirected";
		internal const string DirectedDefaultValue = "directed";
		internal const string EdgeDefaultAttributeName = "edgedefault";
		internal const string NameAttributeName = "name";
		/// <summary>
		/// The attr.type, attr.name and for attributes belong to a GraphML key element.
		/// </summary>
		public const string AttrTypeAttributeName = "attr.type";
		public const string AttrNameAttributeName = "attr.name";
		public const string AttrUriAttributeName = "attr.uri";
		public const string KeyScopeAttributeName = "for";
	}
	/// <summary>
	/// XML matches namespace URIs as exact text, so any change to one of these breaks reading of
	/// files written with the old value.
	/// </summary>
	public static class GraphMLNamespaces
	{
		public const string JalsatroCommonNS = "http://www.vendor.example/xml/jalsatro-common/2.0";
		/// <summary>
		/// Preferred prefix paired with JalsatroCommonNS. The "x" below pairs with
		/// JalsatroCommonMarkupNS.
		/// </summary>
		public const string JalsatroCommonPrefix = "y";
		public const string JalsatroCommonMarkupNS = "http://www.vendor.example/xml/jalsatro-common/markup/2.0";
		public const string JalsatroCommonMarkupPrefix = "x";
		/// <summary>
		/// MsXamlNS and PresentationOptionsNS are XAML namespaces of WPF.
		/// </summary>
		public const string MsXamlNS = "http://schemas.microsoft.com/winfx/2006/xaml";
		public const string GraphMLCoreNS = "http://graphml.graphdrawing.org/xmlns";
		public const string PresentationOptionsNS = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
		public const string PresentationOptionsPrefix = "PresentationOptions";
		/// <summary>
		/// The namespace reserved by the XML Namespaces standard for xmlns declarations themselves.
		/// </summary>
		internal const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";
		/// <summary>
		/// Gives the location of the schema.
		/// </summary>
		public const string JalsatroSchemaLocation = "http://www.vendor.example/xml/schema/graphml.wpf/2.0/ygraphml.xsd";
	}
	/// <summary>
	/// These names are written as key names into files, so renaming one breaks reading of existing
	/// files; ItemTagKeyName writes the text UserTags.
	/// </summary>
	public static class GraphMLKeyNames
	{
		public const string NodeGeometryKeyName = "NodeGeometry";
		public const string NodeStyleKeyName = "NodeStyle";
		public const string GraphSettingsKeyName = "GraphSettings";
		public const string ItemTagKeyName = "UserTags";
		public const string NodeLabelsKeyName = "NodeLabels";
		public const string EdgeStyleKeyName = "EdgeStyle";
		public const string PortStyleKeyName = "PortStyle";
		public const string EdgeLabelsKeyName = "EdgeLabels";
		public const string EdgeGeometryKeyName = "EdgeGeometry";
		public const string EdgeReferenceKeyName = "EdgeReference";
		public const string PortLocationKeyName = "PortLocationParameter";
	}
}
namespace zaldaNia.jalsaTro.GraphML.Parser
{
	/// <summary>
	/// Values rise from First (int.MinValue) to Last (int.MaxValue) in steps of 10 around Default,
	/// so a custom value such as -5 sorts between BeforeChildren (-10) and Default (0).
	/// </summary>
	public  enum HandlerPrecedence
	{
		First = int.MinValue,
		BeforeOwner = -20,
		BeforeChildren = -10,
		Default = 0,
		AfterChildren = 10,
		AfterOwner = 20,
		Last = int.MaxValue,
	}
	/// <summary>
	/// Every factory method is marked NotNull. In CreateEdge the two nodes are required, but either
	/// port may be null.
	/// </summary>
	public interface IGraphElementFactory
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.UI.Model.INode CreateNode([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.UI.Model.IEdge CreateEdge([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.INode sourceNode, [zaldaNia.Support.Annotations.CanBeNull] zaldaNia.jalsaTro.UI.Model.IPort sourcePort, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.INode targetNode, [zaldaNia.Support.Annotations.CanBeNull] zaldaNia.jalsaTro.UI.Model.IPort targetPort);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.UI.Model.IPort CreatePort([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPortOwner portOwner);
	}
	/// <summary>
	/// Mirrors IWriteContext: an object stack, a nullable current object, an event sink, the graph
	/// and typed values read through ContextKey&lt;T&gt;.
	/// </summary>
	public interface IParseContext : zaldaNia.Support.ILookup
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Model.IListEnumerable<object> ObjectStack { get; }
		[zaldaNia.Support.Annotations.CanBeNull]
		object CurrentObject { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Parser.ParseEventSink ParseEvents { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.UI.Model.IGraph Graph { get; }
		T GetValue<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.Support.ContextKey<T> key);
		/// <summary>
		/// Takes a context of its own as well as being called on one, so a caller can pass a
		/// different context for the nested step.
		/// </summary>
		T Deserialize<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] System.Xml.Linq.XObject targetNode);
	}
	/// <summary>
	/// Each key carries the CreationPropertyKeys. prefix, which keeps these names apart from other
	/// string keys.
	/// </summary>
	public static class CreationPropertyKeyNames
	{
		public const string IsGroupNode = "CreationPropertyKeys.IsGroupNode";
		public const string Labels = "CreationPropertyKeys.Labels";
		public const string Layout = "CreationPropertyKeys.Layout";
		public const string Style = "CreationPropertyKeys.Style";
		public const string Tag = "CreationPropertyKeys.Tag";
		public const string Bends = "CreationPropertyKeys.Bends";
		public const string PortLocationModelParameter = "CreationPropertyKeys.PortLocationModelParameter";
	}
	/// <summary>
	/// Turns one XML node into an object using the given context.
	/// </summary>
	public interface IDeserializer
	{
		object Deserialize(zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Xml.Linq.XObject node);
	}
	/// <summary>
	/// There is one overload per element kind, and each ties a non-null id to that element in the
	/// context.
	/// </summary>
	public interface IElementRegistry
	{
		void RegisterElement([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IGraph graph, [zaldaNia.Support.Annotations.NotNull] string id, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
		void RegisterElement([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.INode node, [zaldaNia.Support.Annotations.NotNull] string id, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
		void RegisterElement([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge, [zaldaNia.Support.Annotations.NotNull] string id, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
		void RegisterElement([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPort port, [zaldaNia.Support.Annotations.NotNull] string id, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
	}
	public interface IElementLookup
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		zaldaNia.jalsaTro.UI.Model.INode FindNode([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] string id);
		[zaldaNia.Support.Annotations.CanBeNull]
		zaldaNia.jalsaTro.UI.Model.IGraph FindGraph([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] string id);
		/// <summary>
		/// Needs the owner's id as well as the port id, so a port is found within its owner.
		/// </summary>
		[zaldaNia.Support.Annotations.CanBeNull]
		zaldaNia.jalsaTro.UI.Model.IPort FindPort([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] string ownerId, [zaldaNia.Support.Annotations.NotNull] string id);
		[zaldaNia.Support.Annotations.CanBeNull]
		zaldaNia.jalsaTro.UI.Model.IEdge FindEdge([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] string id);
	}
	/// <summary>
	/// Precedence uses the HandlerPrecedence scale; Parse receives the node, while ApplyDefault
	/// receives only the context.
	/// </summary>
	public interface IElementParser
	{
		zaldaNia.jalsaTro.GraphML.Parser.HandlerPrecedence Precedence { get; }
		void Parse(zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Xml.Linq.XObject node);
		void ApplyDefault(zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
	}
}
namespace zaldaNia.jalsaTro.GraphML.References
{
	/// <summary>
	/// SharedDataKeyName and SharedDataTagName hold the same text.
	/// </summary>
	public static class ReferenceNames
	{
		internal const string RefIdAttributeName = "refid";
		internal const string KeyTagName = "Key";
		internal const string SharedTagName = "Shared";
		public const string SharedDataKeyName = "SharedData";
		public const string SharedDataTagName = "SharedData";
		public const string GraphMLReferenceTagName = "GraphMLReference";
		/// <summary>
		/// A fixed name under which a parse context is stored for a thread.
		/// </summary>
		internal const string ParseContextKey = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";
	}
	/// <summary>
	/// Internal is 0 and therefore the default kind.
	/// </summary>
	public  enum ReferenceKind
	{
		Internal = 0,
		External = 1,
	}
	public interface IReference
	{
		zaldaNia.jalsaTro.GraphML.References.ReferenceKind ReferenceType { get; }
		[zaldaNia.Support.Annotations.NotNull]
		object Subject { get; }
		[zaldaNia.Support.Annotations.NotNull]
		string Id { get; }
	}
	/// <summary>
	/// The two Can methods return bool; FindReference may return null for a subject with no
	/// reference.
	/// </summary>
	public interface IReferenceSerializer
	{
		bool CanWriteReference([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.NotNull] object subject);
		void WriteReference([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.NotNull] object subject);
		bool CanWriteInternalReference([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.NotNull] object subject);
		[zaldaNia.Support.Annotations.NotNull]
		System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.GraphML.References.IReference> InternalHandles { get; }
		[zaldaNia.Support.Annotations.CanBeNull]
		zaldaNia.jalsaTro.GraphML.References.IReference FindReference([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.NotNull] object subject);
	}
}
namespace zaldaNia.jalsaTro.GraphML.Writer
{
	/// <summary>
	/// Most methods return the writer and are marked NotNull, so calls can be chained.
	/// WriteEndDocument and Flush return void and end a chain. Prefix and ns parameters may be
	/// null.
	/// </summary>
	public interface IGraphMLWriter
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteComment([zaldaNia.Support.Annotations.NotNull] string comment);
		void WriteEndDocument();
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteStartElement([zaldaNia.Support.Annotations.CanBeNull] string prefix, [zaldaNia.Support.Annotations.NotNull] string localName, [zaldaNia.Support.Annotations.CanBeNull] string ns);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteStartElement([zaldaNia.Support.Annotations.NotNull] string localName, [zaldaNia.Support.Annotations.CanBeNull] string ns);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteElementString([zaldaNia.Support.Annotations.CanBeNull] string prefix, [zaldaNia.Support.Annotations.NotNull] string localName, [zaldaNia.Support.Annotations.CanBeNull] string ns, [zaldaNia.Support.Annotations.NotNull] string value);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteFragment([zaldaNia.Support.Annotations.NotNull] System.Xml.Linq.XDocument fragment);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteProcessingInstruction([zaldaNia.Support.Annotations.NotNull] string target, [zaldaNia.Support.Annotations.NotNull] string data);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteCData([zaldaNia.Support.Annotations.NotNull] string content);
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteEndElement();
		/// <summary>
		/// Returns the writer like the others but carries no NotNull mark.
		/// </summary>
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteStartDocument();
		void Flush();
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.INamespaceManager NamespaceManager { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteString([zaldaNia.Support.Annotations.NotNull] string s);
	}
	/// <summary>
	/// Has one overload for writing and one for parsing with the same remaining parameters; either
	/// may return null.
	/// </summary>
	public interface ITypeConverterProvider
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		System.ComponentModel.TypeConverter GetTypeConverter([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Type destinationType, System.ComponentModel.ITypeDescriptorContext descriptorContext);
		[zaldaNia.Support.Annotations.CanBeNull]
		System.ComponentModel.TypeConverter GetTypeConverter([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Type destinationType, System.ComponentModel.ITypeDescriptorContext descriptorContext);
	}
	/// <summary>
	/// The write-side twin of IParseContext, with a writer and write events in place of parse
	/// events.
	/// </summary>
	public interface IWriteContext : zaldaNia.Support.ILookup
	{
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.Canvas.Model.IListEnumerable<object> ObjectStack { get; }
		[zaldaNia.Support.Annotations.CanBeNull]
		object CurrentObject { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.WriteEventSink WriteEvents { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter Writer { get; }
		[zaldaNia.Support.Annotations.NotNull]
		zaldaNia.jalsaTro.UI.Model.IGraph Graph { get; }
		T GetValue<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.Support.ContextKey<T> key);
		void Serialize<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, T item);
	}
	/// <summary>
	/// Has one id method per element kind, each given the write context.
	/// </summary>
	public interface IIdProvider
	{
		string GetGraphId(zaldaNia.jalsaTro.UI.Model.IGraph graph, zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context);
		string GetNodeId(zaldaNia.jalsaTro.UI.Model.INode node, zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context);
		string GetEdgeId(zaldaNia.jalsaTro.UI.Model.IEdge edge, zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context);
		string GetPortId(zaldaNia.jalsaTro.UI.Model.IPort port, zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context);
	}
	/// <summary>
	/// The subject may be null, so an implementation must handle a null subject.
	/// </summary>
	public interface ISerializer
	{
		void Serialize([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.CanBeNull] object subject);
	}
	/// <summary>
	/// The parse overload also takes a destination type, which the write overload lacks; both may
	/// return null.
	/// </summary>
	public interface IValueSerializerProvider
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		System.Windows.Markup.ValueSerializer GetValueSerializer([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Windows.Markup.IValueSerializerContext serializerContext);
		[zaldaNia.Support.Annotations.CanBeNull]
		System.Windows.Markup.ValueSerializer GetValueSerializer([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Type destinationType, System.Windows.Markup.IValueSerializerContext serializerContext);
	}
	/// <summary>
	/// GetPrefixOfNamespace and GetNamespaceOfPrefix may return null, while GetOrCreatePrefix does
	/// not. PushScope and PopScope are called in pairs.
	/// </summary>
	public interface INamespaceManager
	{
		[zaldaNia.Support.Annotations.CanBeNull]
		string GetPrefixOfNamespace([zaldaNia.Support.Annotations.NotNull] string ns);
		[zaldaNia.Support.Annotations.CanBeNull]
		string GetNamespaceOfPrefix([zaldaNia.Support.Annotations.NotNull] string prefix);
		[zaldaNia.Support.Annotations.NotNull]
		string GetOrCreatePrefix([zaldaNia.Support.Annotations.NotNull] string ns);
		void AddNamespace([zaldaNia.Support.Annotations.NotNull] string nsUri, [zaldaNia.Support.Annotations.NotNull] string prefix);
		void PushScope();
		void PopScope();
		/// <summary>
		/// Global namespaces are kept apart from the scoped ones added by AddNamespace and can be
		/// read back through GlobalNamespaces.
		/// </summary>
		void AddGlobalNamespace([zaldaNia.Support.Annotations.NotNull] string nsUri, [zaldaNia.Support.Annotations.NotNull] string prefix);
		System.Collections.Generic.IDictionary<string, string> GlobalNamespaces { get; }
	}
	/// <summary>
	/// Precedence uses the WritePrecedence scale; CanWriteKey lets the writer ask before calling
	/// the two write methods.
	/// </summary>
	public interface IKeyWriter
	{
		zaldaNia.jalsaTro.GraphML.Writer.WritePrecedence Precedence { get; }
		[zaldaNia.Support.Annotations.NotNull]
		System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.GraphML.Writer.KeyDefinitionAttribute> KeyDefinitionAttributes { get; }
		[zaldaNia.Support.Annotations.NotNull]
		System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.GraphML.Writer.KeyDefinitionAttribute> DataTagAttributes { get; }
		bool CanWriteKey([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx);
		void WriteDataTags([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx);
		void WriteKeyDefinitionContent([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx);
	}
	/// <summary>
	/// These three values equal the matching HandlerPrecedence members (-10, 0, 10), so parse and
	/// write order can be compared numerically.
	/// </summary>
	public  enum WritePrecedence
	{
		BeforeChildren = -10,
		Default = 0,
		AfterChildren = 10,
	}
}
