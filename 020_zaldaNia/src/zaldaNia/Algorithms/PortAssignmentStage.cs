/*
 * Wraps another layout stage: ApplyLayout first runs it, then turns the resulting layers into an
 * EdgePort array that is kept until the next run or ClearPorts. Each layer that is neither Dummy
 * nor Spacer gets one port, which holds a section for each regular or proxy node, in node order.
 * An extra leading port with one DummySection is added unless layer 0 has exactly one regular
 * node.
 */
namespace zaldaNia.Algorithms
{
	/// <summary>
	/// Runs a core stage and afterwards assigns the edge sections of each layer to ports.
	/// </summary>
	internal class PortAssignmentStage : ILayoutStage
	{
		internal readonly ILayoutStage coreStage;
		private EdgePort[] ports;

		/// <summary>
		/// Creates a new stage that wraps the given core stage.
		/// </summary>
		public PortAssignmentStage(ILayoutStage coreStage)
		{
			this.coreStage = coreStage;
		}

		/// <summary>
		/// Gets the ports calculated by the last run.
		/// </summary>
		public virtual EdgePort[] Ports
		{
			get
			{
				return ports;
			}
		}

		/// <summary>
		/// Discards the calculated ports.
		/// </summary>
		public virtual void ClearPorts()
		{
			ports = null;
		}

		/// <summary>
		/// Runs the core stage and calculates the ports.
		/// </summary>
		public virtual void ApplyLayout(LayoutGraph graph, LayerList layers, NodeDataProvider nodeData, LayoutContext context)
		{
			coreStage.ApplyLayout(graph, layers, nodeData, context);
			// The core stage has already run here, so the layers reflect its result; an empty
			// layer list gives an empty port array, not null.
			if (layers.Size() == 0)
			{
				ports = new EdgePort[0];
				return;
			}
			ports = CreatePorts(layers, nodeData);
		}

		private static EdgePort[] CreatePorts(LayerList layers, NodeDataProvider nodeData)
		{
			int layerCount = CountLayers(layers);
			int regularCount = CountRegularNodes(layers, nodeData);
			EdgePort[] result;
			int portIndex = 0;

			// Example: three layers, one of them Dummy, with two regular nodes in layer 0 give
			// layerCount 2 and an array of 3, where port 0 holds the DummySection and the two
			// layers get ports 1 and 2.
			if (regularCount == 1)
			{
				result = new EdgePort[layerCount];
			}
			else
			{
				result = new EdgePort[layerCount + 1];
				EdgePort firstPort = new EdgePort(0);
				firstPort.AddSection(new DummySection());
				result[0] = firstPort;
				portIndex = 1;
			}

			for (int i = 0; i < layers.Size(); i++)
			{
				Layer layer = layers.GetLayer(i);
				if (layer.Type == LayerType.Dummy || layer.Type == LayerType.Spacer)
				{
					continue;
				}

				EdgePort port = new EdgePort(portIndex);
				result[portIndex] = port;
				// Only regular and proxy nodes get a section index, so other node types leave no
				// gap in the numbering.
				int sectionIndex = 0;
				for (ListCell cell = layer.Nodes.First; cell != null; cell = cell.Next())
				{
					Node node = (Node) cell.Info;
					NodeData data = nodeData.GetData(node);
					if (data.Type == NodeType.Regular)
					{
						port.AddSection(new NodeSection(portIndex, sectionIndex++, node));
					}
					else if (data.Type == NodeType.Proxy)
					{
						port.AddSection(new ProxySection(portIndex, sectionIndex++, data.GetAssociatedObject()));
					}
				}
				portIndex++;
			}
			return result;
		}

		private static int CountLayers(LayerList layers)
		{
			int count = 0;
			for (int i = 0; i < layers.Size(); i++)
			{
				Layer layer = layers.GetLayer(i);
				if (layer.Type != LayerType.Dummy && layer.Type != LayerType.Spacer)
				{
					count++;
				}
			}
			return count;
		}

		private static int CountRegularNodes(LayerList layers, NodeDataProvider nodeData)
		{
			int count = 0;
			// Only layer 0 is examined, whatever its type.
			for (ListCell cell = layers.GetLayer(0).Nodes.First; cell != null; cell = cell.Next())
			{
				Node node = (Node) cell.Info;
				if (nodeData.GetData(node).Type == NodeType.Regular)
				{
					count++;
				}
			}
			return count;
		}
	}
}
