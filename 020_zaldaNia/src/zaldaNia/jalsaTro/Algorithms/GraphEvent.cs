namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Instances of this class represent events that occur when the structure of a <see cref="T:zaldaNia.jalsaTro.Algorithms.Graph"/> object changes.
	/// </summary>
	/// <seealso cref="T:zaldaNia.jalsaTro.Algorithms.Graph"/>
	public class GraphEvent
	{
		/// <summary>
		/// The information associated with this event.
		/// </summary>
		private object data;
		/// <summary>
		/// The event's type.
		/// </summary>
		private sbyte type;
		/// <summary>
		/// The graph this event belongs to.
		/// </summary>
		private readonly Graph graph;

		/// <summary>
		/// Stores the event type as an sbyte, so every GraphEventType value must fit in the range
		/// -128 to 127 or the cast truncates it. The data object is kept by reference and is not
		/// checked against the type.
		/// </summary>
		public GraphEvent(Graph source, GraphEventType type, object data)
		{
			this.graph = source;
			this.type = (sbyte)type;
			this.data = data;
		}

		/// <summary>
		/// Gets the event type.
		/// </summary>
		public virtual GraphEventType Type
		{
			get
			{
				// Widens the stored sbyte back to the enum, so a value that survived the narrowing
				// cast in the constructor round-trips unchanged.
				return (GraphEventType)this.type;
			}
		}

		/// <summary>
		/// Gets the information associated with this event.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The actual type of the object returned depends on the type of this
		/// event:
		/// <list type="table">
		///   <listheader>
		///     <term> type </term>
		///     <description> return type </description>
		///   </listheader>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.PreNodeRemoval"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Node"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.PostNodeRemoval"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Node"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.PreEdgeRemoval"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Edge"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.PostEdgeRemoval"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Edge"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.NodeCreation"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Node"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.EdgeCreation"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Edge"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.NodeReinsertion"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Node"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.EdgeReinsertion"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Edge"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.PreEdgeChange"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Edge"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.PostEdgeChange"/> </term>
		///     <description> <see cref="T:zaldaNia.jalsaTro.Algorithms.Edge"/> </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.PreEvent"/> </term>
		///     <description> arbitrary information </description>
		///   </item>
		///   <item>
		///     <term> <see cref="F:zaldaNia.jalsaTro.Algorithms.GraphEventType.PostEvent"/> </term>
		///     <description> arbitrary information </description>
		///   </item>
		/// </list>
		/// </para>
		/// </remarks>
		public virtual object Data
		{
			get
			{
				return this.data;
			}
		}

		/// <summary>
		/// Gets the graph where this event occurred.
		/// </summary>
		public virtual Graph Graph
		{
			get
			{
				return this.graph;
			}
		}

		/// <summary>
		/// Provides a <see cref="T:System.String"/> representation of the event.
		/// </summary>
		/// <returns>the string representation of the event.</returns>
		public override string ToString()
		{
			// Passes the numeric type code rather than the enum, so codes that GetTypeName does
			// not list still print as "UNKNOWN TYPE (n)" instead of throwing.
			return this.GetTypeName((sbyte)this.Type);
		}

		private string GetTypeName(sbyte typeCode)
		{
			// The case labels must agree with the numeric values of GraphEventType. The order of
			// the cases does not matter, but each code must appear at most once.
			switch (typeCode)
			{
				case 2:
				{
					return "PRE_NODE_REMOVAL";
				}

				case 3:
				{
					return "POST_NODE_REMOVAL";
				}

				case 4:
				{
					return "PRE_EDGE_REMOVAL";
				}

				case 5:
				{
					return "POST_EDGE_REMOVAL";
				}

				case 0:
				{
					return "NODE_CREATION";
				}

				case 1:
				{
					return "EDGE_CREATION";
				}

				case 6:
				{
					return "NODE_REINSERTION";
				}

				case 7:
				{
					return "EDGE_REINSERTION";
				}

				case 8:
				{
					return "PRE_EDGE_CHANGE";
				}

				case 9:
				{
					return "POST_EDGE_CHANGE";
				}

				case 12:
				{
					return "PRE_EVENT";
				}

				case 13:
				{
					return "POST_EVENT";
				}

				// Codes 10 and 11 have names here even though no factory method in this class
				// creates them, so events built through the public constructor can still be named.
				case 10:
				{
					return "SUBGRAPH_INSERTION";
				}

				case 11:
				{
					return "SUBGRAPH_REMOVAL";
				}

				default:
				{
					// Any code outside 0 to 13 falls through to this branch; for example, a code
					// of 42 gives "UNKNOWN TYPE (42)".
					return "UNKNOWN TYPE (" + typeCode + ")";
				}
			}
		}

		/// <summary>
		/// Factory method for node creation events.
		/// </summary>
		internal static GraphEvent CreateNodeCreation(Graph graph, Node node)
		{
			return new GraphEvent(graph, GraphEventType.NodeCreation, node);
		}

		/// <summary>
		/// Factory method for edge creation events.
		/// </summary>
		internal static GraphEvent CreateEdgeCreation(Graph graph, Edge edge)
		{
			return new GraphEvent(graph, GraphEventType.EdgeCreation, edge);
		}

		/// <summary>
		/// Factory method for pre-node removal events.
		/// </summary>
		internal static GraphEvent CreatePreNodeRemoval(Graph graph, Node node)
		{
			return new GraphEvent(graph, GraphEventType.PreNodeRemoval, node);
		}

		/// <summary>
		/// Factory method for post-node removal events.
		/// </summary>
		internal static GraphEvent CreatePostNodeRemoval(Graph graph, Node node)
		{
			return new GraphEvent(graph, GraphEventType.PostNodeRemoval, node);
		}

		/// <summary>
		/// Factory method for pre-edge removal events.
		/// </summary>
		internal static GraphEvent CreatePreEdgeRemoval(Graph graph, Edge edge)
		{
			return new GraphEvent(graph, GraphEventType.PreEdgeRemoval, edge);
		}

		/// <summary>
		/// Factory method for post-edge removal events.
		/// </summary>
		internal static GraphEvent CreatePostEdgeRemoval(Graph graph, Edge edge)
		{
			return new GraphEvent(graph, GraphEventType.PostEdgeRemoval, edge);
		}

		/// <summary>
		/// Factory method for node reinsertion events.
		/// </summary>
		internal static GraphEvent CreateNodeReinsertion(Graph graph, Node node)
		{
			return new GraphEvent(graph, GraphEventType.NodeReinsertion, node);
		}

		/// <summary>
		/// Factory method for edge reinsertion events.
		/// </summary>
		internal static GraphEvent CreateEdgeReinsertion(Graph graph, Edge edge)
		{
			return new GraphEvent(graph, GraphEventType.EdgeReinsertion, edge);
		}

		/// <summary>
		/// Factory method for pre-edge change events.
		/// </summary>
		internal static GraphEvent CreatePreEdgeChange(Graph graph, Edge edge)
		{
			return new GraphEvent(graph, GraphEventType.PreEdgeChange, edge);
		}

		/// <summary>
		/// Factory method for post-edge change events.
		/// </summary>
		internal static GraphEvent CreatePostEdgeChange(Graph graph, Edge edge)
		{
			return new GraphEvent(graph, GraphEventType.PostEdgeChange, edge);
		}

		/// <summary>
		/// Factory method for pre-event events.
		/// </summary>
		internal static GraphEvent CreatePreEvent(Graph graph)
		{
			// Plain pre and post events carry null data, so handlers for PreEvent and PostEvent
			// must accept a null Data.
			return new GraphEvent(graph, GraphEventType.PreEvent, null);
		}

		/// <summary>
		/// Factory method for post-event events.
		/// </summary>
		internal static GraphEvent CreatePostEvent(Graph graph)
		{
			return new GraphEvent(graph, GraphEventType.PostEvent, null);
		}

		/// <summary>
		/// Factory method for pre-event events.
		/// </summary>
		internal static GraphEvent CreatePreEventWithData(Graph graph, object data)
		{
			// Same event type as CreatePreEvent, but it attaches caller data so a matching pre and
			// post pair can share a payload.
			return new GraphEvent(graph, GraphEventType.PreEvent, data);
		}

		/// <summary>
		/// Factory method for post-event events.
		/// </summary>
		internal static GraphEvent CreatePostEventWithData(Graph graph, object data)
		{
			return new GraphEvent(graph, GraphEventType.PostEvent, data);
		}
	}
}
