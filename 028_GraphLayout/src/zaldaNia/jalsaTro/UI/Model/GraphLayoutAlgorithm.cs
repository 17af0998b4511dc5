using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Converts the jalsaTro-UI model data to a graph model that the jalsaTro/WPF
    /// layout algorithms can work with. Data will be read from this model and
    /// the layout data will be written back.
    /// </summary>
    public class GraphLayoutAlgorithm : DelegatingLayouter
    {
        private readonly LayoutGraphAdapter _adapter;

        /// <summary>
        /// A convenience method to wrap a corresponding layouter. This method wraps the given graph
        /// and performs the layout. The layout result will be available at the wrapped graph.
        /// If the graph provides an <see cref="IUndoManager"/>, the layout is performed as a single
        /// edit that is ended on success and undone otherwise.
        /// </summary>
        /// <param name="layouter">The layouter that produces data for jalsaTro/WPF</param>
        /// <param name="graph">The graph instance to layout <see cref="IGraph"/></param>
        public static void ApplyLayout([NotNull] IGraph graph, [NotNull] ILayoutStage layouter)
        {
            var wrapper = new GraphLayoutAlgorithm(graph);
            wrapper.CoreLayouter = layouter;

            // Perform layout on the given model:
            var graphModelManager = Lookups.Get<IUndoManager>(graph);
            // Stays null when the graph has no IUndoManager; the layout is then applied
            // without an undoable edit.
            ITransaction undoUnit = null;
            var ended = false;
            if (graphModelManager != null)
            {
                undoUnit = graphModelManager.BeginTransaction("Layout", "Layout");
            }

            try
            {
                wrapper.ApplyLayoutCore();
                if (undoUnit != null)
                {
                    // The flag is set before End(), so if End() itself throws, the finally block
                    // does not also call Undo() on the same unit.
                    ended = true;
                    undoUnit.End();
                }
            }
            finally
            {
                // Reached on failure of ApplyLayoutCore: the partial edit is undone, and the
                // exception still propagates to the caller.
                if (!ended && undoUnit != null)
                {
                    undoUnit.Cancel();
                }
            }
        }

        /// <summary>
        /// Performs the layout.
        /// <para>
        /// This method will copy the data provided by the instance of zaldaNia.jalsaTro.UI.Model.IGraph
        /// specified in the constructor to the layouter that can work with the jalsaTro/WPF layout algorithms.
        /// Then the algorithms are performed and the results are copied back to the IGraph instance.
        /// </para>
        /// </summary>
        public virtual void ApplyLayoutCore()
        {
            // While a LayoutGuard is present, MustHandleRemovedEdges is switched off for the run
            // and the previous value is put back in the finally block, even when the layout
            // throws.
            var ftdli = _adapter.AdaptedGraph.Lookup(typeof(LayoutGuard)) as LayoutGuard;
            if (ftdli != null)
            {
                var oldValue = ftdli.MustHandleRemovedEdges;
                ftdli.MustHandleRemovedEdges = false;
                try
                {
                    DoLayoutOnGraph(_adapter, _adapter);
                }
                finally
                {
                    ftdli.MustHandleRemovedEdges = oldValue;
                }
            }
            else
            {
                DoLayoutOnGraph(_adapter, _adapter);

                // Only when no LayoutGuard is present are the bounds of every node under the
                // hierarchy root copied back from LayoutResult. This keeps nested group nodes at
                // the bounds the layout computed.
                var sgdi = _adapter.AdaptedGraph.Lookup(typeof(IHierarchy<INode>)) as IHierarchy<INode>;
                if (sgdi != null)
                {
                    ILayoutDataProvider layout = _adapter;
                    // GetAll(Root) yields each node below the root, so child nodes inside groups
                    // are written as well as top-level nodes.
                    foreach (var node in sgdi.GetDescendants(sgdi.Root))
                    {
                        var rectD = layout.GetNodeLayout(node);
                        // A new RectD is built from the four values, so the graph receives its own
                        // bounds rather than the layout object.
                        _adapter.AdaptedGraph.SetBounds(node, new RectD(rectD.X, rectD.Y, rectD.Width, rectD.Height));
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the graph in a new LayoutGraphAdapter; callers that need to configure the adapter
        /// should use the other constructor.
        /// </summary>
        public GraphLayoutAlgorithm([NotNull] IGraph graph) : this(new LayoutGraphAdapter(graph))
        {
        }

        /// <summary>
        /// The adapter is passed to the base twice, once as the graph to read from and once as the
        /// target the results are written back to.
        /// </summary>
        public GraphLayoutAlgorithm([NotNull] LayoutGraphAdapter adapter) 
        {
            _adapter = adapter;
        }

        /// <summary>
        /// The selection model of the wrapped adapter.
        /// </summary>
        public ISelectionModel<IModelItem> SelectionModel
        {
            get { return _adapter.SelectionModel; }
            set { _adapter.SelectionModel = value; }
        }
    }
}
