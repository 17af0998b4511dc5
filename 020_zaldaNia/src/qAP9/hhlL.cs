/*
 * Splits a graph into breadth-first layers around a set of core nodes. Layer 0 is the core set,
 * and each later layer holds the not-yet-reached neighbors of the layer before it. The public
 * overloads all end in xhlI, which fills defaults for the layer-ID map, direction and layer cap.
 * Each reached node gets its layer index in the map, and unreached nodes keep -1.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	
	public static class hhlL
	{
		[NotNull]
		public static Cqsf[] lhln([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] Cqsf coreNodes)
		{
			// With no map supplied, layer IDs go into a new int array whose length comes from
			// graph.qAm8().
			NqCc layerIds = uhOT.lhOB(new int[graph.qAm8()]);
			return AhlD(graph, coreNodes, layerIds);
		}

		[NotNull]
		public static Cqsf[] thls([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider isCoreNode)
		{
			return lhln(graph, new Cqsf(graph.Vjbm(), isCoreNode));
		}

		[NotNull]
		public static Cqsf[] ihla([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider isCoreNode, [NotNull] NqCc layerIDMap)
		{
			return AhlD(graph, new Cqsf(graph.Vjbm(), isCoreNode), layerIDMap);
		}

		[NotNull]
		public static Cqsf[] AhlD([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] Cqsf coreNodes, [NotNull] NqCc layerIDMap)
		{
			return Fhl8(graph, coreNodes, false, layerIDMap, 0);
		}

		[NotNull]
		public static Cqsf[] Fhl8([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] Cqsf coreNodes, bool alternativeDirection, [NotNull] NqCc layerIDMap, int maxLayers = 0)
		{
			// false becomes direction value 3 (HApe neighbors) and true becomes 2 (LApb
			// neighbors).
			return xhlI(graph, coreNodes, (NeighborDirection)(alternativeDirection ? 2 : 3), layerIDMap, maxLayers);
		}

		[NotNull]
		public static Cqsf[] xhlI([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] Cqsf coreNodes, [NotNull] NeighborDirection direction, [NotNull] NqCc layerIDMap, int maxLayers = 0)
		{
			int directionValue = (int)direction;
			if (directionValue < 1 || directionValue > 3)
			{
				throw new ArgumentException("Unsupported direction: " + directionValue);
			}
			qqOh layers = new qqOh();
			// When graph.fAm4() is true, an empty array is returned before any map entry is
			// written.
			if (graph.fAm4())
			{
				return new Cqsf[0];
			}
			Cqsf currentLayer = new Cqsf();
			int layerIndex = 0;
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				// Every node is reset to -1 first because the test below treats -1 as unvisited,
				// and an ID left from an earlier run would keep a node out of every layer.
				layerIDMap.SetInt(node, -1);
			}
			for (gqJh nodes = coreNodes.iqsw(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				layerIDMap.SetInt(node, layerIndex);
				currentLayer.XqOG(node);
			}
			// The final expansion leaves an empty current layer, which ends the loop and is never
			// stored.
			while (!currentLayer.kqOp())
			{
				Cqsf previousLayer = currentLayer;
				layers.XqOG(previousLayer);
				currentLayer = new Cqsf();
				layerIndex++;
				// maxLayers counts the layers kept. With 2, the core layer and layer 1 are stored,
				// and the loop stops when layerIndex reaches 2, before layer 1 is expanded. A
				// value of zero or less means no cap.
				if (maxLayers > 0 && maxLayers == layerIndex)
				{
					break;
				}
				for (gqJh nodes = previousLayer.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					gqJh neighbors;
					switch (directionValue)
					{
						case 1:
							neighbors = node.cAp2();
							break;
						case 2:
							neighbors = node.LApb();
							break;
						default:
							neighbors = node.HApe();
							break;
					}
					for (; neighbors.vj5N(); neighbors.fj57())
					{
						rAp6 neighbor = neighbors.qjnJ;
						// Only the first layer to reach a node claims it, so later layers skip it.
						if (layerIDMap.GetInt(neighbor) == -1)
						{
							layerIDMap.SetInt(neighbor, layerIndex);
							currentLayer.XqOG(neighbor);
						}
					}
				}
			}
			return (Cqsf[])layers.fqOd(new Cqsf[layers.Count]);
		}
	}
}
