using System;
using System.Windows;
using zaldaNia.Controls;
using zaldaNia.Graph;
using zxGs.VG8S;
namespace zxGs
{
    /// <summary>
    /// Item manager for graph viewers that creates canvas objects using the configured styles.
    /// </summary>
    public class Cg2c : Pgvv<GxZi>
    {
        /// <summary>
        /// Gets or sets the style used for displaying nodes.
        /// </summary>
        [zxGs.CanBeNull]
        public Fxkm? NodeStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying edges.
        /// </summary>
        [zxGs.CanBeNull]
        public ExDs? EdgeStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying labels.
        /// </summary>
        [zxGs.CanBeNull]
        public WxZ6? fg20 { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying ports.
        /// </summary>
        [zxGs.CanBeNull]
        public uxZs? PortStyle { get; set; }

        /// <inheritdoc/>
        [zxGs.CanBeNull]
        protected override WVBZ? GetInstaller(GxZi a) =>
            a is zaldaNia.Graph.INode && NodeStyle != null ? new FVBL(new SVKj(NodeStyle)) :
            a is txO9 && EdgeStyle != null ? new FVBL(new fVK0(EdgeStyle, false)) :
            a is sxyv && fg20 != null ? new FVBL(new rVKG(fg20)) :
            a is YxZ2 && PortStyle != null ? new FVBL(new kVKa(PortStyle)) :
            PxaH.TxaJ<QxAM>(a);
    }

    /// <summary>
    /// Item manager for graph viewers that creates canvas objects using the configured styles.
    /// </summary>
    /// <remarks>
    /// Listens to the graph of the decorated <see cref="GraphControl"/> and updates the
    /// items when the graph changes.
    /// </remarks>
    public class Kg2K : t3G1<GxZi>
    {
        /// <summary>
        /// Gets or sets the style used for displaying nodes.
        /// </summary>
        [zxGs.CanBeNull]
        public Fxkm? NodeStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying edges.
        /// </summary>
        [zxGs.CanBeNull]
        public ExDs? EdgeStyle { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying labels.
        /// </summary>
        [zxGs.CanBeNull]
        public WxZ6? Tg25 { get; set; }

        /// <summary>
        /// Gets or sets the style used for displaying ports.
        /// </summary>
        [zxGs.CanBeNull]
        public uxZs? PortStyle { get; set; }

        /// <inheritdoc/>
        public override void X0OW(CanvasControl? canvas)
        {
            // The base call runs first so that Canvas is set before the graph items are installed.
            base.X0OW(canvas);
            if (canvas is GraphControl gc)
            {
                // Only a GraphControl has a graph to follow; other canvases get the base behaviour
                // alone.
                RegisterGraphControl(gc);
            }
        }

        /// <inheritdoc/>
        public override void H0OP(CanvasControl? canvas)
        {
            // The graph is detached while Canvas is still set, so items can be removed before the
            // base call clears it.
            if (canvas is GraphControl gc)
            {
                UnregisterGraphControl(gc);
            }
            base.H0OP(canvas);
        }

        /// <inheritdoc/>
        [zxGs.CanBeNull]
        protected override WVBZ? GetInstaller(GxZi a) =>
            a is zaldaNia.Graph.INode && NodeStyle != null ? new FVBL(new SVKj(NodeStyle)) :
            a is txO9 && EdgeStyle != null ? new FVBL(new fVK0(EdgeStyle, true)) :
            a is sxyv && Tg25 != null ? new FVBL(new rVKG(Tg25)) :
            a is YxZ2 && PortStyle != null ? new FVBL(new kVKa(PortStyle)) :
            PxaH.TxaJ<YxAj>(a);

        /// <summary>
        /// The current graph is loaded before subscribing, so a graph change that fires later
        /// always finds the handlers on the graph it replaces.
        /// </summary>
        private void RegisterGraphControl(GraphControl gc)
        {
            UpdateGraph(null, gc.Graph);
            gc.GraphChanged += OnGraphChanged;
        }

        /// <summary>
        /// The order is the reverse of registration: stop following graph changes, then drop the
        /// items of the graph still shown.
        /// </summary>
        private void UnregisterGraphControl(GraphControl gc)
        {
            gc.GraphChanged -= OnGraphChanged;
            UpdateGraph(gc.Graph, null);
        }

        /// <summary>
        /// GraphChanged carries the old and new graph, so the handlers move from one graph to the
        /// other in a single step.
        /// </summary>
        private void OnGraphChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateGraph(
                (ox6I?)e.OldValue,
                (ox6I?)e.NewValue);
        }

        /// <summary>
        /// Either argument may be null: null to a graph attaches it, a graph to null detaches it,
        /// and null to null only runs z0OE.
        /// </summary>
        private void UpdateGraph(ox6I? oldGraph, ox6I? newGraph)
        {
            // Each handler is rebuilt from the same method group, and delegates from the same
            // method and target compare equal, so the removal calls match the ones added below.
            if (oldGraph != null)
            {
                oldGraph.z0rU(new EventHandler<m3Sa>(OnItemChanged<WxLX>));
                oldGraph.D0rT(new EventHandler<ExXQ>(OnItemChanged<sxyv>));
                oldGraph.D0og(new EventHandler<T3Sl>(OnItemChanged<YxZ2>));
                oldGraph.y0rd(new EventHandler<c3SV>(OnItemChanged<txO9>));
                oldGraph.d0rV(new EventHandler<Q3SW>(OnItemChanged<zaldaNia.Graph.INode>));
            }
            // Runs between detaching the old graph and attaching the new one, so no event from
            // either graph reaches this manager while it runs.
            z0OE();
            if (newGraph != null)
            {
                newGraph.r0r3(new EventHandler<Q3SW>(OnItemChanged<zaldaNia.Graph.INode>));
                newGraph.x0rf(new EventHandler<c3SV>(OnItemChanged<txO9>));
                newGraph.z0oV(new EventHandler<T3Sl>(OnItemChanged<YxZ2>));
                newGraph.H0rA(new EventHandler<ExXQ>(OnItemChanged<sxyv>));
                newGraph.I0r7(new EventHandler<m3Sa>(OnItemChanged<WxLX>));
            }
        }

        private void OnItemChanged<TItem>(object sender, vxXj<TItem> args)
            where TItem : class, GxZi
        {
            // Every kind of graph item is passed to the same method, with nothing taken from the
            // kind of change.
            d0Ow(args.Item);
        }
    }
}
