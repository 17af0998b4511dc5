/*
 * Registers a set of per-node and per-edge values and the graph settings with the layout adapter,
 * then resolves grid placements. The per-node values are contexts, layout records, port locations,
 * tags and data; the per-edge values are styles and labels. When a per-node GridPlacement map
 * exists, ApplyLayout gathers every group node, plus a null entry for the graph root if a
 * top-level placement is set. It then asks each placement to resolve the grid for that node's
 * children. The per-child anchors and per-group routes collected this way are registered
 * afterwards as two mappers. Without the per-node map, the top-level placement simply runs its own
 * ApplyLayout.
 */
namespace GraphLayout {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using zaldaNia.Graph;
    public class NodeDataSerializer: LayoutBindingBase {
        /// <summary>
        /// Each node maps to an ArchiveScope, registered under NodeKeyTable.NodeContextKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<INode, AlgorithmCore.ArchiveScope> NodeContexts {
            get => nodeContexts ??= new();
            set => nodeContexts = value;
        }

        private DataMap<INode, AlgorithmCore.ArchiveScope> nodeContexts;


        [GraphCore.NotNull]
        public DataMap<INode, AlgorithmCore.NodeDataRecord> NodeLayouts {
            get => nodeLayouts ??= new();
            set => nodeLayouts = value;
        }

        private DataMap<INode, AlgorithmCore.NodeDataRecord> nodeLayouts;


        /// <summary>
        /// Registered under NodeKeyTable.ElementTagKey; ElementData below is registered under
        /// NodeKeyTable.ElementDataKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, object> ElementTags {
            get => elementTags ??= new();
            set => elementTags = value;
        }

        private DataMap<GraphCore.IEdge, object> elementTags;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, object> ElementData {
            get => elementData ??= new();
            set => elementData = value;
        }

        private DataMap<GraphCore.IEdge, object> elementData;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> PrimaryStyles {
            get => primaryStyles ??= new();
            set => primaryStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> primaryStyles;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> SecondaryStyles {
            get => secondaryStyles ??= new();
            set => secondaryStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> secondaryStyles;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> PrimaryLabels {
            get => primaryLabels ??= new();
            set => primaryLabels = value;
        }

        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> primaryLabels;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> SecondaryLabels {
            get => secondaryLabels ??= new();
            set => secondaryLabels = value;
        }

        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>>
            secondaryLabels;


        [GraphCore.NotNull]
        public DataMap<INode, AlgorithmCore.LabelData> NodePortLocations {
            get => nodePortLocations ??= new();
            set => nodePortLocations = value;
        }

        private DataMap<INode, AlgorithmCore.LabelData> nodePortLocations;


        [GraphCore.Nullable]
        public AlgorithmCore.GraphBoundsData GraphSettings {
            get => graphSettings ??= new();
            set => graphSettings = value;
        }

        private AlgorithmCore.GraphBoundsData graphSettings;


        /// <summary>
        /// The top-level placement: ApplyLayout uses it either as the root entry of the grid pass
        /// or, when there is no per-node map, as a delegate for the whole call.
        /// </summary>
        [GraphCore.NotNull]
        public GridPlacement LayoutData {
            get => layoutData ??= new();
            set => layoutData = value;
        }

        private GridPlacement layoutData;


        /// <summary>
        /// One GridPlacement per node; in the grid pass, a group node whose entry is null is
        /// skipped.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<INode, GridPlacement> NodeLayoutMap {
            get => nodeLayoutMap ??= new();
            set => nodeLayoutMap = value;
        }

        private DataMap<INode, GridPlacement> nodeLayoutMap;


        /// <summary>
        /// Every mapping is registered first from the backing fields, so untouched maps pass as
        /// null; the grid pass follows.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter b, AlgorithmCore.ArchiveScope c, AlgorithmCore.GraphLayoutData d) {
            ApplyNodeMapping(
                b,
                AlgorithmCore.NodeKeyTable.NodeContextKey,
                nodeContexts
            );

            ApplyNodeMapping(
                b,
                AlgorithmCore.NodeDataRecord.NodeLayoutKey,
                nodeLayouts
            );

            ApplyNodeMapping(
                b,
                AlgorithmCore.NodeKeyTable.ElementTagKey,
                elementTags
            );

            ApplyNodeMapping(
                b,
                AlgorithmCore.NodeKeyTable.ElementDataKey,
                elementData
            );

            ApplyNodeMapping(
                b,
                AlgorithmCore.EdgeKeyTable.FirstStyleKey,
                primaryStyles
            );

            ApplyNodeMapping(
                b,
                AlgorithmCore.EdgeKeyTable.SecondStyleKey,
                secondaryStyles
            );

            ApplyNodeMapping(
                b,
                AlgorithmCore.ConnectionRef.FirstLabelsKey,
                primaryLabels
            );

            ApplyNodeMapping(
                b,
                AlgorithmCore.ConnectionRef.SecondLabelsKey,
                secondaryLabels
            );

            ApplyNodeMapping(
                b,
                AlgorithmCore.LabelData.PortLocationsKey,
                nodePortLocations
            );

            ApplySettings(
                b,
                AlgorithmCore.GraphBoundsData.SettingsKey,
                graphSettings
            );

            // Testing the field means the grid pass needs NodeLayoutMap to have been read or
            // assigned; otherwise control falls to the else branch.
            if (nodeLayoutMap is not null) {
                // placements is indexed by group node below to find each group's own
                // GridPlacement.
                var placements = nodeLayoutMap.CreateMapping();
                var graph = b.AdaptedGraph;
                // anchors collects one PortAnchor per child across all resolved nodes; routes
                // collects one EdgeRoute per group node.
                var anchors =
                    new GraphCore.NodeDictionary<INode, AlgorithmCore.PortAnchor>();
                var routes =
                    new GraphCore.NodeDictionary<INode, AlgorithmCore.EdgeRoute>();

                // ToList materializes the group nodes into a list so that a null entry can be
                // appended.
                var groupNodes = graph.GetNodes()
                    .Where(node => graph.IsGroupNode(node))
                    .ToList();

                // null stands for the graph root and is appended last, so the root is resolved
                // after every group; for example, group nodes G1 and G2 with LayoutData set give
                // [G1, G2, null].
                if (layoutData is not null) {
                    groupNodes.Add(null);
                }

                foreach (var groupNode in groupNodes) {
                    // The root entry uses the top-level placement, while a group takes its entry
                    // from placements; if G2 has no placement, G2 is skipped while G1 and the root
                    // still run.
                    var placement = groupNode is null ? layoutData : placements[groupNode];

                    if (placement is null) {
                        continue;
                    }

                    // The flag is true only for the root entry, and GetChildren receives null in
                    // that case; route and childAnchors come back as out values, and either may be
                    // null.
                    placement.ResolveGrid(
                        b,
                        c,
                        graph.GetChildren(groupNode),
                        groupNode is null,
                        out var route,
                        out var childAnchors
                    );

                    // Each child of the node gets the anchor that childAnchors returns for it,
                    // copied into the shared anchors dictionary.
                    if (childAnchors is not null) {
                        foreach (var child in graph.GetChildren(groupNode)) {
                            anchors[child] = childAnchors[child];
                        }
                    }

                    // A group's route is stored even when it is null; the root's route, if
                    // present, is registered at once as a constant mapper under EdgeRoute.RouteKey
                    // instead of going into routes.
                    if (groupNode is not null) {
                        routes[groupNode] = route;
                    }
                    else if (route is not null) {
                        ApplyMapper(
                            b,
                            AlgorithmCore.EdgeRoute.RouteKey,
                            GraphCore.MapperFactory.FromValue<object, AlgorithmCore.EdgeRoute>(route)
                        );
                    }
                }

                // Registered once after the loop, so anchors holds the results of every resolved
                // group and of the root.
                ApplyMapper(
                    b,
                    AlgorithmCore.EdgeRoute.PortAnchorKey,
                    anchors
                );

                // Holds routes for group nodes only; the root's route was handled inside the loop.
                ApplyMapper(
                    b,
                    AlgorithmCore.NodeKeyTable.NodeRouteKey,
                    routes
                );
            }
            else if (layoutData is not null) {
                // Without a per-node map, the top-level placement handles the whole call, with all
                // three arguments passed through.
                layoutData.ApplyLayout(
                    b,
                    c,
                    d
                );
            }
        }
    }
}
