/*
 * Clusters a graph's nodes bottom-up by the distance between their layout centers, turns the
 * resulting dendrogram into a tree of HierarchyNode objects, and flattens that tree into clusters
 * either by a target cluster count or by a height cutoff. Compute and ComputeAsync first load the
 * node and edge filters into a ClusterState, then Run builds a SubgraphView and wraps the distance
 * function in WeightedDistance so the dendrogram builder can measure subgraph node references.
 * CreateTreeAndSetLookup converts the dendrogram and records each graph node's leaf. ClusterResult
 * keeps that tree and leaf lookup, and ApplyClusterCount or ApplyCutoff fills its three flat
 * views. WithClusterCount and WithCutoff build new results over the same tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using zaldaNia.Algorithms;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;
using IEdge = GraphCore.IEdge;
using IGraph = GraphCore.IGraph;

namespace GraphLayout
{
    /// <summary>
    /// Bottom-up hierarchical clustering algorithm.
    /// </summary>
    public partial class ClusterLayouter
    {
        private LinkageMethod linkageMethod;
        /// <summary>
        /// ConfigureFilters passes this field and the edge field directly, so it hands over null
        /// unless the Nodes or Edges property has been read or assigned first.
        /// </summary>
        private ItemFilter<INode> nodes;
        private ItemFilter<IEdge> edges;

        [NotNull]
        private Func<INode, INode, double> distanceFunction = DefaultDistance;
        /// <summary>
        /// The value -1 marks both settings as unset: Run checks ClusterCount &gt; 0 first, then
        /// Cutoff &gt;= 0, and if neither holds it produces a single cluster.
        /// </summary>
        private int clusterCount = -1;
        private double cutoff = -1d;

        /// <summary>
        /// Default distance function: the euclidean distance between the node centers.
        /// </summary>
        [NotNull]
        public static readonly Func<INode, INode, double> DefaultDistance = Distance;

        /// <summary>
        /// Squared euclidean distance.
        /// </summary>
        [NotNull]
        public static readonly Func<INode, INode, double> SquaredDistanceFunction = DistanceSquared;

        /// <summary>
        /// Manhattan distance between the node centers.
        /// </summary>
        [NotNull]
        public static readonly Func<INode, INode, double> ManhattanDistanceFunction = DistanceManhattan;

        /// <summary>
        /// Distance function used to determine the distance between each pair of nodes in a graph.
        /// </summary>
        [NotNull]
        public Func<INode, INode, double> DistanceFunction
        {
            get { return distanceFunction; }
            set
            {
                // Rejecting null keeps the field usable by WeightedDistance, which calls the
                // function for every pair of nodes.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                distanceFunction = value;
            }
        }

        /// <summary>
        /// Method used to compute the distance between two clusters.
        /// </summary>
        [DefaultValue(LinkageMethod.CenterDistance)]
        public LinkageMethod Linkage
        {
            get => linkageMethod;
            set
            {
                // The pattern rejects any value other than the three named members, including
                // integers cast to LinkageMethod.
                if (value is not LinkageMethod.CenterDistance and not LinkageMethod.MinimumDistance and not LinkageMethod.MaximumDistance)
                {
                    throw new ArgumentException("Must be a valid LinkageMethod value");
                }
                linkageMethod = value;
            }
        }

        /// <summary>
        /// The number of clusters K to cut the dendrogram at.
        /// </summary>
        /// <remarks>Takes precedence over <see cref="Cutoff"/> if set to a positive value.</remarks>
        [DefaultValue(-1)]
        public int ClusterCount
        {
            get { return clusterCount; }
            // Not validated; zero or a negative value simply lets Run fall through to Cutoff or to
            // the single-cluster default.
            set { clusterCount = value; }
        }

        /// <summary>
        /// Level of the dendrogram where the tree cut is applied and the flat clustering draws its clusters.
        /// </summary>
        /// <remarks>
        /// Only used if <see cref="ClusterCount"/> is not positive and the cutoff is not negative.
        /// </remarks>
        [DefaultValue(-1d)]
        public double Cutoff
        {
            get { return cutoff; }
            set { cutoff = value; }
        }

        /// <summary>
        /// The filter for the nodes that are clustered.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> Nodes
        {
            // Creates an empty filter on first read, so later reads return the same instance.
            get { return nodes ?? (nodes = new ItemFilter<INode>()); }
            set { nodes = value; }
        }

        /// <summary>
        /// The filter for the edges that are considered.
        /// </summary>
        [NotNull]
        public ItemFilter<IEdge> Edges
        {
            get { return edges ?? (edges = new ItemFilter<IEdge>()); }
            set { edges = value; }
        }

        /// <summary>
        /// Runs hierarchical clustering with the specified settings.
        /// </summary>
        /// <param name="graph">The graph to cluster.</param>
        /// <returns>More details about the clustering result.</returns>
        [NotNull]
        public ClusterResult Compute([NotNull] IGraph graph)
        {
            // Each call gets a fresh state, so filter settings from one run never carry over to
            // the next.
            ClusterState state = new ClusterState();
            ConfigureFilters(graph, state);
            return Run(graph, state);
        }

        /// <summary>
        /// Runs hierarchical clustering with the specified settings as a task.
        /// </summary>
        /// <param name="graph">The graph to cluster.</param>
        /// <returns>A task that yields the clustering result.</returns>
        [NotNull]
        public Task<ClusterResult> ComputeAsync([NotNull] IGraph graph)
        {
            ClusterState state = new ClusterState();
            ConfigureFilters(graph, state);
            // The filters are captured on the calling thread, but Linkage, DistanceFunction,
            // ClusterCount and Cutoff are read inside Run on the task, so changing them before the
            // task runs changes its result.
            return TaskRunner<ClusterResult>.Start(() => Run(graph, state));
        }

        private ClusterResult Run(IGraph graph, ClusterState filters)
        {
            try
            {
                IGraph g = graph;
                // When the state reports that a filter is not active, null is passed to
                // SubgraphView in place of that filter.
                var nodes = filters.filterNodes ? filters.Nodes : null;
                var edges = filters.filterEdges ? filters.Edges : null;

                var clusterData = new SubgraphView(g,
                                                         nodes,
                                                         edges);
                // The dendrogram builder deals in subgraph node references, so this adapter maps
                // each one back to its graph node before applying the user's distance function.
                WeightedDistance clusterDistance = new WeightedDistance(clusterData, DistanceFunction);

                Groups.Dendrogram dendrogram = Groups.BuildDendrogram(clusterData.Subgraph, clusterDistance, ToGroupKitLinkageMethod(Linkage));
                NodeDictionary<INode, HierarchyNode> resultLookup = new NodeDictionary<INode, HierarchyNode>();
                ClusterResult result = new ClusterResult(CreateTreeAndSetLookup(clusterData, dendrogram, resultLookup), resultLookup, clusterData);
                // Example: ClusterCount 3 with Cutoff 2.5 uses the count; ClusterCount 0 with
                // Cutoff 0 applies a cutoff of 0; both left at -1 yields one cluster holding every
                // node.
                if (ClusterCount > 0)
                {
                    result.ApplyClusterCount(ClusterCount);
                }
                else if (Cutoff >= 0.0)
                {
                    result.ApplyCutoff(Cutoff);
                }
                else
                {
                    result.ApplyClusterCount(1);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Every failure, including argument errors from the settings, reaches the caller
                // as an InvalidOperationException that keeps the original message and carries the
                // original exception as its inner exception.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// MinimumDistance maps to Single and CenterDistance to Centroid; MaximumDistance and any
        /// other value fall to Complete.
        /// </summary>
        private static ClusterLinkage ToGroupKitLinkageMethod(LinkageMethod linkageMethod)
        {
            switch (linkageMethod)
            {
                case LinkageMethod.MinimumDistance:
                    return ClusterLinkage.Single;
                case LinkageMethod.CenterDistance:
                    return ClusterLinkage.Centroid;
                default:
                    return ClusterLinkage.Complete;
            }
        }

        private static double Distance(INode fromNode, INode toNode)
        {
            // For centers (0,0) and (3,4) this returns 5.
            return GeometryHelper.GetCenter(fromNode.Layout).GetDistance(GeometryHelper.GetCenter(toNode.Layout));
        }

        private static double DistanceSquared(INode fromNode, INode toNode)
        {
            // Skips the square root: the same centers (0,0) and (3,4) give 25.
            return (GeometryHelper.GetCenter(toNode.Layout) - GeometryHelper.GetCenter(fromNode.Layout)).SquaredVectorLength;
        }

        private static double DistanceManhattan(INode fromNode, INode toNode)
        {
            PointD pos1 = GeometryHelper.GetCenter(fromNode.Layout);
            PointD pos2 = GeometryHelper.GetCenter(toNode.Layout);
            // Sum of axis differences: centers (0,0) and (3,4) give 3 + 4 = 7.
            return Math.Abs(pos2.X - pos1.X) + Math.Abs(pos2.Y - pos1.Y);
        }

        private void ConfigureFilters(IGraph graph, ClusterState state)
        {
            // Hands over the raw filter fields rather than the lazy properties, so filters that
            // were never touched arrive as null.
            state.Initialize(graph, nodes, edges);
        }

        [Nullable]
        private static HierarchyNode CreateTreeAndSetLookup([NotNull] SubgraphView clusterData, [Nullable] Groups.Dendrogram dendrogram, [NotNull] NodeDictionary<INode, HierarchyNode> leafLookup)
        {
            // A null dendrogram yields a null root, and the result then has no tree to flatten by
            // cutoff.
            if (dendrogram != null)
            {
                Dictionary<NodeRef, HierarchyNode> clusters = new Dictionary<NodeRef, HierarchyNode>();

                // The first pass creates one HierarchyNode per dendrogram node, copying its level
                // as depth and its dissimilarity as height. Parents are linked only in the second
                // pass, because a child may not exist yet when its parent is visited.
                for (NodeIdSource cursor = dendrogram.GetNodes(); cursor.IsValid(); cursor.Next())
                {
                    NodeRef dendrogramNode = cursor.Current();
                    INode originalNode = clusterData.ToOriginalNode(dendrogram.GetOriginalNode(dendrogramNode));
                    var treeNode = new HierarchyNode();
                    treeNode.SetDepth(dendrogram.GetLevel(dendrogramNode));
                    treeNode.SetHeight(dendrogram.GetDissimilarity(dendrogramNode));
                    treeNode.Node = originalNode;
                    clusters[dendrogramNode] = treeNode;
                    // Only dendrogram nodes that map back to a graph node are entered in the leaf
                    // lookup that GetLeafNode reads.
                    if (originalNode != null)
                    {
                        leafLookup[originalNode] = treeNode;
                    }
                }

                foreach (var entry in clusters)
                {
                    NodeRef dendrogramNode = entry.Key;
                    HierarchyNode treeNode = entry.Value;
                    NodeGroup children = dendrogram.GetChildren(dendrogramNode);
                    // Every child reference must already have a HierarchyNode from the first pass,
                    // or the dictionary lookup throws.
                    treeNode.Children = new BendList<HierarchyNode>(children.Cast<NodeRef>().Select(child => clusters[child]).ToList());
                    foreach (NodeRef child in children)
                    {
                        clusters[child].Parent = treeNode;
                    }
                    // Members collects every graph node under this tree node by mapping each leaf
                    // group from subgraph references back to graph nodes.
                    treeNode.Members = new BendList<INode>(dendrogram.GetLeafGroups(dendrogramNode).SelectMany(group => clusterData.ToOriginalNodes(group)).ToList());
                }
                return clusters[dendrogram.GetRoot()];
            }
            return null;
        }

        /// <summary>
        /// Adds nothing of its own; Initialize and the filterNodes, filterEdges, Nodes and Edges
        /// members it exposes to Run come from ElementSelection.
        /// </summary>
        private sealed class ClusterState : ElementSelection
        {
            public ClusterState()
            {
            }
        }

        /// <summary>
        /// Detailed result from <see cref="ClusterLayouter.Compute(IGraph)"/>.
        /// </summary>
        /// <remarks>
        /// <see cref="ClusterIndices"/>, <see cref="NodeClusters"/> and <see cref="Clusters"/> hold the flat
        /// clustering for either a cluster count or a cutoff value.
        /// </remarks>
        public sealed class ClusterResult
        {
            /// <summary>
            /// Shared with any result made by WithClusterCount or WithCutoff, since those pass the
            /// same dictionary, tree root and subgraph along.
            /// </summary>
            private readonly NodeDictionary<INode, HierarchyNode> resultDictionary;
            private readonly SubgraphView subgraph;
            /// <summary>
            /// These three flat views stay null until ApplyClusterCount or ApplyCutoff runs; Run
            /// always calls one of them before returning.
            /// </summary>
            private ReadOnlyMap<INode, int> clusterIndices;
            private ReadOnlyMap<INode, Cluster> nodeClusters;
            private ListWrapper<Cluster> clusters;
            private HierarchyNode root;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="root">Root cluster</param>
            /// <param name="result">Mapping from the graph's nodes to their leaves</param>
            /// <param name="subgraph">Subgraph the clustering was computed on</param>
            internal ClusterResult(HierarchyNode root, NodeDictionary<INode, HierarchyNode> result, SubgraphView subgraph)
            {
                Root = root;
                resultDictionary = result;
                this.subgraph = subgraph;
            }

            /// <summary>
            /// Gets the mapping from graph node to the index of its cluster in <see cref="Clusters"/>.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, int> ClusterIndices
            {
                get { return clusterIndices; }
                internal set { clusterIndices = value; }
            }

            /// <summary>
            /// Gets the mapping from graph node to its cluster.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, Cluster> NodeClusters
            {
                get { return nodeClusters; }
                internal set { nodeClusters = value; }
            }

            /// <summary>
            /// Gets the clusters used for <see cref="NodeClusters"/>.
            /// </summary>
            [NotNull]
            public ListWrapper<Cluster> Clusters
            {
                get { return clusters; }
                internal set { clusters = value; }
            }

            /// <summary>
            /// Gets the root of the dendrogram.
            /// </summary>
            [Nullable]
            public HierarchyNode Root
            {
                get { return root; }
                internal set { root = value; }
            }

            /// <summary>
            /// Gets the leaf in the dendrogram that corresponds to the given node.
            /// </summary>
            [Nullable]
            public HierarchyNode GetLeafNode([NotNull] INode node)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("node");
                }
                return resultDictionary[node];
            }

            /// <summary>
            /// Creates a result with the given number of clusters.
            /// </summary>
            [NotNull]
            public ClusterResult WithClusterCount(int clusterCount)
            {
                // The internal ApplyClusterCount does no such check; Run only calls it with a
                // count of at least 1.
                if (clusterCount < 1)
                {
                    throw new ArgumentException("cluster count may not be below 1", "clusterCount");
                }
                // Only the flat views are recomputed on the copy, so this result's clusters stay
                // as they were.
                ClusterResult result = new ClusterResult(Root, resultDictionary, subgraph);
                result.ApplyClusterCount(clusterCount);
                return result;
            }

            /// <summary>
            /// Creates a result for the given cutoff value.
            /// </summary>
            [NotNull]
            public ClusterResult WithCutoff(double cutoff)
            {
                if (cutoff < 0d)
                {
                    throw new ArgumentException("Cutoff may not be negative");
                }
                ClusterResult result = new ClusterResult(Root, resultDictionary, subgraph);
                result.ApplyCutoff(cutoff);
                return result;
            }

            internal void ApplyClusterCount(int count)
            {
                NodeDictionary<INode, int> indices = new NodeDictionary<INode, int>();
                // With -1 as the default, a node that is not put into any cluster reads as index
                // -1.
                indices.SetDefault(-1);
                List<Cluster> clusterList = new List<Cluster>();
                NodeDictionary<INode, Cluster> clusterLookup = new NodeDictionary<INode, Cluster>();
                List<INode> graphNodes = subgraph.Subgraph.GetNodes().Select(ToOriginalNode).ToList();

                // A count of 1 skips the tree: one cluster holds every subgraph node, and each
                // node's index is 0.
                if (count == 1)
                {
                    Cluster cluster = new Cluster { Nodes = ListWrapper<INode>.FromList(graphNodes) };
                    clusterList.Add(cluster);
                    foreach (INode node in graphNodes)
                    {
                        clusterLookup[node] = cluster;
                        indices[node] = 0;
                    }
                }
                else if (count >= graphNodes.Count)
                {
                    foreach (INode node in graphNodes)
                    {
                        Cluster cluster = new Cluster { Nodes = ListWrapper<INode>.FromList(new SingleEnumerable<INode>(node)) };
                        clusterList.Add(cluster);
                        clusterLookup[node] = cluster;
                        indices[node] = clusterList.Count - 1;
                    }
                }
                else
                {
                    // Breadth-first walk that collects every tree node. The visit order does not
                    // matter, because the sort below reorders the list by height.
                    WorkQueue<HierarchyNode> queue = new WorkQueue<HierarchyNode>();
                    List<HierarchyNode> visited = new List<HierarchyNode>();
                    queue.Enqueue(Root);
                    while (queue.Count > 0)
                    {
                        HierarchyNode current = queue.Dequeue();
                        visited.Add(current);
                        foreach (HierarchyNode child in current.Children.OrderByDescending(child => child.GetHeight()))
                        {
                            queue.Enqueue(child);
                        }
                    }
                    visited.Sort((first, second) => Comparer<double>.Default.Compare(second.GetHeight(), first.GetHeight()));
                    // The count - 1 highest nodes are treated as merged, and their children that
                    // are not merged themselves become the clusters. Example: root (height 5) over
                    // X (height 3, members a,b) and Y (height 1, members c,d); count 3 merges root
                    // and X, leaving Y, a and b as clusters {c,d}, {a}, {b}.
                    HashSet<HierarchyNode> merged = new HashSet<HierarchyNode>(visited.Take(count - 1));
                    foreach (HierarchyNode top in merged.SelectMany(treeNode => treeNode.Children).Except(merged))
                    {
                        IListEnumerable<INode> members = top.Members;
                        Cluster cluster = new Cluster { Nodes = ListWrapper<INode>.FromListEnumerable(members) };
                        clusterList.Add(cluster);
                        foreach (INode node in members)
                        {
                            clusterLookup[node] = cluster;
                            indices[node] = clusterList.Count - 1;
                        }
                    }
                }

                ClusterIndices = new ReadOnlyMap<INode, int>(indices);
                NodeClusters = new ReadOnlyMap<INode, Cluster>(clusterLookup);
                Clusters = ListWrapper<Cluster>.FromList(clusterList);
            }

            internal void ApplyCutoff(double cutoffValue)
            {
                // Depth-first from the root: a node whose height is at or below the cutoff becomes
                // one cluster holding all of its members; a taller node is split into its
                // children.
                List<Cluster> clusterList = new List<Cluster>();
                Stack<HierarchyNode> stack = new Stack<HierarchyNode>();
                // Without a root the list stays empty, so every node's index reads as -1.
                if (Root != null)
                {
                    stack.Push(Root);
                }
                while (stack.Count > 0)
                {
                    HierarchyNode current = stack.Pop();
                    if (current.GetHeight() <= cutoffValue)
                    {
                        clusterList.Add(new Cluster { Nodes = ListWrapper<INode>.FromListEnumerable(current.Members) });
                    }
                    else
                    {
                        // Children are popped in reverse push order, so cluster indices follow
                        // that pop order. With the tree above and cutoff 2, the root splits, Y
                        // becomes {c,d}, and X splits into its leaves, provided their heights are
                        // at or below 2.
                        foreach (HierarchyNode child in current.Children)
                        {
                            stack.Push(child);
                        }
                    }
                }

                NodeDictionary<INode, Cluster> clusterLookup = new NodeDictionary<INode, Cluster>();
                NodeDictionary<INode, int> indices = new NodeDictionary<INode, int>();
                indices.SetDefault(-1);
                // Indices are positions in clusterList, so ClusterIndices and Clusters agree; a
                // node that ends up in no cluster keeps -1.
                for (int index = 0; index < clusterList.Count; index++)
                {
                    Cluster cluster = clusterList[index];
                    foreach (INode node in cluster.Nodes)
                    {
                        clusterLookup[node] = cluster;
                        indices[node] = index;
                    }
                }

                ClusterIndices = new ReadOnlyMap<INode, int>(indices);
                NodeClusters = new ReadOnlyMap<INode, Cluster>(clusterLookup);
                Clusters = ListWrapper<Cluster>.FromList(clusterList);
            }

            private INode ToOriginalNode(NodeRef node)
            {
                // Translates a subgraph node reference back to the node of the graph that was
                // clustered.
                return subgraph.ToOriginalNode(node);
            }
        }

        /// <summary>
        /// A node of the dendrogram.
        /// </summary>
        public sealed class HierarchyNode
        {
            /// <summary>
            /// Set once while CreateTreeAndSetLookup converts the dendrogram; the internal setters
            /// keep outside code from changing the tree.
            /// </summary>
            private HierarchyNode parent;
            private IListEnumerable<HierarchyNode> children;
            private int depth;
            private double height;
            private INode node;
            private IListEnumerable<INode> members;

            /// <summary>
            /// Internal, so instances come only from CreateTreeAndSetLookup.
            /// </summary>
            internal HierarchyNode()
            {
            }

            /// <summary>
            /// Gets the parent of this node, or <see langword="null"/> for the root.
            /// </summary>
            [Nullable]
            public HierarchyNode Parent
            {
                get { return parent; }
                internal set { parent = value; }
            }

            /// <summary>
            /// Gets the children of this node.
            /// </summary>
            [NotNull]
            public IListEnumerable<HierarchyNode> Children
            {
                get { return children; }
                internal set { children = value; }
            }

            /// <summary>
            /// The dendrogram level copied in the first conversion pass.
            /// </summary>
            public int GetDepth()
            {
                return depth;
            }

            internal void SetDepth(int value)
            {
                depth = value;
            }

            /// <summary>
            /// The dendrogram dissimilarity copied in the first conversion pass; ApplyClusterCount
            /// ranks tree nodes by it and ApplyCutoff compares it with the cutoff.
            /// </summary>
            public double GetHeight()
            {
                return height;
            }

            internal void SetHeight(double value)
            {
                height = value;
            }

            /// <summary>
            /// True for tree nodes that map back to a graph node, which are the only ones entered
            /// in the leaf lookup.
            /// </summary>
            public bool HasNode()
            {
                return Node != null;
            }

            /// <summary>
            /// Gets the graph node this leaf stands for, or <see langword="null"/> for inner nodes.
            /// </summary>
            [Nullable]
            public INode Node
            {
                get { return node; }
                internal set { node = value; }
            }

            /// <summary>
            /// Gets the graph nodes contained in the subtree of this node.
            /// </summary>
            [NotNull]
            public IListEnumerable<INode> Members
            {
                get { return members; }
                internal set { members = value; }
            }
        }

        /// <summary>
        /// Implements the dendrogram builder's metric over subgraph node references by mapping both
        /// references to graph nodes before calling the distance function.
        /// </summary>
        private sealed class WeightedDistance : Groups.IDistanceMetric
        {
            private readonly SubgraphView subgraph;
            private readonly Func<INode, INode, double> distanceFunction;

            public WeightedDistance([NotNull] SubgraphView subgraph, [NotNull] Func<INode, INode, double> distanceFunction)
            {
                this.subgraph = subgraph;
                this.distanceFunction = distanceFunction;
            }

            public double GetDistance(NodeRef first, NodeRef second)
            {
                // With no function, every pair is at distance 0.
                if (distanceFunction == null)
                {
                    return 0d;
                }
                return distanceFunction(subgraph.ToOriginalNode(first), subgraph.ToOriginalNode(second));
            }
        }
    }
}
