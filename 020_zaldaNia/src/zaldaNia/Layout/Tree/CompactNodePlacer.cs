/*
 * Lays out a subtree by handing the work to a per-root strategy placer instead of placing nodes
 * itself. CreateProcessor registers a CompactProcessor with the TreeLayout for the subtree root.
 * Later calls find the layout through the graph data provider under LayouterInstanceDpKey, get the
 * root's processor from it, and forward to that processor's strategy placer. CreateStrategyPlacer
 * builds the concrete placers from an integer strategy code, copying this placer's spacing
 * settings into them. SetStrategyPlacer must come before CreateStrategyProcessor, or no strategy
 * processor is made and PreProcess and PostProcess do nothing.
 */
using System;
using JetBrains.Annotations;

namespace zaldaNia.Layout.Tree
{
	public class CompactNodePlacer : NodePlacerBase
	{
		[NotNull]
		public static readonly NodeDpKey<object> StrategyMementoDpKey = new NodeDpKey<object>(typeof(CompactNodePlacer), "CompactNodePlacer", "StrategyMementoDpKey");

		/// <summary>
		/// GetLayout reads this key. Without a provider registered under it on the graph, every
		/// delegating call below throws InvalidOperationException.
		/// </summary>
		[NotNull]
		internal static readonly GraphDpKey<TreeLayout> LayouterInstanceDpKey = new GraphDpKey<TreeLayout>(typeof(CompactNodePlacer), "CompactNodePlacer", "LayouterInstanceDpKey");

		private double verticalDistance;
		private double horizontalDistance;
		private double minimumFirstSegmentLength;
		private double minimumLastSegmentLength;
		private double aspectRatio = 1.0;

		/// <summary>
		/// Defaults go through the setters so the same validation applies: aspect ratio 1 and every
		/// distance and segment length 20.
		/// </summary>
		public CompactNodePlacer()
		{
			SetAspectRatio(1.0);
			SetVerticalDistance(20.0);
			SetHorizontalDistance(20.0);
			SetMinimumFirstSegmentLength(20.0);
			SetMinimumLastSegmentLength(20.0);
		}

		public virtual double GetHorizontalDistance()
		{
			return horizontalDistance;
		}

		/// <summary>
		/// Zero is accepted and only negative values throw. The value is copied into strategy
		/// placers when they are created, so later changes do not reach placers that already exist.
		/// </summary>
		public virtual void SetHorizontalDistance(double value)
		{
			if (value < 0)
			{
				throw new System.ArgumentException("Negative horizontal distance (" + value + ")");
			}
			horizontalDistance = value;
		}

		public virtual double GetVerticalDistance()
		{
			return verticalDistance;
		}

		public virtual void SetVerticalDistance(double value)
		{
			if (value < 0)
			{
				throw new System.ArgumentException("Negative vertical distance (" + value + ")");
			}
			verticalDistance = value;
		}

		/// <summary>
		/// Uses the strategy placer of the child's parent, the source of its first incoming edge,
		/// because the parent's strategy decides how children connect. A null placer, or any placer
		/// that is not a NodePlacerBase, yields None.
		/// </summary>
		protected internal override ParentConnectorDirection DetermineChildConnector(Node child)
		{
			INodePlacer placer = GetStrategyPlacer(child.FirstInEdge.Source, Graph);
			if (!(placer is NodePlacerBase))
			{
				return ParentConnectorDirection.None;
			}
			return ((NodePlacerBase)placer).DetermineChildConnector(child);
		}

		/// <summary>
		/// With no strategy placer for the root, connectorMap is left unchanged.
		/// </summary>
		public override void DetermineChildConnectors(Node localRoot, IDataMap connectorMap)
		{
			INodePlacer placer = GetStrategyPlacer(localRoot, localRoot.Graph);
			if (placer != null)
			{
				placer.DetermineChildConnectors(localRoot, connectorMap);
			}
		}

		/// <summary>
		/// Returns null when the root has no strategy placer, which is the case for strategy code
		/// 4.
		/// </summary>
		protected override TreeLayout.SubtreeShape PlaceSubtree(Node localRoot, ParentConnectorDirection parentConnectorDirection)
		{
			INodePlacer placer = GetStrategyPlacer(localRoot, localRoot.Graph);
			if (placer != null)
			{
				return placer.PlaceSubtree(NodeShapeProvider, SubtreeShapeProvider, Graph, localRoot, parentConnectorDirection);
			}
			return null;
		}

		/// <summary>
		/// A null node gives null without consulting the layout. Otherwise GetLayout may throw.
		/// </summary>
		private INodePlacer GetStrategyPlacer(Node node, zaldaNia.Algorithms.Graph graph)
		{
			if (node == null)
			{
				return null;
			}
			return GetLayout(graph).GetProcessor(node).GetStrategyPlacer();
		}

		/// <summary>
		/// A null graph and a missing provider both end in the same exception.
		/// </summary>
		internal static TreeLayout GetLayout(zaldaNia.Algorithms.Graph graph)
		{
			IDataProvider provider = (graph == null) ? null : graph.GetDataProvider(LayouterInstanceDpKey);
			if (provider == null)
			{
				throw new InvalidOperationException("CompactNodePlacer: layouter instance not found!");
			}
			return (TreeLayout)provider.Get(graph);
		}

		/// <summary>
		/// Registering the processor under currentRoot lets GetStrategyPlacer find it later through
		/// the layout. The new processor starts with no strategy placer.
		/// </summary>
		[MustUseReturnValue]
		public override IProcessor CreateProcessor([NotNull] TreeLayout layouter, [NotNull] LayoutGraph graph, [NotNull] Node currentRoot)
		{
			CompactProcessor processor = new CompactProcessor(this, layouter, graph, currentRoot);
			layouter.SetProcessor(currentRoot, processor);
			return processor;
		}

		/// <summary>
		/// Codes 0 to 5 are handled and any other code throws. Code 4 deliberately returns null, so
		/// PlaceSubtree returns null and DetermineChildConnectors does nothing for that root.
		/// </summary>
		internal virtual INodePlacer CreateStrategyPlacer(Node node, int strategy, bool alternate)
		{
			switch (strategy)
			{
				case 5:
					// Both minimum segment lengths are replaced by the larger one, so first 20 and
					// last 30 give 30.
					return new DefaultNodePlacer(ChildPlacement.HorizontalDownward, RootAlignment.Center, RoutingStyle.Orthogonal, GetVerticalDistance(), GetHorizontalDistance(), System.Math.Max(GetMinimumFirstSegmentLength(), GetMinimumLastSegmentLength()), 0, 0, 0.0);

				case 0:
					// With alternate, code 0 gives a simple placer in mode 1 and code 1 gives one
					// in mode 2.
					if (alternate)
					{
						SimpleNodePlacer singleLine = CreateSimplePlacer();
						singleLine.SetPlacementMode(1);
						return singleLine;
					}
					return new DefaultNodePlacer(ChildPlacement.HorizontalDownward, RootAlignment.Center, RoutingStyle.Orthogonal, GetVerticalDistance(), GetHorizontalDistance(), GetMinimumFirstSegmentLength(), GetMinimumLastSegmentLength(), 0, 0);

				case 4:
					return null;

				case 2:
					// All settings are copied now, and the last child is not placed at the bottom.
					LeftRightNodePlacer leftRight = new LeftRightNodePlacer();
					leftRight.SetPlaceLastOnBottom(false);
					leftRight.SetVerticalDistance(GetVerticalDistance());
					leftRight.SetHorizontalDistance(GetHorizontalDistance());
					leftRight.SetMinFirstSegmentLength(GetMinimumFirstSegmentLength());
					leftRight.SetMinLastSegmentLength(GetMinimumLastSegmentLength());
					return leftRight;

				case 3:
					return CreateSimplePlacer();

				case 1:
					if (alternate)
					{
						SimpleNodePlacer doubleLine = CreateSimplePlacer();
						doubleLine.SetPlacementMode(2);
						return doubleLine;
					}
					// Same setup as code 2, with top-bottom placement switched on as well.
					LeftRightNodePlacer topBottom = new LeftRightNodePlacer();
					topBottom.SetPlaceLastOnBottom(false);
					topBottom.SetVerticalDistance(GetVerticalDistance());
					topBottom.SetHorizontalDistance(GetHorizontalDistance());
					topBottom.SetMinFirstSegmentLength(GetMinimumFirstSegmentLength());
					topBottom.SetMinLastSegmentLength(GetMinimumLastSegmentLength());
					topBottom.SetTopBottomPlacement(true);
					return topBottom;
			}
			throw new InvalidOperationException("CompactNodePlacer: unknown strategy!");
		}

		/// <summary>
		/// Simple placers use the default matrix, create a bus, and get half the vertical distance
		/// as vertical spacing, so 20 becomes 10.
		/// </summary>
		private SimpleNodePlacer CreateSimplePlacer()
		{
			SimpleNodePlacer placer = new SimpleNodePlacer();
			placer.ModificationMatrix = RotatableNodePlacerBase.Matrix.Default;
			placer.SetMinFirstSegmentLength(GetMinimumFirstSegmentLength());
			placer.SetMinLastSegmentLength(GetMinimumLastSegmentLength());
			placer.SetCreateBus(true);
			placer.SetVerticalSpacing(0.5 * GetVerticalDistance());
			placer.SetHorizontalSpacing(GetHorizontalDistance());
			return placer;
		}

		public virtual double GetAspectRatio()
		{
			return aspectRatio;
		}

		/// <summary>
		/// Zero and negative values throw, so the ratio stays positive.
		/// CompactProcessor.GetAspectRatio reads it live from this placer.
		/// </summary>
		public virtual void SetAspectRatio(double value)
		{
			if (value <= 0)
			{
				throw new System.ArgumentException("The aspect ratio needs to be positive!");
			}
			aspectRatio = value;
		}

		public virtual double GetMinimumFirstSegmentLength()
		{
			return minimumFirstSegmentLength;
		}

		public virtual void SetMinimumFirstSegmentLength(double value)
		{
			if (value < 0)
			{
				throw new System.ArgumentException("Minimum first segment length must not be negative.");
			}
			minimumFirstSegmentLength = value;
		}

		public virtual double GetMinimumLastSegmentLength()
		{
			return minimumLastSegmentLength;
		}

		public virtual void SetMinimumLastSegmentLength(double value)
		{
			if (value < 0)
			{
				throw new System.ArgumentException("Minimum last segment length must not be negative.");
			}
			minimumLastSegmentLength = value;
		}

		/// <summary>
		/// Holds one immutable strategy code.
		/// </summary>
		internal class StrategyMemento
		{
			internal readonly int Strategy;

			internal StrategyMemento(int strategy)
			{
				Strategy = strategy;
			}
		}

		internal class CompactProcessor : IProcessor
		{
			private readonly TreeLayout layout;
			private readonly Node root;
			private readonly CompactNodePlacer placer;
			private readonly LayoutGraph graph;
			/// <summary>
			/// May stay null, and then every forwarding method in this processor does nothing.
			/// </summary>
			private INodePlacer strategyPlacer;
			private IProcessor strategyProcessor;

			internal CompactProcessor(CompactNodePlacer placer, TreeLayout layout, LayoutGraph graph, Node root)
			{
				this.placer = placer;
				this.layout = layout;
				this.graph = graph;
				this.root = root;
			}

			/// <summary>
			/// Reads strategyPlacer once at the time of the call. Setting a different placer
			/// afterwards does not replace the strategy processor already created.
			/// </summary>
			internal virtual void CreateStrategyProcessor()
			{
				if (strategyPlacer != null)
				{
					strategyProcessor = strategyPlacer.CreateProcessor(layout, graph, root);
				}
			}

			/// <summary>
			/// The three maps are passed through unchanged, and nothing happens if no strategy
			/// processor exists.
			/// </summary>
			public virtual void PreProcess(IDataMap firstMap, IDataMap secondMap, IDataMap thirdMap)
			{
				if (strategyProcessor != null)
				{
					strategyProcessor.PreProcess(firstMap, secondMap, thirdMap);
				}
			}

			public virtual void PostProcess()
			{
				if (strategyProcessor != null)
				{
					strategyProcessor.PostProcess();
				}
			}

			internal virtual double GetAspectRatio()
			{
				return placer.GetAspectRatio();
			}

			internal virtual INodePlacer GetStrategyPlacer()
			{
				return strategyPlacer;
			}

			internal virtual void SetStrategyPlacer(INodePlacer value)
			{
				strategyPlacer = value;
			}

			internal virtual CompactNodePlacer GetPlacer()
			{
				return placer;
			}
		}
	}
}
