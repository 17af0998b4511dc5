/*
 * Limits the layout to a node scope by fixing every node outside it with inertia 1 and stress 0.
 * Inside the scope, registered inertia or stress providers set the values. Without providers,
 * neighbor nodes are damped by their distance. The movable node count is then left to the context
 * when providers exist, or set to the number of nodes in the scope.
 */
namespace zaldaNia.Algorithms
{
    using System;

    internal class InertiaStressStage : ILayoutStage
    {
        private NodeScope scope;

        internal InertiaStressStage(NodeScope scope)
        {
            this.scope = scope;
        }

        public virtual void Execute(OrganicLayouter layouter, LayoutContext context)
        {
            LayoutGraph graph = context.Graph;
            // A null scope leaves all node data and the movable count unchanged.
            if (this.scope != null)
            {
                IDataProvider inertiaProvider = graph.GetDataProvider(OrganicKeys.NodeInertiaDpKey);
                IDataProvider stressProvider = graph.GetDataProvider(OrganicKeys.NodeStressDpKey);
                bool hasProviders = inertiaProvider != null || stressProvider != null;
                int movableNodeCount = graph.NodeCount;
                for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
                {
                    Node node = nodes.Node;
                    LayoutContext.NodeData data = context.GetData(node);
                    if (!this.scope.Contains(node))
                    {
                        data.Inertia = 1.0;
                        data.Stress = 0.0;
                        movableNodeCount--;
                    }
                    else if (hasProviders)
                    {
                        // A missing inertia provider means 0 and a missing stress provider means
                        // 1; inertia is floored at 0 and stress is clamped to [0, 1].
                        double inertia = inertiaProvider == null ? 0.0 : Math.Max(0.0, inertiaProvider.GetDouble(node));
                        data.Inertia = inertia;
                        double stress = stressProvider == null ? 1.0 : Math.Min(1.0, Math.Max(0.0, stressProvider.GetDouble(node)));
                        data.Stress = stress;
                    }
                    else if (this.scope.IsNeighbor(node))
                    {
                        // At distance d, stress is divided by d² and inertia becomes 1 − 1/d². d =
                        // 2 quarters the stress and gives inertia 0.75; d = 1 keeps the stress and
                        // gives inertia 0.
                        int distance = this.scope.GetDistance(node);
                        data.Stress = data.Stress / (distance * distance);
                        data.Inertia = 1.0 - 1.0 / (distance * distance);
                    }
                }
                if (hasProviders)
                {
                    // With providers, counting is handed to the context instead of using
                    // movableNodeCount, which only subtracted the nodes outside the scope.
                    context.CountMovableNodes();
                    return;
                }
                context.SetMovableNodeCount(movableNodeCount);
            }
        }
    }
}
