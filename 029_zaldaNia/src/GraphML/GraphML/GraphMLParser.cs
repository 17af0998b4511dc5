/*
 * Reads a GraphML XML document into an IGraph in one walk of the element tree. Each key element's
 * input handlers are registered per scope first; then graph, node, port and edge elements are
 * visited, and those handlers parse their data children. Every item goes through the same stages:
 * earliest data before the item exists, so handlers can fill its CreationProperties; creation
 * through the GraphMLHandler; then before-children data, nested children, after-children data and
 * latest data, with ParseEvents fired around each step. Nodes carrying the edge-reference key are
 * never created: their port elements become ports of the edge they name, and edges ending at them
 * are deferred, then built in dependency order using a temporary placeholder node for ends whose
 * edge does not exist yet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph.Styles;

namespace GraphML.GraphML
{
	/// <summary>
	/// Parses a GraphML <see cref="XElement"/> and creates a graph from it.
	/// </summary>
	/// <seealso href="http://graphml.graphdrawing.org/">The GraphML Homepage</seealso>
	internal class GraphMLParser
	{
		/// <summary>
		/// Deserialization property holding the namespace URI of the document root. QueryChildren
		/// and FindData build every element name with it, so children in any other namespace are
		/// ignored.
		/// </summary>
		public static readonly PropertyKey<string> CoreGraphMLNameSpace = new PropertyKey<string>("zaldaNia.GraphML.GraphMlXmlExtensions.CoreGraphMLNameSpace", null);

		/// <summary>
		/// Supplies the input handlers for key elements and the hooks called before and after a
		/// document is parsed.
		/// </summary>
		readonly IGraphMLSupport support;

		/// <summary>
		/// Input handlers per key scope, filled from key elements and then sorted by precedence and
		/// declaration order. A key with no for attribute appears in every scope's list.
		/// </summary>
		private Dictionary<KeyScope, List<GraphMLItem>> items;
		/// <summary>
		/// Created nodes by GraphML id. A repeated node id reuses the stored node instead of
		/// creating another.
		/// </summary>
		private Dictionary<string, INode> nodes;
		/// <summary>
		/// Created edges by id; only edges with an id attribute are recorded. CreateDeferredEdges
		/// treats an id found here as an edge that already exists.
		/// </summary>
		private Dictionary<string, IEdge> edges;
		/// <summary>
		/// Ports by owner and then by port name. ParseEdge and the deferred-edge code look up
		/// sourceport and targetport values here, so ports must be parsed before the edges that
		/// name them.
		/// </summary>
		private Dictionary<IPortOwner, IDictionary<String, IPort>> portLookup;

		/// <summary>
		/// Port elements collected from edge-reference nodes, keyed by the edge id they point at.
		/// ParseReferencePorts turns them into ports of that edge once it is created.
		/// </summary>
		private DictionaryMapper<string, IList<XElement>> portDefinitions;
		/// <summary>
		/// Maps each edge-reference node id to the edge id it stands for. The code treats a null
		/// result from the indexer as "not an edge-reference node".
		/// </summary>
		private DictionaryMapper<string, string> nodePortRelation;

		/// <summary>
		/// Edges with at least one end at an edge-reference node, waiting for CreateDeferredEdges.
		/// </summary>
		private IList<DeferredEdge> deferredEdgeStorage;

		/// <summary>
		/// Event sink for the running ParseDocument call; null outside of it.
		/// </summary>
		private ParseEvents parseEvents;
		private readonly GraphMLHandler graphmlHandler;
		/// <summary>
		/// Id of the key whose URI marks a node as an edge reference, or null when the document
		/// declares no such key.
		/// </summary>
		private string configurationNameResult;

		public GraphMLParser(IGraphMLSupport support, GraphMLHandler graphmlHandler)
		{
			this.support = support;
			this.graphmlHandler = graphmlHandler;
		}

		/// <summary>
		/// Parses the GraphML XML document.
		/// </summary>
		internal void ParseDocument(IParseContext context, IGraph graph, XDocument document)
		{
			// A ParseEvents supplied through the context lookup receives all events; otherwise a
			// fresh instance is used.
			ParseEvents events = LookupExtensions.Lookup<ParseEvents>(context);
			if (events == null)
			{
				events = new ParseEvents();
			}
			this.parseEvents = events;
			try
			{
				ParseEventArgs args = new ParseEventArgs(context, CompatibilityHelper.GetRoot(document));
				this.support.OnPreProcessGraphMLDocument(args);
				parseEvents.OnDocumentParsing(parseEvents, args);
				// Only a root whose local name is graphml, compared case-insensitively, is parsed.
				// Any other root still gets the document events and support hooks but adds nothing
				// to the graph.
				if (CompatibilityHelper.GetLocalName(CompatibilityHelper.GetRoot(document)).ToLower(CultureInfo.InvariantCulture) == "graphml")
				{
					// Lookup state is created fresh for every call and released in the finally
					// block, so resolver lookups work only while ParseGraphML runs.
					this.nodes = new Dictionary<string, INode>();
					this.edges = new Dictionary<string, IEdge>();
					this.portLookup = new Dictionary<IPortOwner, IDictionary<string, IPort>>();
					this.deferredEdgeStorage = new List<DeferredEdge>();
					this.nodePortRelation = new DictionaryMapper<string, string>();
					this.portDefinitions = new DictionaryMapper<string, IList<XElement>>();
					this.configurationNameResult = null;
					try
					{
						ParseGraphML(context, CompatibilityHelper.GetRoot(document));
					}
					finally
					{
						// Released even when parsing throws, so a failed document leaves no ids
						// behind for the next call.
						this.nodes = null;
						this.edges.Clear();
						this.edges = null;
						this.portLookup.Clear();
						this.portLookup = null;
						this.deferredEdgeStorage.Clear();
						this.deferredEdgeStorage = null;
						this.nodePortRelation.Clear();
						this.nodePortRelation = null;
						this.portDefinitions.Clear();
						this.portDefinitions = null;
						this.configurationNameResult = null;
					}
				}

				parseEvents.OnDocumentParsed(parseEvents, args);
				support.OnGraphMLDocumentParsed(args);
			}
			finally
			{
				// Cleared in every case, including when a handler or an event throws.
				parseEvents = null;
			}
		}

		private void ParseGraphML(IParseContext context, XElement element)
		{
			// Root context for the whole document. Its CreationProperties receive graphml-level
			// data, and it carries the resolver and the namespace that nested contexts built from
			// it read.
			ChildParseContext argHolder = new ChildParseContext(context);
			CreationProperties root = new CreationProperties();
			argHolder.SetLookup<CreationProperties>(root);
			parseEvents.OnGraphMLParsing(parseEvents, new ParseEventArgs(argHolder, element));

			argHolder.SetLookup<IGraphElementResolver>(new GraphElementResolver(this));

			// Fixes the namespace for all later element lookups from the root element's own
			// namespace.
			argHolder.SetDeserializationProperty<string>(CoreGraphMLNameSpace, CompatibilityHelper.GetNamespaceName(element));

			// One list per KeyScope value, All included, so indexing items by any scope never
			// misses.
			this.items = new Dictionary<KeyScope, List<GraphMLItem>>();
			foreach (var graphMLItemType in CompatibilityHelper.GetEnumValues<KeyScope>())
			{
				this.items[graphMLItemType] = new List<GraphMLItem>();
			}

			// All key elements are registered before any data or graph child is read, so every
			// handler is known when the first data element is looked up.
			foreach (XNode xNode in QueryChildren(element, QueryType.Key, argHolder))
			{
				if (xNode is XElement)
				{
					ParseGraphMLElement(argHolder, (XElement)xNode);
				}
			}

			// Sorting uses GraphMLItem.CompareTo: precedence first, then declaration index, so
			// handlers of equal precedence run in document order.
			foreach (var value in this.items.Values)
			{
				value.Sort();
			}

			// graphml-level data passes through the same four precedence stages as every other
			// element. Nested graphs are parsed inside ParseExtensibility, between the
			// before-children and after-children stages.
			IList<GraphMLItem> graphData = this.items[KeyScope.Graphml];
			argHolder.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Graphml);
			ParseData(argHolder, element, graphData);
			ParseExtensibility(argHolder, element, graphData);
			ParseShared(argHolder, element, graphData);

			parseEvents.OnGraphMLParsed(parseEvents, new ParseEventArgs(argHolder, element));
		}

		/// <summary>
		/// Creates deferred edges so that an edge always comes before any edge that ends at one of
		/// its reference nodes. Dependencies are collected per end, PrepareEdgeOrder drops links
		/// that close a cycle, and GetCreationOrder lists the ids. Ends whose edge is not there yet
		/// go to one shared placeholder node and are moved to the real edge ports once all edges
		/// exist. Remaining data is parsed last, and the placeholder is then removed.
		/// </summary>
		private void CreateDeferredEdges(ChildParseContext context)
		{
			// Edges created with a placeholder end, to be rewired in the second pass.
			LinkedHashSet<IEdge> edgesWithOneDeferredEnd = new LinkedHashSet<IEdge>();
			LinkedHashSet<IEdge> createdEdges = new LinkedHashSet<IEdge>();
			// Remembers which DeferredEdge produced each new edge, for rewiring and for
			// CompleteEdge.
			IDictionary<IEdge, DeferredEdge> referenceEdgeTargetHolder = new Dictionary<IEdge, DeferredEdge>();

			// Placeholder node, created by ResolveOwner on first need and shared by all unresolved
			// ends.
			INode parentNode = null;
			// Sets of edge ids: roots that are ready to create, the followers of each referenced
			// edge, and the open prerequisites of each deferred edge.
			LinkedHashSet<string> nodesToBeCreated = new LinkedHashSet<string>();
			IDictionary<string, DeferredEdge> nodesToBeCreatedDepends = new Dictionary<string, DeferredEdge>(deferredEdgeStorage.Count);
			IDictionary<string, IList<string>> nodesToBeCreatedDependencies = new Dictionary<string, IList<string>>(deferredEdgeStorage.Count);
			IDictionary<string, LinkedHashSet<string>> nodesToBeCreatedRelations = new Dictionary<string, LinkedHashSet<string>>(deferredEdgeStorage.Count);
			foreach (DeferredEdge deferredEdge in deferredEdgeStorage)
			{
				CollectDependencies(deferredEdge, nodesToBeCreated, nodesToBeCreatedDependencies, nodesToBeCreatedRelations, true);
				CollectDependencies(deferredEdge, nodesToBeCreated, nodesToBeCreatedDependencies, nodesToBeCreatedRelations, false);
				nodesToBeCreatedDepends[deferredEdge.edgeId] = deferredEdge;
			}

			// The depth-first stack can hold twice as many entries as there are deferred and
			// already created edges together.
			PrepareEdgeOrder(nodesToBeCreated, nodesToBeCreatedDependencies, nodesToBeCreatedRelations, nodesToBeCreatedDepends.Keys, (deferredEdgeStorage.Count + edges.Count) * 2);
			IEnumerable<string> creationOrder = GetCreationOrder(nodesToBeCreated, nodesToBeCreatedDependencies, nodesToBeCreatedRelations);
			IGraph graph = context.Graph;
			foreach (string edgeId in creationOrder)
			{
				// Ids already present here are roots for edges created earlier; they only release
				// their followers.
				if (edges.ContainsKey(edgeId))
				{
					continue;
				}
				DeferredEdge deferredEdge = nodesToBeCreatedDepends[edgeId];
				IPortOwner sourceOwner;
				// An end whose reference node points at an edge not yet created resolves to the
				// placeholder, which may be created by this call. Comparing with parentNode
				// afterwards tells whether that happened.
				ResolveOwner(deferredEdge.sourceRef, ref parentNode, graph, out sourceOwner);
				bool sourceIsDeferred = sourceOwner == parentNode;
				IPortOwner targetOwner;
				ResolveOwner(deferredEdge.targetRef, ref parentNode, graph, out targetOwner);
				bool targetIsDeferred = targetOwner == parentNode;
				IPort sourcePort = ResolvePort(deferredEdge.sourcePortRef, parentNode, graph, sourceOwner);
				IPort targetPort = ResolvePort(deferredEdge.targetPortRef, parentNode, graph, targetOwner);
				CreationProperties args;
				// CreateEdge also records the edge under its id and adds the ports from its
				// reference definitions, so later edges in the order can resolve their ends to it.
				IEdge newEdge = CreateEdge(context, deferredEdge.element, edgeId, sourceOwner, targetOwner, sourcePort, targetPort, out args);
				// Kept for CompleteEdge, which runs only after every deferred edge exists.
				deferredEdge.creationProperties = args;
				createdEdges.Add(newEdge);
				referenceEdgeTargetHolder[newEdge] = deferredEdge;
				if (sourceIsDeferred | targetIsDeferred)
				{
					edgesWithOneDeferredEnd.Add(newEdge);
				}
			}

			// Second pass: each placeholder end moves to the named port on the edge its reference
			// node stands for, which exists now that all deferred edges were created.
			foreach (IEdge edge in edgesWithOneDeferredEnd)
			{
				IPort sourcePort = edge.SourcePort;
				IPort targetPort = edge.TargetPort;
				if (edge.SourcePort.Owner == parentNode)
				{
					DeferredEdge deferredEdge = referenceEdgeTargetHolder[edge];
					IPortOwner owner = FindOwner(deferredEdge.sourceRef);
					sourcePort = portLookup[owner][deferredEdge.sourcePortRef];
				}
				if (edge.TargetPort.Owner == parentNode)
				{
					DeferredEdge deferredEdge = referenceEdgeTargetHolder[edge];
					IPortOwner owner = FindOwner(deferredEdge.targetRef);
					targetPort = portLookup[owner][deferredEdge.targetPortRef];
				}
				graph.SetEdgePorts(edge, sourcePort, targetPort);
			}

			// Third pass, in creation order: the remaining data of each edge is parsed only now,
			// so handlers see the edge on its final ports.
			foreach (IEdge edge in createdEdges)
			{
				DeferredEdge deferredEdge;
				if (referenceEdgeTargetHolder.TryGetValue(edge, out deferredEdge))
				{
					CompleteEdge(context, edge, deferredEdge.element, deferredEdge.creationProperties);
				}
			}

			// After rewiring no edge uses the placeholder, so it is removed from the graph.
			if (parentNode != null)
			{
				graph.Remove(parentNode);
			}
		}

		/// <summary>
		/// Returns null when no port id was given. For the placeholder owner, every named end
		/// shares the placeholder's first port, which is added once at the node center. For a real
		/// owner, the port must already be registered in portLookup under that name.
		/// </summary>
		private IPort ResolvePort(string portId, INode placeholderNode, IGraph graph, IPortOwner owner)
		{
			bool isPlaceholder = owner == placeholderNode;
			IPort port = null;
			if (portId != null)
			{
				if (isPlaceholder)
				{
					if (placeholderNode.Ports.Count == 0)
					{
						graph.AddPort(placeholderNode, FreeNodePortLocationModel.NodeCenterAnchored, VoidPortStyle.Instance, null);
					}
					port = placeholderNode.Ports[0];
				}
				else
				{
					port = portLookup[owner][portId];
				}
			}
			return port;
		}

		/// <summary>
		/// Resolves an end id to a node or to a created edge. If neither exists, the shared
		/// placeholder (a 1 by 1 rectangle at the origin with a void style) is created on first use
		/// and returned.
		/// </summary>
		private void ResolveOwner(string id, ref INode placeholderNode, IGraph graph, out IPortOwner owner)
		{
			owner = FindOwner(id);
			if (owner == null)
			{
				if (placeholderNode == null)
				{
					placeholderNode = graph.CreateNode(new RectD(0d, 0d, 1d, 1d), VoidNodeStyle.Instance, null);
				}
				owner = placeholderNode;
			}
		}

		/// <summary>
		/// Topological sort over edge ids. Each ready id is emitted and removed from each
		/// follower's open prerequisites, and a follower becomes ready once that set is empty. The
		/// ready set keeps insertion order, so ties follow root and follower order. Ids whose
		/// prerequisites never empty are not returned.
		/// </summary>
		private static IEnumerable<string> GetCreationOrder(IEnumerable<string> roots, IDictionary<string, IList<string>> dependents, IDictionary<string, LinkedHashSet<string>> dependencies)
		{
			IList<string> result = new List<string>();
			LinkedHashSet<string> ready = new LinkedHashSet<string>(roots);
			while (ready.Count > 0)
			{
				string current = ready.First();
				ready.Remove(current);
				result.Add(current);
				IList<string> followers;
				if (dependents.TryGetValue(current, out followers))
				{
					foreach (string follower in followers)
					{
						LinkedHashSet<string> open;
						if (!dependencies.TryGetValue(follower, out open))
						{
							continue;
						}
						open.Remove(current);
						if (open.Count == 0)
						{
							ready.Add(follower);
						}
					}
					// Each id's followers are processed only once.
					dependents.Remove(current);
				}
			}
			return result;
		}

		/// <summary>
		/// Makes the dependency graph acyclic for GetCreationOrder. Every deferred id starts at
		/// order 0 and becomes a root when it has no open prerequisites. NumberDepthFirst then
		/// hands out post-order numbers, starting from the roots and then from any id not yet
		/// numbered. In post order, a link from id to follower normally carries the higher number
		/// at id, so a link where id has the lower number closes a cycle.
		/// </summary>
		private static void PrepareEdgeOrder(LinkedHashSet<string> roots, IDictionary<string, IList<string>> dependents, IDictionary<string, LinkedHashSet<string>> dependencies, IEnumerable<string> edgeIds, int stackSize)
		{
			IDictionary<string, int> order = new Dictionary<string, int>();
			StackEntry[] stack = new StackEntry[stackSize];
			int counter = 0;

			foreach (string id in edgeIds)
			{
				order[id] = 0;
				LinkedHashSet<string> open;
				if (!dependencies.TryGetValue(id, out open))
				{
					roots.Add(id);
				}
				else if (open.Count == 0)
				{
					roots.Add(id);
				}
			}

			// Numbering starts from the first root and then from every root without an order
			// entry. All deferred ids already have one, so the second loop only reaches roots
			// added for edges created earlier.
			using (IEnumerator<string> enumerator = roots.GetEnumerator())
			{
				if (enumerator.MoveNext())
				{
					counter = NumberDepthFirst(enumerator.Current, dependents, order, stack, counter);
				}
			}

			foreach (string root in roots)
			{
				if (!order.ContainsKey(root))
				{
					counter = NumberDepthFirst(root, dependents, order, stack, counter);
				}
			}

			// Ids still at 0, such as those on a cycle that no root leads into, are numbered from
			// themselves.
			foreach (string id in edgeIds)
			{
				if (order[id] == 0)
				{
					counter = NumberDepthFirst(id, dependents, order, stack, counter);
				}
			}

			foreach (string id in edgeIds)
			{
				IList<string> followers;
				if (!dependents.TryGetValue(id, out followers) || followers.Count == 0)
				{
					continue;
				}
				IList<string> remaining = new List<string>(followers);
				foreach (string follower in followers)
				{
					// Example: e1 and e2 each end at the other's reference node, with e1 deferred
					// first. Numbering from e1 gives e2 1 and e1 2. The link e1 to e2 (2 >= 1)
					// stays; the link e2 to e1 (1 < 2) is dropped. e1 loses its only prerequisite
					// and becomes a root, so GetCreationOrder yields e1, then e2.
					if (order[id] >= order[follower])
					{
						continue;
					}
					remaining.Remove(follower);
					LinkedHashSet<string> open;
					if (dependencies.TryGetValue(follower, out open))
					{
						open.Remove(id);
						if (open.Count == 0)
						{
							roots.Add(follower);
						}
					}
				}
				// The follower list keeps only the links that did not close a cycle.
				dependents[id] = remaining;
			}
		}

		/// <summary>
		/// For one end of a deferred edge, records that the edge can only be created after the edge
		/// named by that end's reference node. Nothing is recorded when the end is a plain node or
		/// points back to the edge itself. A referenced edge that already exists becomes a root, so
		/// numbering and ordering can start from it.
		/// </summary>
		private void CollectDependencies(DeferredEdge deferredEdge, LinkedHashSet<string> roots, IDictionary<string, IList<string>> dependents, IDictionary<string, LinkedHashSet<string>> dependencies, bool source)
		{
			string endId = source ? deferredEdge.sourceRef : deferredEdge.targetRef;
			IPortOwner owner = FindOwner(endId);
			// Null when the end is a plain node id.
			string referencedEdgeId = nodePortRelation[endId];
			string edgeId = deferredEdge.edgeId;
			if (referencedEdgeId == edgeId)
			{
				return;
			}
			if (owner is INode)
			{
				return;
			}
			if (owner is IEdge && edges.ContainsValue((IEdge)owner))
			{
				roots.Add(referencedEdgeId);
			}
			IList<string> followers;
			if (!dependents.TryGetValue(referencedEdgeId, out followers))
			{
				followers = new List<string>();
				dependents[referencedEdgeId] = followers;
			}
			followers.Add(edgeId);
			LinkedHashSet<string> open;
			if (!dependencies.TryGetValue(edgeId, out open))
			{
				open = new LinkedHashSet<string>();
				dependencies[edgeId] = open;
			}
			open.Add(referencedEdgeId);
		}

		/// <summary>
		/// Iterative depth-first walk over the followers map that assigns post-order numbers from
		/// counter on and returns the next free number. An id on the stack is marked -1, and any
		/// non-zero order counts as visited. Each StackEntry tracks the follower being examined and
		/// its index, and the entry's own id is numbered once its last follower is done. A start
		/// without followers is numbered at once.
		/// </summary>
		private static int NumberDepthFirst(string start, IDictionary<string, IList<string>> dependents, IDictionary<string, int> order, StackEntry[] stack, int counter)
		{
			int number = counter;
			IList<string> followers;
			if (!dependents.TryGetValue(start, out followers) || followers.Count == 0)
			{
				order[start] = number++;
				return number;
			}

			int top = 0;
			order[start] = -1;
			stack[top] = new StackEntry { id = start, successor = followers.First(), index = 0 };
			while (top >= 0)
			{
				StackEntry entry = stack[top];
				string next = entry.successor;
				if (order.ContainsKey(next) && order[next] != 0)
				{
					IList<string> entryFollowers = dependents[entry.id];
					if (entry.index < entryFollowers.Count - 1)
					{
						stack[top] = new StackEntry { id = entry.id, successor = entryFollowers[entry.index + 1], index = entry.index + 1 };
					}
					else
					{
						order[entry.id] = number++;
						top--;
					}
				}
				else if (dependents.TryGetValue(next, out followers) && dependents.Count != 0)
				{
					order[next] = -1;
					stack[++top] = new StackEntry { id = next, successor = followers.First(), index = 0 };
				}
				else
				{
					order[next] = number++;
				}
			}
			return number;
		}

		/// <summary>
		/// Resolves an end id. A node id gives that node; an edge-reference node id gives its edge
		/// if that edge was created; anything else gives null.
		/// </summary>
		private IPortOwner FindOwner(string id)
		{
			IPortOwner owner = null;
			INode node;
			if (nodes.TryGetValue(id, out node))
			{
				owner = node;
			}
			else
			{
				string edgeId = nodePortRelation[id];
				if (edges.ContainsKey(edgeId))
				{
					owner = edges[edgeId];
				}
			}
			return owner;
		}

		/// <summary>
		/// Second half of edge parsing. The created edge becomes current and the CreationProperties
		/// filled during CreateEdge are shared again. Then the before-children, children,
		/// after-children and latest stages run, and EdgeParsed is fired.
		/// </summary>
		private void CompleteEdge(IParseContext context, [NotNull] IEdge edge, XElement element, CreationProperties creationProperties)
		{
			ChildParseContext edgeContext = new ChildParseContext(context, edge);
			edgeContext.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Edge);
			edgeContext.SetLookup<CreationProperties>(creationProperties);
			List<GraphMLItem> edgeData = items[KeyScope.Edge];
			ParseExtensibility(edgeContext, element, edgeData);
			ParseShared(edgeContext, element, edgeData);
			parseEvents.OnEdgeParsed(parseEvents, new ParseEventArgs(edgeContext, element));
		}

		/// <summary>
		/// Runs the before-children stage, then nested graphs, nodes, ports and edges, then the
		/// after-children stage. Nodes and ports come before edges because ParseEdge needs both
		/// ends and their named ports in the lookups. Disabling nodes also skips ports and edges,
		/// since both loops sit inside the node check.
		/// </summary>
		private void ParseExtensibility(IParseContext context, XElement element, IEnumerable<GraphMLItem> graphMLItems)
		{
			GraphItemTypes disabledItems = context.GetDeserializationProperty<GraphItemTypes>(SerializationProperties.DisableItems);
			ParseBeforeChildren(context, element, graphMLItems);
			foreach (XNode child in QueryChildren(element, QueryType.Graph, context))
			{
				if (child is XElement)
				{
					ParseGraph(context, (XElement)child);
				}
			}
			if ((disabledItems & GraphItemTypes.Node) != GraphItemTypes.Node)
			{
				foreach (XNode child in QueryChildren(element, QueryType.Node, context))
				{
					if (child is XElement)
					{
						ParseNode(context, (XElement)child);
					}
				}
				if ((disabledItems & GraphItemTypes.Port) != GraphItemTypes.Port)
				{
					foreach (XNode child in QueryChildren(element, QueryType.Port, context))
					{
						if (child is XElement)
						{
							ParsePort(context, (XElement)child);
						}
					}
				}
				if ((disabledItems & GraphItemTypes.Edge) != GraphItemTypes.Edge)
				{
					foreach (XNode child in QueryChildren(element, QueryType.Edge, context))
					{
						if (child is XElement)
						{
							ParseEdge(context, (XElement)child);
						}
					}
				}
			}
			ParseAfterChildren(context, element, graphMLItems);
		}

		/// <summary>
		/// Earliest stage: precedence at or below Earliest. For nodes, edges and ports it runs
		/// before the item is created, so handlers can fill the CreationProperties held by the
		/// context during creation.
		/// </summary>
		private void ParseData(IParseContext context, XElement element, IEnumerable<GraphMLItem> graphMLItems)
		{
			foreach (GraphMLItem item in graphMLItems)
			{
				if (item.Handler.GetPrecedence() <= ParsePrecedence.Earliest)
				{
					ParseDataItem(context, item, element);
				}
			}
		}

		/// <summary>
		/// Only handlers whose precedence equals BeforeChildren.
		/// </summary>
		private void ParseBeforeChildren(IParseContext context, XElement element, IEnumerable<GraphMLItem> graphMLItems)
		{
			foreach (GraphMLItem item in graphMLItems)
			{
				if (item.Handler.GetPrecedence() == ParsePrecedence.BeforeChildren)
				{
					ParseDataItem(context, item, element);
				}
			}
		}

		/// <summary>
		/// Precedences above BeforeChildren, up to and including AfterChildren.
		/// </summary>
		private void ParseAfterChildren(IParseContext context, XElement element, IEnumerable<GraphMLItem> graphMLItems)
		{
			foreach (GraphMLItem item in graphMLItems)
			{
				ParsePrecedence precedence = item.Handler.GetPrecedence();
				if (precedence > ParsePrecedence.BeforeChildren && precedence <= ParsePrecedence.AfterChildren)
				{
					ParseDataItem(context, item, element);
				}
			}
		}

		/// <summary>
		/// Latest stage: precedence at or above Latest, run after the element's children and, for a
		/// shallow graph, after its deferred edges.
		/// </summary>
		private void ParseShared(IParseContext context, XElement element, IEnumerable<GraphMLItem> graphMLItems)
		{
			foreach (GraphMLItem item in graphMLItems)
			{
				if (item.Handler.GetPrecedence() >= ParsePrecedence.Latest)
				{
					ParseDataItem(context, item, element);
				}
			}
		}

		/// <summary>
		/// Registers the input handlers for one key element; a key without an id is skipped without
		/// events. The for attribute is parsed case-insensitively into a KeyScope, and an unknown
		/// value makes Enum.Parse throw. Example: with 5 items already registered, two handlers for
		/// a key with for=node get indices 5 and 6 in the Node list.
		/// </summary>
		private void ParseGraphMLElement(IParseContext context, XElement element)
		{
			IEnumerable<XAttribute> attributes = element.Attributes();
			XAttribute idAttribute = CompatibilityHelper.FindAttribute(attributes, "id");
			if (idAttribute == null)
			{
				return;
			}
			string id = idAttribute.Value;
			parseEvents.OnKeyParsing(parseEvents, new ParseEventArgs(context, element));
			// Marks nodes that carry data for this key as edge references; its handlers are still
			// registered like those of any other key.
			if (KeyTypeHelper.MatchesUri(element, "http://www.zaldania.com/xml/jalsatro-common/2.0/EdgeReference"))
			{
				configurationNameResult = id;
			}
			XAttribute forAttribute = CompatibilityHelper.FindAttribute(attributes, "for");
			KeyScope scope = forAttribute != null
				? (KeyScope)Enum.Parse(typeof(KeyScope), forAttribute.Value, true)
				: KeyScope.All;
			IList<IInputHandler> handlers = support.GetInputHandlers(context, element);
			// The index continues the count over all scopes, so it records declaration order
			// across keys. Without a for attribute, each handler is added to every scope's list,
			// and the index grows once per added item.
			int index = items.Values.Sum(list => list.Count);
			if (scope != KeyScope.All)
			{
				IList<GraphMLItem> scopeItems = items[scope];
				foreach (IInputHandler handler in handlers)
				{
					scopeItems.Add(new GraphMLItem(handler, id, index));
					index++;
				}
			}
			else
			{
				foreach (KeyValuePair<KeyScope, List<GraphMLItem>> entry in items)
				{
					foreach (IInputHandler handler in handlers)
					{
						entry.Value.Add(new GraphMLItem(handler, id, index));
						index++;
					}
				}
			}
			parseEvents.OnKeyParsed(parseEvents, new ParseEventArgs(context, element));
		}

		/// <summary>
		/// Looks up the element's data child for the item's key. If there is none, the handler
		/// applies its default instead and no data events fire.
		/// </summary>
		private void ParseDataItem(IParseContext context, GraphMLItem item, XElement element)
		{
			XElement data = FindData(element, item.KeyId, context);
			if (data == null)
			{
				item.Handler.ApplyDefault(context);
				return;
			}
			parseEvents.OnDataParsing(parseEvents, new ParseEventArgs(context, data));
			item.Handler.ParseData(context, data);
			parseEvents.OnDataParsed(parseEvents, new ParseEventArgs(context, data));
		}

		/// <summary>
		/// Parses a graph element into the graph already current in the context. Its id, if
		/// present, is stored through the id acceptor and kept as the GraphId property.
		/// </summary>
		protected virtual void ParseGraph([NotNull] IParseContext context, [NotNull] XElement element)
		{
			ChildParseContext graphContext = new ChildParseContext(context, context.Graph);
			graphContext.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Graph);
			CreationProperties creationProperties = new CreationProperties();
			graphContext.SetLookup<CreationProperties>(creationProperties);
			parseEvents.OnGraphParsing(parseEvents, new ParseEventArgs(graphContext, element));
			IEnumerable<XAttribute> attributes = element.Attributes();
			string id = null;
			XAttribute idAttribute = CompatibilityHelper.FindAttribute(attributes, "id");
			if (idAttribute != null)
			{
				id = idAttribute.Value;
			}
			graphContext.SetDeserializationProperty<string>(SerializationProperties.GraphId, id);
			if (id != null)
			{
				GetIdAcceptor(context).StoreId(graphContext, graphContext.Graph, id);
			}
			IList<GraphMLItem> graphData = items[KeyScope.Graph];
			ParseData(graphContext, element, graphData);
			ParseExtensibility(graphContext, element, graphData);
			// Pending deferred edges are built once all children of a graph at object-stack depth
			// two or less are parsed, and before that graph's latest-stage data. Graphs deeper in
			// the object stack leave them pending.
			if (graphContext.GetObjectStack().Count <= 2 && deferredEdgeStorage.Count > 0)
			{
				CreateDeferredEdges(graphContext);
			}
			ParseShared(graphContext, element, graphData);
			parseEvents.OnGraphParsed(parseEvents, new ParseEventArgs(graphContext, element));
		}

		/// <summary>
		/// Falls back to NullIdAcceptor, so StoreId can be called without a null check.
		/// </summary>
		private static IGraphElementIdAcceptor GetIdAcceptor(IParseContext context)
		{
			IGraphElementIdAcceptor acceptor = LookupExtensions.Lookup<IGraphElementIdAcceptor>(context);
			return acceptor ?? NullIdAcceptor.Instance;
		}

		/// <summary>
		/// Creates or reuses the node for a node element and parses its data and children. A node
		/// without an id is skipped without events. A node carrying edge-reference data is not
		/// created at all; only its ports are recorded.
		/// </summary>
		protected virtual void ParseNode([NotNull] IParseContext context, [NotNull] XElement element)
		{
			XAttribute idAttribute = CompatibilityHelper.FindAttribute(element.Attributes(), "id");
			if (idAttribute == null)
			{
				return;
			}
			string id = idAttribute.Value;
			// No current item yet: the node does not exist while its earliest data is parsed.
			ChildParseContext nodeContext = new ChildParseContext(context, null);
			nodeContext.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Node);
			CreationProperties creationProperties = new CreationProperties();
			nodeContext.SetLookup<CreationProperties>(creationProperties);
			parseEvents.OnNodeParsing(parseEvents, new ParseEventArgs(nodeContext, element));
			string referencedEdgeId = GetReferencedEdgeId(context, element);
			if (referencedEdgeId != null)
			{
				RegisterEdgeReferenceNode(context, element, id, referencedEdgeId);
				return;
			}
			// A node with any graph child is flagged as a group node in its CreationProperties
			// before it is created.
			bool isGroupNode = false;
			foreach (XNode child in QueryChildren(element, QueryType.Graph, context))
			{
				if (child is XElement)
				{
					isGroupNode = true;
					break;
				}
			}
			creationProperties["CreationProperties.IsGroupNode"] = isGroupNode;
			List<GraphMLItem> nodeData = items[KeyScope.Node];
			ParseData(nodeContext, element, nodeData);
			INode node;
			// A repeated id reuses the existing node, and its data and children are parsed again
			// against it.
			nodes.TryGetValue(id, out node);
			if (node == null)
			{
				node = graphmlHandler.CreateNode(nodeContext);
				GetIdAcceptor(context).StoreId(context, node, id);
				nodes[id] = node;
			}
			// The same CreationProperties object stays in the lookup for the later stages.
			ChildParseContext childContext = new ChildParseContext(context, node);
			childContext.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Node);
			childContext.SetLookup<CreationProperties>(creationProperties);
			ParseExtensibility(childContext, element, nodeData);
			ParseShared(childContext, element, nodeData);
			parseEvents.OnNodeParsed(parseEvents, new ParseEventArgs(childContext, element));
		}

		/// <summary>
		/// Returns the text of the node's data for the edge-reference key. Returns null when no
		/// such key is declared or the node has no data for it.
		/// </summary>
		private string GetReferencedEdgeId(IParseContext context, XElement element)
		{
			string result = null;
			if (configurationNameResult != null)
			{
				XElement data = FindData(element, configurationNameResult, context);
				if (data != null)
				{
					result = data.Value;
				}
			}
			return result;
		}

		/// <summary>
		/// Stores the node's port elements under the referenced edge id and maps the node id to
		/// that edge. Several reference nodes for one edge add to the same list. A port without a
		/// name attribute throws IOException.
		/// </summary>
		private void RegisterEdgeReferenceNode(IParseContext context, XElement element, string nodeId, string edgeId)
		{
			IEnumerable<XNode> portElements = QueryChildren(element, QueryType.Port, context);
			IList<XElement> definitions = portDefinitions[edgeId];
			if (definitions == null)
			{
				definitions = new List<XElement>();
				portDefinitions[edgeId] = definitions;
			}
			foreach (XNode child in portElements)
			{
				if (!(child is XElement))
				{
					continue;
				}
				XElement portElement = (XElement)child;
				if (CompatibilityHelper.FindAttribute(portElement.Attributes(), "name") == null)
				{
					throw new IOException("Port name not defined!");
				}
				definitions.Add(portElement);
			}
			nodePortRelation[nodeId] = edgeId;
		}

		/// <summary>
		/// Checks an edge element's ends, then either builds the edge at once or defers it. Source
		/// and target are required (IOException), and each must be a parsed node or an
		/// edge-reference node (NotSupportedException). Unless ports are disabled, a named port on
		/// a node end must already be registered for that node. An edge whose id is already in use
		/// is ignored.
		/// </summary>
		protected virtual void ParseEdge([NotNull] IParseContext context, [NotNull] XElement element)
		{
			// Attributes are read without a namespace, unlike child elements.
			XAttribute idAttribute = element.Attribute("id");
			XAttribute sourceAttribute = element.Attribute("source");
			XAttribute targetAttribute = element.Attribute("target");
			XAttribute sourcePortAttribute = element.Attribute("sourceport");
			XAttribute targetPortAttribute = element.Attribute("targetport");
			if (sourceAttribute == null)
			{
				throw new IOException("Source id not defined in edge!");
			}
			string sourceId = sourceAttribute.Value;
			if (targetAttribute == null)
			{
				throw new IOException("Target id not defined in edge!");
			}
			string targetId = targetAttribute.Value;
			string sourcePortId = sourcePortAttribute != null ? sourcePortAttribute.Value : null;
			string targetPortId = targetPortAttribute != null ? targetPortAttribute.Value : null;
			string edgeId = idAttribute != null ? idAttribute.Value : null;

			IEdge existingEdge = null;
			if (edgeId != null)
			{
				edges.TryGetValue(edgeId, out existingEdge);
			}
			if (existingEdge != null)
			{
				return;
			}

			IPort targetPort = null;
			IPort sourcePort = null;
			INode sourceNode;
			INode targetNode;
			nodes.TryGetValue(sourceId, out sourceNode);
			nodes.TryGetValue(targetId, out targetNode);
			if (sourceNode == null && nodePortRelation[sourceId] == null)
			{
				throw new NotSupportedException("Source node id " + sourceId + " not declared in this document.");
			}
			if (targetNode == null && nodePortRelation[targetId] == null)
			{
				throw new NotSupportedException("Target node id " + targetId + " not declared in this document.");
			}
			bool portsDisabled = (context.GetDeserializationProperty<GraphItemTypes>(SerializationProperties.DisableItems) & GraphItemTypes.Port) == GraphItemTypes.Port;
			if (sourceNode != null && sourcePortId != null && !portsDisabled)
			{
				IDictionary<string, IPort> sourcePorts;
				portLookup.TryGetValue(sourceNode, out sourcePorts);
				if (sourcePorts == null || !sourcePorts.ContainsKey(sourcePortId))
				{
					throw new NotSupportedException("Source port id " + sourcePortId + " not declared for node " + sourceId);
				}
				sourcePort = sourcePorts[sourcePortId];
			}
			if (targetNode != null && targetPortId != null && !portsDisabled)
			{
				IDictionary<string, IPort> targetPorts;
				portLookup.TryGetValue(targetNode, out targetPorts);
				if (targetPorts == null || !targetPorts.ContainsKey(targetPortId))
				{
					throw new NotSupportedException("Target port id " + targetPortId + " not declared for node " + targetId);
				}
				targetPort = targetPorts[targetPortId];
			}
			// An end at an edge-reference node defers the whole edge, even when the other end is a
			// plain node.
			if (nodePortRelation[sourceId] != null || nodePortRelation[targetId] != null)
			{
				DeferEdge(element, edgeId, sourceId, targetId, sourcePortId, targetPortId);
				return;
			}
			CreationProperties args;
			IEdge edge = CreateEdge(context, element, edgeId, sourceNode, targetNode, sourcePort, targetPort, out args);
			CompleteEdge(context, edge, element, args);
		}

		/// <summary>
		/// Parses the earliest data, then creates the edge. When both ends are nodes, the nodes are
		/// passed; otherwise only the ports are passed, which for deferred edges sit on edges or on
		/// the placeholder. With an id, the edge is registered, its id is stored, and the ports
		/// that reference nodes defined for it are added.
		/// </summary>
		private IEdge CreateEdge(IParseContext context, XElement element, string edgeId, IPortOwner source, IPortOwner target, IPort sourcePort, IPort targetPort, out CreationProperties creationProperties)
		{
			ChildParseContext edgeContext = new ChildParseContext(context, null);
			edgeContext.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Edge);
			creationProperties = new CreationProperties();
			edgeContext.SetLookup<CreationProperties>(creationProperties);
			parseEvents.OnEdgeParsing(parseEvents, new ParseEventArgs(edgeContext, element));
			List<GraphMLItem> edgeData = items[KeyScope.Edge];
			ParseData(edgeContext, element, edgeData);
			IEdge edge;
			if (source is INode && target is INode)
			{
				edge = graphmlHandler.CreateEdge(edgeContext, (INode)source, sourcePort, (INode)target, targetPort);
			}
			else
			{
				edge = graphmlHandler.CreateEdge(edgeContext, null, sourcePort, null, targetPort);
			}
			if (edgeId != null)
			{
				edges[edgeId] = edge;
				GetIdAcceptor(context).StoreId(context, edge, edgeId);
				ParseReferencePorts(context, edgeId, edge);
			}
			return edge;
		}

		/// <summary>
		/// Keeps everything needed to create the edge later; creationProperties stays unset until
		/// then.
		/// </summary>
		private void DeferEdge(XElement element, string edgeId, string sourceId, string targetId, string sourcePortId, string targetPortId)
		{
			deferredEdgeStorage.Add(new DeferredEdge
			{
				edgeId = edgeId,
				sourceRef = sourceId,
				targetRef = targetId,
				sourcePortRef = sourcePortId,
				targetPortRef = targetPortId,
				element = element
			});
		}

		/// <summary>
		/// Adds the ports collected from reference nodes for this edge id to the edge, each parsed
		/// as a port child of that edge.
		/// </summary>
		private void ParseReferencePorts(IParseContext context, string edgeId, IEdge edge)
		{
			IList<XElement> definitions = portDefinitions[edgeId];
			if (definitions != null)
			{
				foreach (XElement portElement in definitions)
				{
					ChildParseContext portContext = new ChildParseContext(context, edge);
					portContext.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Edge);
					ParsePort(portContext, portElement);
				}
			}
		}

		/// <summary>
		/// Parses a port element for the owner current in the context; if the context carries a
		/// SimpleEdge as CurrentEdge, that edge is made current first. Earliest data is parsed
		/// before the port exists. The port comes from GetOrCreatePort, and the remaining stages
		/// run with the port current.
		/// </summary>
		protected virtual void ParsePort([NotNull] IParseContext context, [NotNull] XElement element)
		{
			IEnumerable<XAttribute> attributes = element.Attributes();
			SimpleEdge ownerEdge = context.GetDeserializationProperty<IEdge>(SerializationProperties.CurrentEdge) as SimpleEdge;
			if (ownerEdge != null)
			{
				context = new ChildParseContext(context, ownerEdge);
			}
			XAttribute nameAttribute = CompatibilityHelper.FindAttribute(attributes, "name");
			if (nameAttribute == null)
			{
				throw new IOException("Port name not defined!");
			}
			string name = nameAttribute.Value;
			ChildParseContext portContext = new ChildParseContext(context, null);
			portContext.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Port);
			CreationProperties creationProperties = new CreationProperties();
			portContext.SetLookup<CreationProperties>(creationProperties);
			parseEvents.OnPortParsing(parseEvents, new ParseEventArgs(portContext, element));
			List<GraphMLItem> portData = items[KeyScope.Port];
			ParseData(portContext, element, portData);
			// The owner is read from context, not from portContext, whose current item is null.
			IPort port = GetOrCreatePort(context, portContext, name);
			ChildParseContext childContext = new ChildParseContext(context, port);
			childContext.SetDeserializationProperty<KeyScope>(SerializationProperties.CurrentKeyScope, KeyScope.Port);
			childContext.SetLookup<CreationProperties>(creationProperties);
			ParseExtensibility(childContext, element, portData);
			ParseShared(childContext, element, portData);
			parseEvents.OnPortParsed(parseEvents, new ParseEventArgs(childContext, element));
		}

		/// <summary>
		/// Ports are unique per owner and name: a second port element with the same name on the
		/// same owner reuses the first port. A context without a current port owner throws
		/// NotSupportedException.
		/// </summary>
		private IPort GetOrCreatePort(IParseContext context, ChildParseContext portContext, string name)
		{
			IPortOwner owner = context.GetCurrent<IPortOwner>();
			if (owner == null)
			{
				throw new NotSupportedException("Ports as port children are not supported!");
			}
			IDictionary<string, IPort> ownerPorts;
			portLookup.TryGetValue(owner, out ownerPorts);
			if (ownerPorts == null)
			{
				ownerPorts = new Dictionary<string, IPort>();
				portLookup[owner] = ownerPorts;
			}
			IPort port;
			ownerPorts.TryGetValue(name, out port);
			if (port == null)
			{
				port = graphmlHandler.AddPort(portContext, owner);
				GetIdAcceptor(context).StoreId(context, port, name);
				ownerPorts[name] = port;
			}
			return port;
		}

		/// <summary>
		/// Direct child elements with the given local name in the document's core namespace, typed
		/// as XNode.
		/// </summary>
		private static IEnumerable<XNode> QueryChildren(XElement element, QueryType queryType, [NotNull] IParseContext context)
		{
			string ns = context.GetDeserializationProperty<string>(CoreGraphMLNameSpace);
			switch (queryType)
			{
				case QueryType.Key:
					return new CastingEnumerable<XElement, XNode>(element.Elements(XName.Get("key", ns)));
				case QueryType.Graph:
					return new CastingEnumerable<XElement, XNode>(element.Elements(XName.Get("graph", ns)));
				case QueryType.Node:
					return new CastingEnumerable<XElement, XNode>(element.Elements(XName.Get("node", ns)));
				case QueryType.Port:
					return new CastingEnumerable<XElement, XNode>(element.Elements(XName.Get("port", ns)));
				case QueryType.Edge:
					return new CastingEnumerable<XElement, XNode>(element.Elements(XName.Get("edge", ns)));
			}
			throw new ArgumentOutOfRangeException("queryType");
		}

		/// <summary>
		/// First direct data child whose key attribute equals the key id, or null.
		/// </summary>
		private static XElement FindData(XElement element, string keyId, [NotNull] IParseContext context)
		{
			string ns = context.GetDeserializationProperty<string>(CoreGraphMLNameSpace);
			XName dataName = XName.Get("data", ns);
			return element.Elements(dataName).FirstOrDefault(data => data.Attribute("key").Value == keyId);
		}

		/// <summary>
		/// Edge whose creation waits for CreateDeferredEdges. The ref fields hold the raw source,
		/// target and port attribute values.
		/// </summary>
		private class DeferredEdge
		{
			public string sourceRef;
			public string targetRef;
			public string sourcePortRef;
			public string targetPortRef;
			public string edgeId;
			public XElement element;
			/// <summary>
			/// Set when the edge is created and used afterwards by CompleteEdge.
			/// </summary>
			public CreationProperties creationProperties;
		}

		/// <summary>
		/// One frame of NumberDepthFirst: the id being expanded, the follower under examination and
		/// its position in that id's follower list.
		/// </summary>
		private class StackEntry
		{
			public string id;
			public string successor;
			public int index;
		}

		/// <summary>
		/// Lets handlers look up items by GraphML id in the running parser's dictionaries. Unknown
		/// ids throw KeyNotFoundException from the dictionary indexers, and ResolveGraph ignores
		/// its id and returns the context graph.
		/// </summary>
		private class GraphElementResolver : IGraphElementResolver
		{
			private readonly GraphMLParser parser;

			public GraphElementResolver(GraphMLParser parser)
			{
				this.parser = parser;
			}

			public INode ResolveNode(IParseContext context, string id)
			{
				return parser.nodes[id];
			}

			public IGraph ResolveGraph(IParseContext context, string id)
			{
				return context.Graph;
			}

			public IPort ResolvePort(IParseContext context, string nodeId, string portId)
			{
				return parser.portLookup[ResolveNode(context, nodeId)][portId];
			}

			public IEdge ResolveEdge(IParseContext context, string id)
			{
				return parser.edges[id];
			}
		}

		/// <summary>
		/// One input handler bound to a key id, carrying the declaration index used to break ties
		/// when sorting.
		/// </summary>
		private sealed class GraphMLItem : IComparable
		{
			public IInputHandler Handler { get; private set; }

			public string KeyId { get; private set; }

			private int Index { get; set; }

			public GraphMLItem(IInputHandler handler, string keyId, int index)
			{
				Handler = handler;
				Index = index;
				KeyId = keyId;
			}

			/// <summary>
			/// Orders by handler precedence, then by index; for example, two items of equal
			/// precedence with indices 3 and 5 sort 3 first. Comparing with any other object type
			/// throws on the cast.
			/// </summary>
			public int CompareTo(object obj)
			{
				GraphMLItem other = (GraphMLItem)obj;
				if (Handler.GetPrecedence().Equals(other.Handler.GetPrecedence()))
				{
					return Index.CompareTo(other.Index);
				}
				return Handler.GetPrecedence().CompareTo(other.Handler.GetPrecedence());
			}
		}
	}
}
