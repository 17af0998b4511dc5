using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// Which edges bridge over which other edges.
    /// </summary>
    public enum BridgeOrientation
    {
        /// <summary>
        /// Chooses which of two crossing edge segments gets the bridge drawn on it.
        /// </summary>
        HorizontalBridgesVertical = 0,
        VerticalBridgesHorizontal = 1,
        MoreHorizontalBridgesLessHorizontal = 2,
        MoreVerticalBridgesLessVertical = 3,
    }

    /// <summary>
    /// Function from a key to a value.
    /// </summary>
    public delegate V KeyMapper<K, V>(K key);

    /// <summary>
    /// The context for adding canvas objects to a group.
    /// </summary>
    public interface ICanvasGroupContext : IContextLookup
    {
        [NotNull]
        CanvasControl Canvas { get; }

        [NotNull]
        CanvasGroup CanvasObjectGroup { get; }

        /// <summary>
        /// Adds canvasObject to CanvasObjectGroup.
        /// </summary>
        void AddToGroup(CanvasObject canvasObject);
    }

    /// <summary>
    /// Maps keys to values.
    /// </summary>
    public interface IMapper<K, V>
    {
        /// <summary>
        /// Setting a value replaces any value already stored under key.
        /// </summary>
        V this[K key] { get; set; }

        /// <summary>
        /// Removes the entry for key.
        /// </summary>
        void RemoveValue(K key);
    }

    /// <summary>
    /// Installs items into a canvas group context.
    /// </summary>
    public interface IInstaller<T>
    {
        /// <summary>
        /// Excluded from renaming, so the member name stays stable.
        /// </summary>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        void Install(ICanvasGroupContext context, T item);
    }

    /// <summary>
    /// Creates drawings for a drawing context.
    /// </summary>
    public interface IDrawingProvider
    {
        /// <summary>
        /// Returns null when there is nothing to draw.
        /// </summary>
        [CanBeNull]
        BridgePath CreateDrawing(ICanvasDrawingContext canvasContext);
    }

    /// <summary>
    /// The direction in which a bridge is drawn.
    /// </summary>
    public enum FlowDirection
    {
        /// <summary>
        /// Direction in which a bridge is drawn.
        /// </summary>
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
    /// Holds the selection state of items.
    /// </summary>
    public interface ISelectionModel<T> : IEnumerable<T>
    {
        /// <summary>
        /// Returns whether o is currently selected.
        /// </summary>
        bool IsSelected(T o);

        /// <summary>
        /// Selects or deselects o. The ItemSelected or ItemDeselected event is expected to report
        /// the change.
        /// </summary>
        void SetSelected(T o, bool selected);

        /// <summary>
        /// Number of selected items.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Raised when an item becomes selected.
        /// </summary>
        event SelectionChangedHandler<T> ItemSelected;

        /// <summary>
        /// Raised when an item is deselected.
        /// </summary>
        event SelectionChangedHandler<T> ItemDeselected;

        /// <summary>
        /// Deselects every item.
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// The shape of a bridge.
    /// </summary>
    public enum BridgeShape
    {
        /// <summary>
        /// Gap leaves an empty gap in the edge. Custom leaves the drawing to DrawGap.
        /// </summary>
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
    /// An item together with its canvas objects.
    /// </summary>
    public interface IItemGroup<T>
    {
        /// <summary>
        /// The item this group belongs to.
        /// </summary>
        T Item { get; }

        /// <summary>
        /// The canvas objects created for Item.
        /// </summary>
        IList<CanvasObject> CanvasObjects { get; }
    }

    /// <summary>
    /// Provides the canvas object group for an item.
    /// </summary>
    public interface ICanvasObjectGroupProvider<T>
    {
        /// <summary>
        /// Returns the canvas group that forItem's canvas objects are added to.
        /// </summary>
        CanvasGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem);
    }

    /// <summary>
    /// Handler for selection changes.
    /// </summary>
    public delegate void SelectionChangedHandler<T>(object source, SelectionEventArgs<T> evt);

    /// <summary>
    /// Describes and draws the gaps of bridges.
    /// </summary>
    public interface IBridgeCreator
    {
        /// <summary>
        /// The shape drawn for each bridge.
        /// </summary>
        BridgeShape GetShape(ICanvasDrawingContext context);

        FlowDirection GetFlowDirection(ICanvasDrawingContext context);

        double GetGapOffset(ICanvasDrawingContext context);

        double GetGapThickness(ICanvasDrawingContext context);

        /// <summary>
        /// Draws one bridge from startPoint to endPoint into path. gapLength is the length of the
        /// gap along the edge.
        /// </summary>
        void DrawGap(ICanvasDrawingContext context, BridgePath path, PointD startPoint, PointD endPoint, double gapLength);
    }
}
