/*
 * Declares the canvas model contracts. Objects are installed for an item through an
 * ICanvasInstallContext, which offers the canvas, the target object group and type lookups.
 * Selections are tracked with change events, and outline providers supply shapes. A bridge
 * renderer reports its settings before DrawBridge paints into a path. The generic interfaces take
 * the item type as a parameter, which keeps these contracts free of any concrete item class.
 */
namespace zaldaNia.Canvas.Model
{
    public enum BridgeCrossingMode
    {
        HorizontalBridgesVertical = 0,
        VerticalBridgesHorizontal = 1,
        MoreHorizontalBridgesLessHorizontal = 2,
        MoreVerticalBridgesLessVertical = 3,
    }


    public interface ICanvasObjectGroupProvider<T>
    {
        zaldaNia.Canvas.Model.CanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem);
    }

    public interface ICanvasInstallContext : zaldaNia.Support.ITypeLookup
    {
        [zaldaNia.Support.Annotations.NotNull]
        CanvasControl Canvas { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.CanvasObjectGroup CanvasObjectGroup { get; }
        /// <summary>
        /// The CanvasObjectGroup property exposes the target group, and AddToGroup lets an
        /// installer add objects without holding a reference to that group itself.
        /// </summary>
        void AddToGroup(zaldaNia.Canvas.Model.CanvasObject canvasObject);
    }

    public enum PlacementDirection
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

    public interface IOutlineProvider
    {
        /// <summary>
        /// The outline may be null, so callers need a fallback when a provider returns none.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        zaldaNia.Canvas.Drawing.GeneralPath GetOutline(zaldaNia.Canvas.Drawing.ICanvasContext canvasContext);
    }

    public interface IBridgeRenderer
    {
        BridgeShape GetBridgeShape(zaldaNia.Canvas.Drawing.ICanvasContext context);
        PlacementDirection GetPlacementDirection(zaldaNia.Canvas.Drawing.ICanvasContext context);
        double GetStartOffset(zaldaNia.Canvas.Drawing.ICanvasContext context);
        double GetEndOffset(zaldaNia.Canvas.Drawing.ICanvasContext context);
        /// <summary>
        /// DrawBridge receives the path to extend, the two crossing points and the gap length. The
        /// four getters above it report the shape, the direction and the offsets for the same
        /// context.
        /// </summary>
        void DrawBridge(zaldaNia.Canvas.Drawing.ICanvasContext context, zaldaNia.Canvas.Drawing.GeneralPath path, zaldaNia.Canvas.Geometry.Structs.PointD startPoint, zaldaNia.Canvas.Geometry.Structs.PointD endPoint, double gapLength);
    }

    public interface ISelectionModel<T> : System.Collections.Generic.IEnumerable<T>
    {
        bool IsSelected(T o);
        /// <summary>
        /// Changes are announced through ItemSelected and ItemDeselected, which both use the
        /// handler type that carries ItemSelectionChangedEventArgs&lt;T&gt;.
        /// </summary>
        void SetSelected(T o, bool selected);
        int Count { get; }
        event SelectionChangedHandler<T> ItemSelected;
        event SelectionChangedHandler<T> ItemDeselected;
        void Clear();
    }

    public interface IItemWithCanvasObjects<T>
    {
        T Item { get; }
        System.Collections.Generic.IList<zaldaNia.Canvas.Model.CanvasObject> CanvasObjects { get; }
    }

    public delegate void SelectionChangedHandler<T>(object source, zaldaNia.Canvas.Model.ItemSelectionChangedEventArgs<T> evt);

    public enum BridgeShape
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

    public interface ICanvasObjectInstaller<T>
    {
        [System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        void Install(ICanvasInstallContext context, T item);
    }

    /// <summary>
    /// Maps a key of type K to a value of type V, so a lookup can be passed around as a function.
    /// </summary>
    public delegate V KeyMapper<K, V>(K key);
}
