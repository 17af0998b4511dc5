/*
 * Keeps a graph in memory. Nodes and edges sit in doubly linked lists whose links are stored in
 * the items themselves, and each edge is also threaded into its ports' incoming and outgoing
 * chains. ViewerModel's create, add, remove and set methods wire items into these lists and keep
 * the per-port and per-owner edge counts in step, while item setters report changes through the
 * Graph property. A lookup on an item is answered by a shortcut in the item, then through the
 * model by a Mapper for that item kind. Membership is decided by comparing an item's Model
 * reference with the owner of the list.
 */
namespace zxGs
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Reflection;

	/// <summary>
	/// Class that handles the internal representation of a graph.
	/// </summary>
	internal class ViewerModel : IGraphStructure
	{
		#region Fields

		/// <summary>
		/// Top-level node list. newNode and createPort hand its owner field, not this, to new
		/// items, so every item shares the owner chosen in the constructor.
		/// </summary>
		private readonly RootList<NodeImpl, zaldaNia.Graph.INode> rnodes;
		/// <summary>
		/// Top-level edge list; newEdge takes its owner the same way.
		/// </summary>
		private readonly RootList<EdgeImpl, IEdge> medges;
		/// <summary>
		/// One Mapper per item kind. Lookup sends each item to the Mapper of its kind, and
		/// RegisterDecorator and DetachDecorator edit them.
		/// </summary>
		private readonly Mapper nodeFactoryMapper;
		private readonly Mapper edgeFactoryMapper;
		private readonly Mapper portFactoryMapper;
		private readonly Mapper bendFactoryMapper;
		private readonly Mapper labelFactoryMapper;

		/// <summary>
		/// Process-wide flag, computed by the first constructor call and reused by every later
		/// instance; when it is true, the lists get a null owner.
		/// </summary>
		private static bool? s_license;
		/// <summary>
		/// Receives every change notification raised by items. It must be set before an owned
		/// item's layout, tag, text, size or location changes, because those paths call Graph
		/// without a null check.
		/// </summary>
		private IGraph graph;
		#endregion

		#region Properties

		public IGraph Graph
		{
			get
			{
				return graph;
			}
			set
			{
				graph = value;
			}
		}

		#endregion

		#region Constructor

		public ViewerModel()
		{
			// The checks run only while the flag has no value, so they run once per process and
			// later instances skip straight to choosing the owner.
			if (!s_license.HasValue)
			{
				try
				{
					if (LicenseHelper.IsLicenseConfigured())
					{
						// Validate may throw LicenseException, which the catch below turns into a
						// true flag.
						License license = LicenseManager.Validate(typeof (zaldaNia.Controls.CanvasControl), this);
						if (license != null)
						{
							// True only when the status is Evaluation and the license reports
							// itself as not valid; the cast through object reaches
							// ILicenseValidity.
							s_license = LicenseHelper.GetLicenseInfo(license.LicenseKey).GetStatus() == LicenseHelper.LicenseStatus.Evaluation
								&& !((ILicenseValidity) (object) license).IsValid();
						}
						else
						{
							// A null license from Validate sets the flag to true.
							LicenseHelper.GetLicenseInfo(null);
							s_license = true;
						}
					}
					else
					{
						// With nothing configured, the flag is true only for Evaluation status
						// outside design time.
						s_license = LicenseHelper.GetLicenseInfo(null).GetStatus() == LicenseHelper.LicenseStatus.Evaluation
							&& LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime;
					}
				}
				catch (LicenseException)
				{
					LicenseHelper.GetLicenseInfo(null);
					s_license = true;
				}
			}
			// With the flag set, owner is null. Every list and every new item then carries a null
			// model, RootList.Add on an empty list returns without linking, and so Nodes and Edges
			// stay empty.
			ViewerModel owner = s_license.Value ? null : this;

			rnodes = new RootList<NodeImpl, zaldaNia.Graph.INode>(owner);
			medges = new RootList<EdgeImpl, IEdge>(owner);

			nodeFactoryMapper = new Mapper();
			edgeFactoryMapper = new Mapper();
			portFactoryMapper = new Mapper();
			bendFactoryMapper = new Mapper();
			labelFactoryMapper = new Mapper();

			// Each of the five kinds gets an InternalLookupLink, which answers from the item's own
			// IInternalLookup, and then a decorator for that kind, in this registration order.
			RegisterDecorator(typeof (zaldaNia.Graph.INode), new InternalLookupLink());
			RegisterDecorator(typeof (zaldaNia.Graph.INode), new NodeLookupDecorator());

			RegisterDecorator(typeof (IEdge), new InternalLookupLink());
			RegisterDecorator(typeof (IEdge), new EdgeLookupDecorator());

			RegisterDecorator(typeof (IBend), new InternalLookupLink());
			RegisterDecorator(typeof (IBend), new BendLookupDecorator());

			RegisterDecorator(typeof (ILabel), new InternalLookupLink());
			RegisterDecorator(typeof (ILabel), new LabelLookupDecorator());

			RegisterDecorator(typeof (IPort), new InternalLookupLink());
			RegisterDecorator(typeof (IPort), new PortLookupDecorator());
		}
		#endregion

		#region Mapping Implementations

		/// <summary>
		/// True for the five kinds that have a Mapper. It compares exact Type objects, so a derived
		/// interface or a concrete class returns false.
		/// </summary>
		public bool IsMappedType(Type type)
		{
			if (type == typeof (zaldaNia.Graph.INode))
				return true;
			if (type == typeof (IEdge))
				return true;
			if (type == typeof (IBend))
				return true;
			if (type == typeof (IPort))
				return true;
			if (type == typeof (ILabel))
				return true;
			return false;
		}

		/// <summary>
		/// The type must be one of the five mapped interfaces exactly; any other type throws
		/// ArgumentException.
		/// </summary>
		public void RegisterDecorator(Type ownerClass, ILookupChainLink decorator)
		{
			if (ownerClass == typeof (zaldaNia.Graph.INode))
				nodeFactoryMapper.Add(decorator);
			else if (ownerClass == typeof (IEdge))
				edgeFactoryMapper.Add(decorator);
			else if (ownerClass == typeof (IBend))
				bendFactoryMapper.Add(decorator);
			else if (ownerClass == typeof (IPort))
				portFactoryMapper.Add(decorator);
			else if (ownerClass == typeof (ILabel))
				labelFactoryMapper.Add(decorator);
			else
				throw new ArgumentException("Cannot decorate type " + ownerClass);
		}

		/// <summary>
		/// Works like RegisterDecorator, except that an unmapped type is ignored instead of
		/// throwing.
		/// </summary>
		public void DetachDecorator(Type ownerClass, ILookupChainLink decorator)
		{
			if (ownerClass == typeof (zaldaNia.Graph.INode))
				nodeFactoryMapper.Remove(decorator);
			else if (ownerClass == typeof (IEdge))
				edgeFactoryMapper.Remove(decorator);
			else if (ownerClass == typeof (IBend))
				bendFactoryMapper.Remove(decorator);
			else if (ownerClass == typeof (IPort))
				portFactoryMapper.Remove(decorator);
			else if (ownerClass == typeof (ILabel))
				labelFactoryMapper.Remove(decorator);
		}

		#endregion

		#region Other Operations Implementations

		/// <summary>
		/// Returns the node list itself rather than a copy. Enumerating it while nodes are added or
		/// removed makes the list's enumerator throw.
		/// </summary>
		public zaldaNia.Utils.IListEnumerable<zaldaNia.Graph.INode> Nodes
		{
			get
			{
				return rnodes;
			}
		}

		public zaldaNia.Utils.IListEnumerable<IEdge> Edges
		{
			get
			{
				return medges;
			}
		}

		/// <summary>
		/// Creates a detached node that carries the list owner as its model; it appears in Nodes
		/// only after addNode.
		/// </summary>
		public zaldaNia.Graph.INode newNode()
		{
			return new NodeImpl(rnodes.owner);
		}

		/// <summary>
		/// Inserts before the peer when the peer is in this model; otherwise the node is appended.
		/// See RootList.Insert.
		/// </summary>
		public void addNode(zaldaNia.Graph.INode node, zaldaNia.Graph.INode before)
		{
			rnodes.Insert(node, before);
		}

		public IEdge newEdge()
		{
			return new EdgeImpl(medges.owner);
		}

		/// <summary>
		/// Links the edge into the global edge list first, then into the source port's outgoing
		/// chain and the target port's incoming chain. Both ports must already have an owner
		/// through addPort, because the port methods update the owner's counts. The edge must have
		/// no ports yet, or those methods throw. A beforeAt value that is not an EdgeImpl becomes
		/// null, and the edge is then appended at that port.
		/// </summary>
		public void addEdge(IEdge edge, IEdge before, IPort sourcePort, IEdge beforeAtSource, IPort targetPort, IEdge beforeAtTarget)
		{
			medges.Insert(edge, before);
			EdgeImpl edgeImpl = (EdgeImpl) edge;
			((PortImpl) sourcePort).InsertOutgoing(edgeImpl, beforeAtSource as EdgeImpl);
			((PortImpl) targetPort).InsertIncoming(edgeImpl, beforeAtTarget as EdgeImpl);
		}

		/// <summary>
		/// Only unlinks the node from the node list; its ports, its labels and any attached edges
		/// are left as they are.
		/// </summary>
		public void removeNode(zaldaNia.Graph.INode node)
		{
			rnodes.Remove(node);
		}

		/// <summary>
		/// Detaches the edge from both port chains before unlinking it from the edge list. Each
		/// port method throws unless the edge is still attached to that exact port.
		/// </summary>
		public void removeEdge(IEdge edge)
		{
			EdgeImpl e = (EdgeImpl) edge;
			((PortImpl) edge.SourcePort).RemoveOutgoing(e);
			((PortImpl) edge.TargetPort).RemoveIncoming(e);
			medges.Remove(edge);
		}

		/// <summary>
		/// Returns a live view over the port's chains, not a snapshot. An AdjacencyTypes value
		/// other than the three handled here yields the shared empty list.
		/// </summary>
		public zaldaNia.Utils.IListEnumerable<IEdge> getEdges(IPort port, AdjacencyTypes type)
		{
			if (type == AdjacencyTypes.Incoming)
			{
				return new PortIncomingEdges((PortImpl) port);
			}
			else if (type == AdjacencyTypes.Outgoing)
			{
				return new PortOutgoingEdges((PortImpl) port);
			}
			else if (type == AdjacencyTypes.All)
			{
				return new PortAllEdges((PortImpl) port);
			}
			return EmptyListEnumerable<IEdge>.Instance;
		}

		/// <summary>
		/// Any owner that is not a PortOwnerImpl gets the empty list. For other owners the views
		/// cover all of the owner's ports in port order.
		/// </summary>
		public zaldaNia.Utils.IListEnumerable<IEdge> getEdges(IPortOwner owner, AdjacencyTypes type)
		{
			PortOwnerImpl ownerImpl = owner as PortOwnerImpl;
			if (ownerImpl != null)
			{
				if (type == AdjacencyTypes.Incoming)
				{
					return new OwnerIncomingEdges(ownerImpl);
				}
				else if (type == AdjacencyTypes.Outgoing)
				{
					return new OwnerOutgoingEdges(ownerImpl);
				}
				else if (type == AdjacencyTypes.All)
				{
					return new OwnerAllEdges(ownerImpl);
				}
			}
			return EmptyListEnumerable<IEdge>.Instance;
		}

		/// <summary>
		/// The style setters write the field directly and raise no change notification.
		/// </summary>
		public void setStyle(zaldaNia.Graph.INode node, INodeStyle style)
		{
			((NodeImpl) node).style = style;
		}

		public void setStyle(IPort port, IPortStyle style)
		{
			((PortImpl) port).style = style;
		}

		public void setStyle(IEdge edge, IEdgeStyle style)
		{
			((EdgeImpl) edge).style = style;
		}

		public void setStyle(ILabel label, ILabelStyle style)
		{
			((LabelImpl) label).style = style;
		}

		/// <summary>
		/// The port has no owner until addPort, so setting its location parameter here raises no
		/// notification.
		/// </summary>
		public IPort createPort(IPortOwner owner, IPortLocationModelParameter locationParameter)
		{
			PortImpl portImpl = new PortImpl(rnodes.owner);
			portImpl.LocationParameter = locationParameter;
			return portImpl;
		}

		/// <summary>
		/// Besides linking the port, adds the port's existing edge counts to the owner's totals,
		/// which keeps the owner's counts equal to the sums over its ports. Example: adding a port
		/// that already holds 2 incoming edges to a node with 3 makes the node's incoming count 5.
		/// </summary>
		public void addPort(IPortOwner owner, IPort port, IPort before)
		{
			PortImpl portImpl = (PortImpl) port;
			PortOwnerImpl ownerImpl = (PortOwnerImpl) owner;
			ownerImpl.PortList.Insert(portImpl, before);
			portImpl.owner = ownerImpl;
			ownerImpl.incomingCount += portImpl.incomingCount;
			ownerImpl.outgoingCount += portImpl.outgoingCount;
		}

		/// <summary>
		/// Reverses addPort: unlinks the port, clears its owner and subtracts its counts. The
		/// port's edges stay threaded to the port.
		/// </summary>
		public void removePort(IPort port)
		{
			PortOwnerImpl ownerImpl = (PortOwnerImpl) port.Owner;
			ownerImpl.PortList.Remove(port);
			PortImpl portImpl = (PortImpl) port;
			portImpl.owner = null;
			ownerImpl.incomingCount = ownerImpl.incomingCount - portImpl.incomingCount;
			ownerImpl.outgoingCount = ownerImpl.outgoingCount - portImpl.outgoingCount;
		}

		/// <summary>
		/// Only items that implement the private IInternalLookup, which means items of this model's
		/// own nested classes, can be contained; anything else returns false before the kind tests
		/// run.
		/// </summary>
		public bool contains(IModelItem item)
		{
			if (!(item is IInternalLookup))
			{
				return false;
			}
			if (item is zaldaNia.Graph.INode)
			{
				return containsNode((zaldaNia.Graph.INode) item);
			}
			if (item is IEdge)
			{
				return containsEdge((IEdge) item);
			}
			if (item is IBend)
			{
				return containsBend((IBend) item);
			}
			if (item is IPort)
			{
				return containsPort((IPort) item);
			}
			if (item is ILabel)
			{
				return containsLabel((ILabel) item);
			}
			return false;
		}

		/// <summary>
		/// Membership is a reference comparison between the node's Model and the list owner, so it
		/// takes constant time and does not walk the list.
		/// </summary>
		public bool containsNode(zaldaNia.Graph.INode node)
		{
			return rnodes.Contains(node);
		}

		public bool containsEdge(IEdge edge)
		{
			return medges.Contains(edge);
		}

		/// <summary>
		/// A port counts only if its owner is contained too. The recursive contains call lets this
		/// check work for ports on edges as well as on nodes.
		/// </summary>
		public bool containsPort(IPort port)
		{
			PortImpl portImpl = port as PortImpl;
			if (portImpl != null && portImpl.Owner != null && contains(portImpl.Owner))
			{
				return ((PortOwnerImpl) portImpl.Owner).PortList.Contains(port);
			}
			return false;
		}

		/// <summary>
		/// A bend counts only if its edge is in the model and the bend is stamped as a member of
		/// that edge's bend list.
		/// </summary>
		public bool containsBend(IBend bend)
		{
			BendImpl bendImpl = bend as BendImpl;
			if (bendImpl != null && bendImpl.Owner != null && containsEdge(bendImpl.Owner))
			{
				return ((EdgeImpl) bendImpl.Owner).bends.Contains(bend);
			}
			return false;
		}

		/// <summary>
		/// Dispatches on the kind of owner. A label counts only when its owner is in the model,
		/// which for a port also means the port's own owner, and when the label is in that owner's
		/// label list. A label without an owner falls through to false.
		/// </summary>
		public bool containsLabel(ILabel label)
		{
			LabelImpl labelImpl = label as LabelImpl;
			if (labelImpl == null)
			{
				return false;
			}
			ILabelOwner owner = labelImpl.Owner;
			if (owner is IEdge)
			{
				return containsEdge((IEdge) owner) && ((LabelOwnerImpl) owner).labels.Contains(label);
			}
			if (owner is zaldaNia.Graph.INode)
			{
				return containsNode((zaldaNia.Graph.INode) owner) && ((LabelOwnerImpl) owner).labels.Contains(label);
			}
			if (owner is IPort)
			{
				return containsPort((IPort) owner) && ((LabelOwnerImpl) owner).labels.Contains(label);
			}
			return false;
		}

		/// <summary>
		/// Returns a detached bend with neither model nor owner; addBend sets both.
		/// </summary>
		public IBend createBend(IEdge owner)
		{
			return new BendImpl();
		}

		public void addBend(IEdge edge, IBend before, IBend bend)
		{
			EdgeImpl edgeImpl = (EdgeImpl) edge;
			BendImpl bendImpl = (BendImpl) bend;
			// The bend list's Insert stamps the bend with the list's model. Setting the owner
			// field next enables the bend's notifications, which need both values.
			edgeImpl.bends.Insert(bend, before);
			bendImpl.owner = edgeImpl;
		}

		public void removeBend(IBend bend)
		{
			((EdgeImpl) bend.Owner).bends.Remove(bend);
			((BendImpl) bend).owner = null;
		}

		public ILabel createLabel(ILabelOwner owner, ILabelModelParameter layoutParameter)
		{
			// A new label starts with empty text and a preferred size of 30 by 30. Its layout is a
			// mutable oriented rectangle, which the Layout getter reshapes whenever a layout
			// parameter is set. The model is set at once, but notifications wait until the label
			// has an owner.
			return new LabelImpl("", 30.0, 30.0, new MutableOrientedRectangle(0.0, 0.0, 30.0, 30.0, 0.0, -1.0))
			{
				layoutParameter = layoutParameter,
				model = this
			};
		}

		public void addLabel(ILabelOwner owner, ILabel label, ILabel before)
		{
			LabelImpl labelImpl = (LabelImpl) label;
			LabelOwnerImpl labelOwnerImpl = (LabelOwnerImpl) owner;
			// Linking through the label list stamps the label with the list owner. The owner field
			// set next enables tag, size and text notifications.
			labelOwnerImpl.labels.Insert(labelImpl, before);
			labelImpl.owner = labelOwnerImpl;
		}

		/// <summary>
		/// Reverses addLabel; afterwards the label is ownerless and raises no notifications.
		/// </summary>
		public void removeLabel(ILabel label)
		{
			((LabelOwnerImpl) label.Owner).labels.Remove(label);
			((LabelImpl) label).owner = null;
		}

		/// <exception cref="System.ArgumentNullException">if the text is null</exception>
		public void setText(ILabel label, String value)
		{
			// Null text is rejected before any cast. An ownerless label takes the text silently.
			// An owned label raises OnLabelTextChanged with the previous text, and only when the
			// value differs by string equality.
			if (value == null)
			{
				throw new System.ArgumentNullException();
			}
			LabelImpl labelImpl = (LabelImpl) label;
			if (label.Owner == null)
			{
				labelImpl.text = value;
				return;
			}
			string oldText = labelImpl.text;
			if (!Equals(oldText, value))
			{
				labelImpl.text = value;
				Graph.OnLabelTextChanged(label, oldText);
			}
		}

		public void setLayoutParameter(ILabel label, ILabelModelParameter layoutParameter)
		{
			((LabelImpl) label).layoutParameter = layoutParameter;
		}

		/// <summary>
		/// SetSize raises at most one size notification for both dimensions together.
		/// </summary>
		public void setSize(ILabel label, zaldaNia.Geometry.SizeD size)
		{
			((LabelImpl) label).SetSize(size.Width, size.Height);
		}

		public void setLocationParameter(IPort port, IPortLocationModelParameter locationParameter)
		{
			((PortImpl) port).LocationParameter = locationParameter;
		}

		public void setLocation(IBend bend, double x, double y)
		{
			((BendImpl) bend).SetLocation(x, y);
		}

		/// <summary>
		/// Moves the edge only at the ends whose port changed, comparing ports by reference. The
		/// removal must come first, because it clears sourcePort or targetPort and AddOutgoing and
		/// AddIncoming throw while that field is set. The edge is appended to the new port's chain,
		/// so its old position is not kept.
		/// </summary>
		public void setPorts(IEdge edge, IPort sourcePort, IPort targetPort)
		{
			EdgeImpl edgeImpl = (EdgeImpl) edge;
			PortImpl oldSourcePortImpl = edgeImpl.sourcePort;
			PortImpl oldTargetPortImpl = edgeImpl.targetPort;
			if (oldSourcePortImpl != sourcePort)
			{
				oldSourcePortImpl.RemoveOutgoing(edgeImpl);
				((PortImpl) sourcePort).AddOutgoing(edgeImpl);
			}
			if (oldTargetPortImpl != targetPort)
			{
				oldTargetPortImpl.RemoveIncoming(edgeImpl);
				((PortImpl) targetPort).AddIncoming(edgeImpl);
			}
		}

		/// <summary>
		/// Routes an item's lookup to the Mapper of its kind by testing its runtime interfaces; an
		/// item of none of the five kinds yields null.
		/// </summary>
		protected virtual object Lookup(IModelItem item, Type type)
		{
			if (item is zaldaNia.Graph.INode)
			{
				return nodeFactoryMapper.Lookup(item, type);
			}
			if (item is IEdge)
			{
				return edgeFactoryMapper.Lookup(item, type);
			}
			if (item is ILabel)
			{
				return labelFactoryMapper.Lookup(item, type);
			}
			if (item is IBend)
			{
				return bendFactoryMapper.Lookup(item, type);
			}
			if (item is IPort)
			{
				return portFactoryMapper.Lookup(item, type);
			}
			return null;
		}

		#endregion

		#region implementations

		/// <summary>
		/// Implementation of zaldaNia.Graph.INode.
		/// </summary>
		internal sealed class NodeImpl : PortOwnerImpl, zaldaNia.Graph.INode, IPortOwner, IModelItem, ILookup, ITagOwner, ILabelOwner, IInternalLookup
		{
			#region Fields

			/// <summary>
			/// Holder of extra per-node data; the model only stores it and never reads it.
			/// </summary>
			internal NodeData auxiliaryData;
			internal INodeStyle style;
			/// <summary>
			/// The same instance lives as long as the node, and Layout returns it, so writes
			/// through IMutableRectangle change the node directly.
			/// </summary>
			private readonly NodeLayout layout;
			#endregion

			#region Constructor

			public NodeImpl(ViewerModel model) : base(model)
			{
				layout = new NodeLayout(this);
			}

			#endregion

			#region Methods & Properties

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IRectangle Layout
			{
				get
				{
					return layout;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public INodeStyle Style
			{
				get
				{
					return style;
				}
			}

			/// <summary>
			/// Implements service lookup.
			/// </summary>
			public override Object Lookup(Type type)
			{
				// The style answer never reaches the decorators. When the node has a model, every
				// other type goes through the model's node Mapper; a node without a model answers
				// from its own table.
				if (type == typeof (INodeStyle))
				{
					return style;
				}
				if (model != null)
				{
					return model.Lookup(this, type);
				}
				return ((IInternalLookup) this).Lookup(type);
			}

			/// <summary>
			/// The tests run in order: style, tag owner, any type the node itself implements, then
			/// any type the layout implements. Because the node is tested first, a type that both
			/// implement resolves to the node.
			/// </summary>
			Object IInternalLookup.Lookup(Type type)
			{
				if (type == typeof (INodeStyle))
				{
					return style;
				}
				if (type == typeof (ITagOwner))
				{
					return this;
				}
				if (type.IsInstanceOfType(this))
				{
					return this;
				}
				if (type.IsInstanceOfType(layout))
				{
					return layout;
				}
				return null;
			}

			/// <summary>
			/// Writes all four values and then raises a single notification carrying the old ones,
			/// so listeners see one consistent change. Example: a move from (0,0) to (10,0) at 30
			/// by 30 raises one event with oldX 0. Nothing is raised when no value changed or the
			/// node has no model.
			/// </summary>
			internal void SetLayout(double x, double y, double width, double height)
			{
				double oldX = layout.x;
				double oldY = layout.y;
				double oldWidth = layout.width;
				double oldHeight = layout.height;
				layout.x = x;
				layout.y = y;
				layout.width = width;
				layout.height = height;
				if (model != null && (oldX != x || oldY != y || oldWidth != width || oldHeight != height))
				{
					model.Graph.OnNodeLayoutChanged(this, oldX, oldY, oldWidth, oldHeight);
				}
			}

			/// <summary>
			/// With no labels, shows the layout numbers; otherwise the base class shows the first
			/// label's text.
			/// </summary>
			public override String ToString()
			{
				if (Labels.Count <= 0)
				{
					return "INode [" + layout.x + ", " + layout.y + ", " + layout.width + ", " + layout.height + "]";
				}
				return base.ToString();
			}

			protected override void OnTagChanged(Object oldTag)
			{
				if (model != null)
				{
					model.Graph.OnNodeTagChanged(this, oldTag);
				}
			}

			#endregion

			#region Components

			/// <summary>
			/// Implements the layout of a node.
			/// </summary>
			private sealed class NodeLayout : IMutableRectangle, ISize, IMutableSize, IMutablePoint, IPoint, IRectangle
			{
				/// <summary>
				/// Raw fields that SetLayout writes without notifying; the properties below are the
				/// path that does notify.
				/// </summary>
				internal double x;
				internal double y;
				internal double height;
				internal double width;
				private readonly NodeImpl owner;

				public NodeLayout(NodeImpl owner)
				{
					this.owner = owner;
				}

				/// <summary>
				/// Each setter notifies only when its value differs. It passes the old value for
				/// its own dimension and the current values of the other three.
				/// </summary>
				public double Width
				{
					get { return width; }
					set
					{
						double oldWidth = width;
						if (oldWidth != value)
						{
							width = value;
							if (owner.model != null)
							{
								owner.model.Graph.OnNodeLayoutChanged(owner, x, y, oldWidth, height);
							}
						}
					}
				}

				public double Height
				{
					get { return height; }
					set
					{
						double oldHeight = height;
						if (oldHeight != value)
						{
							height = value;
							if (owner.model != null)
							{
								owner.model.Graph.OnNodeLayoutChanged(owner, x, y, width, oldHeight);
							}
						}
					}
				}

				public double X
				{
					get { return x; }
					set
					{
						double oldX = x;
						if (oldX != value)
						{
							x = value;
							if (owner.model != null)
							{
								owner.model.Graph.OnNodeLayoutChanged(owner, oldX, y, width, height);
							}
						}
					}
				}

				public double Y
				{
					get { return y; }
					set
					{
						double oldY = y;
						if (oldY != value)
						{
							y = value;
							if (owner.model != null)
							{
								owner.model.Graph.OnNodeLayoutChanged(owner, x, oldY, width, height);
							}
						}
					}
				}

				public override String ToString()
				{
					return x + ", " + y + "; " + width + " x " + height;
				}
			}

			#endregion
		}

		/// <summary>
		/// Plain data holder with five node references, two integers and a flag; it has no
		/// behaviour.
		/// </summary>
		internal sealed class NodeData
		{
			internal NodeImpl nodeA;
			internal NodeImpl nodeB;
			internal NodeImpl nodeC;
			internal NodeImpl nodeD;
			internal NodeImpl nodeE;
			internal int valueA;
			internal bool flag;
			internal int valueB;

			public NodeData()
			{
			}
		}

		/// <summary>
		/// Doubly linked list of model items that belong to this model.
		/// </summary>
		internal sealed class RootList<TItem, TInterface> : zaldaNia.Utils.IListEnumerable<TInterface>, IEnumerable<TInterface>, IEnumerable, ICollection<TInterface>
			where TItem : class, TInterface, IListItem
			where TInterface : class
		{
			#region Fields

			/// <summary>
			/// The ends of the chain. The links live in the items through IListItem, so an item can
			/// sit in only one such list at a time.
			/// </summary>
			private IListItem first;
			private IListItem last;
			private int size;
			/// <summary>
			/// The model stamped into each linked item. Contains compares against it, and unlinking
			/// sets the item's Model back to null.
			/// </summary>
			internal readonly ViewerModel owner;
			/// <summary>
			/// Bumped by every structural change so that live enumerators can detect modification.
			/// </summary>
			internal int modCount;
			#endregion

			#region Constructor

			public RootList(ViewerModel owner)
			{
				this.owner = owner;
			}
			#endregion

			#region Methods & Properties

			/// <summary>
			/// Appends at the tail and stamps the owner into the item. With a null owner the item
			/// is stamped with null, and on an empty list Add then returns before linking or
			/// counting.
			/// </summary>
			public void Add(TInterface e)
			{
				TItem item = (TItem) e;
				item.Previous = last;
				item.Next = null;
				item.Model = owner;
				if (last == null)
				{
					if (item.Model == null)
					{
						return;
					}
					last = first = item;
				}
				else
				{
					last.Next = item;
					last = item;
				}
				modCount++;
				size++;
			}

			/// <summary>
			/// Inserts o before peer. A null peer, or one not stamped with this owner, makes it
			/// append instead, and a peer at the head goes through Insert(0, o). Otherwise the item
			/// is spliced between the peer and its predecessor.
			/// </summary>
			public void Insert(TInterface o, TInterface peer)
			{
				TItem item = (TItem) o;
				if (!Contains(peer) || peer == null)
				{
					Add(o);
					return;
				}
				TItem peeritem = (TItem) peer;
				if (peeritem.Previous == null)
				{
					Insert(0, o);
					return;
				}
				IListItem before = peeritem.Previous;
				item.Next = peeritem;
				item.Previous = before;
				before.Next = item;
				peeritem.Previous = item;
				item.Model = owner;
				modCount++;
				size++;
			}

			/// <summary>
			/// Positional insert. Index 0 prepends, an index below size walks from the head to the
			/// item at that index and splices in before it, and any larger index appends. Example:
			/// with size 3, i = 2 walks two steps and the new item becomes the third.
			/// </summary>
			public void Insert(int i, TInterface o)
			{
				TItem item = (TItem) o;
				if (i == 0)
				{
					item.Next = first;
					item.Previous = null;
					if (first == null)
					{
						last = first = item;
					}
					else
					{
						first.Previous = item;
						first = item;
					}
				}
				else if (i < size)
				{
					IListItem where = first;
					while (i > 0)
					{
						where = where.Next;
						i--;
					}
					item.Next = where;
					item.Previous = where.Previous;
					item.Previous.Next = item;
					where.Previous = item;
				}
				else
				{
					item.Previous = last;
					item.Next = null;
					if (last == null)
					{
						first = last = item;
					}
					else
					{
						last.Next = item;
						last = item;
					}
				}
				item.Model = owner;
				modCount++;
				size++;
			}

			/// <summary>
			/// Clears each item's links and model before resetting the ends, so cleared items no
			/// longer count as contained.
			/// </summary>
			public void Clear()
			{
				IListItem item = first;
				while (item != null)
				{
					IListItem next = item.Next;
					item.Model = null;
					item.Previous = null;
					item.Next = null;
					item = next;
				}
				last = first = null;
				modCount++;
				size = 0;
			}

			/// <summary>
			/// Constant-time membership by Model reference. Items of other types, null included,
			/// give false. With a null owner, any IListItem whose Model is null counts as
			/// contained.
			/// </summary>
			public bool Contains(TInterface item)
			{
				return item is IListItem && ((IListItem) item).Model == owner;
			}

			/// <summary>
			/// Copies in chain order starting at arrayIndex; the array needs room for Count items
			/// from that index.
			/// </summary>
			public void CopyTo(TInterface[] array, int arrayIndex)
			{
				IListItem item = first;
				while (item != null)
				{
					array.SetValue((TInterface) (object) item, arrayIndex);
					item = item.Next;
					arrayIndex++;
				}
			}

			/// <summary>
			/// Throws ArgumentException for an item not stamped with this owner, so a second
			/// removal of the same item fails. Otherwise it unlinks the item, clears its links and
			/// model, and returns true.
			/// </summary>
			public bool Remove(TInterface item)
			{
				IListItem listItem = (IListItem) item;
				if (listItem.Model != owner)
				{
					throw new ArgumentException();
				}
				IListItem previous = listItem.Previous;
				if (previous != null)
				{
					previous.Next = listItem.Next;
				}
				else
				{
					first = listItem.Next;
				}
				IListItem next = listItem.Next;
				if (next != null)
				{
					next.Previous = listItem.Previous;
				}
				else
				{
					// Removing the tail moves last back to the predecessor, which is null when the
					// list becomes empty.
					last = listItem.Previous;
				}
				listItem.Model = null;
				listItem.Previous = null;
				listItem.Next = null;
				size--;
				modCount++;
				return true;
			}

			public int Count
			{
				get
				{
					return size;
				}
			}

			/// <summary>
			/// Walks from whichever end is nearer. Example: with size 10, i = 7 is past size/2 = 5,
			/// so the walk starts at last and steps back 10 - 7 - 1 = 2 times.
			/// </summary>
			public TInterface this[int i]
			{
				get
				{
					if (i < 0 || i >= size)
					{
						throw new ArgumentOutOfRangeException("i", i, "Index out of range");
					}
					IListItem entry;
					if (i <= size / 2)
					{
						entry = first;
						while (i > 0)
						{
							entry = entry.Next;
							i--;
						}
					}
					else
					{
						entry = last;
						i = size - i - 1;
						while (i > 0)
						{
							entry = entry.Previous;
							i--;
						}
					}
					return (TInterface) (object) entry;
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return false;
				}
			}

			public IEnumerator<TInterface> GetEnumerator()
			{
				return new InternalEnumerator(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			/// <summary>
			/// Gives the same item as the indexer, but always walks from the head and throws
			/// IndexOutOfRangeException instead.
			/// </summary>
			public TInterface GetAt(int index)
			{
				if (index < 0 || index >= size)
				{
					throw new IndexOutOfRangeException();
				}
				TItem entry = (TItem) first;
				while (index > 0)
				{
					index--;
					entry = (TItem) entry.Next;
				}
				return entry;
			}
			#endregion

			#region Inner Classes

			/// <summary>
			/// Captures modCount once. Any Add, Insert, Remove or Clear afterwards makes MoveNext
			/// throw, and Reset does not refresh the captured count.
			/// </summary>
			private class InternalEnumerator : IEnumerator<TInterface>, IEnumerator, IDisposable
			{
				private readonly RootList<TItem, TInterface> rootList;
				private IListItem current;
				private readonly int expectedModCount;
				private bool firstElement = true;

				public InternalEnumerator(RootList<TItem, TInterface> rootList)
				{
					this.rootList = rootList;
					expectedModCount = rootList.modCount;
					Reset();
				}

				public TInterface Current
				{
					get
					{
						return (TInterface) (object) current;
					}
				}

				public void Dispose()
				{
					current = null;
				}

				public bool MoveNext()
				{
					if (rootList.modCount != expectedModCount)
					{
						throw new InvalidOperationException(
							"Collection has been modified since the creation of this enumerator.");
					}
					// Reset has already placed current on the head, so the first call only reports
					// whether a head exists.
					if (firstElement)
					{
						firstElement = false;
						return current != null;
					}
					if (current != null)
					{
						current = current.Next;
						return current != null;
					}
					return false;
				}

				public void Reset()
				{
					current = rootList.first;
					firstElement = true;
				}

				object IEnumerator.Current
				{
					get
					{
						return current;
					}
				}
			}

			#endregion
		}

		/// <summary>
		/// All incoming edges at the ports of a port owner.
		/// </summary>
		private sealed class OwnerIncomingEdges : zaldaNia.Utils.IListEnumerable<IEdge>, IEnumerable<IEdge>, IEnumerable
		{
			private readonly PortOwnerImpl owner;

			public OwnerIncomingEdges(PortOwnerImpl owner)
			{
				this.owner = owner;
			}

			public IEnumerator<IEdge> GetEnumerator()
			{
				return new Enumerator(owner);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			/// <summary>
			/// Reads the owner's running total, kept by the port methods and by addPort and
			/// removePort, instead of counting.
			/// </summary>
			public int Count
			{
				get
				{
					return owner.incomingCount;
				}
			}

			/// <summary>
			/// Maps a flat index onto the ports in order, subtracting each port's incoming count
			/// until the index fits. Example: with port A holding 2 and port B holding 3 incoming
			/// edges, i = 3 does not fit A and becomes 1, so B's chain is walked one step to its
			/// second edge.
			/// </summary>
			public IEdge this[int i]
			{
				get
				{
					if (i < 0 || i >= owner.incomingCount)
					{
						throw new ArgumentOutOfRangeException("i", i, "Index out of range.");
					}
					using (IEnumerator<IPort> ports = owner.PortList.GetEnumerator())
					{
						while (ports.MoveNext())
						{
							PortImpl port = (PortImpl) ports.Current;
							if (i < port.incomingCount)
							{
								EdgeImpl edge = port.firstIncoming;
								while (i > 0)
								{
									edge = edge.nextIncoming;
									i--;
								}
								return edge;
							}
							i -= port.incomingCount;
						}
					}
					// Reached only when the owner's total is larger than the sum over its ports.
					throw new InvalidOperationException();
				}
			}

			/// <summary>
			/// Chains per-port enumerators. Ports are walked through the owner's port list
			/// enumerator, so changing the port list during enumeration throws there.
			/// </summary>
			private sealed class Enumerator : IEnumerator<IEdge>, IEnumerator, IDisposable
			{
				private IncomingEdgeEnumerator current;
				private bool first;
				private readonly IEnumerator<IPort> ports;

				public Enumerator(IPortOwner owner)
				{
					ports = owner.Ports.GetEnumerator();
					Reset();
				}

				IEdge IEnumerator<IEdge>.Current
				{
					get
					{
						return current.Current;
					}
				}

				public void Dispose()
				{
					if (current != null)
					{
						current.Dispose();
						current = null;
					}
					ports.Dispose();
				}

				/// <summary>
				/// The first call skips the advance because there is no per-port enumerator yet.
				/// After that, the current port's chain is drained before the next port with
				/// incoming edges is taken.
				/// </summary>
				public bool MoveNext()
				{
					if (first)
					{
						first = false;
					}
					else if (current.MoveNext())
					{
						return true;
					}
					while (ports.MoveNext())
					{
						PortImpl port = (PortImpl) ports.Current;
						if (port.firstIncoming != null)
						{
							current = new IncomingEdgeEnumerator(port);
							if (current.MoveNext())
							{
								return true;
							}
						}
					}
					return false;
				}

				/// <summary>
				/// Rewinds the ports; the old per-port enumerator is ignored because the next call
				/// sees first and does not advance it.
				/// </summary>
				public void Reset()
				{
					first = true;
					ports.Reset();
				}

				public object Current
				{
					get
					{
						return current.Current;
					}
				}
			}
		}

		/// <summary>
		/// Enumerates the incoming edges of a port.
		/// </summary>
		private sealed class IncomingEdgeEnumerator : IEnumerator<IEdge>, IEnumerator, IDisposable
		{
			private EdgeImpl current;
			private readonly PortImpl port;
			private bool first = true;

			public IncomingEdgeEnumerator(PortImpl port)
			{
				this.port = port;
				Reset();
			}

			public IEdge Current
			{
				get
				{
					return current;
				}
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Follows the same first-call rule as the list enumerator. There is no modification
			/// check, so edges relinked during enumeration are not detected.
			/// </summary>
			public bool MoveNext()
			{
				if (first)
				{
					first = false;
				}
				else
				{
					if (current == null)
					{
						return false;
					}
					current = current.nextIncoming;
				}
				return current != null;
			}

			public void Reset()
			{
				first = true;
				// Reads the port's head at reset time, so a head inserted later is seen only after
				// another Reset.
				current = port.firstIncoming;
			}

			object IEnumerator.Current
			{
				get
				{
					return current;
				}
			}
		}

		/// <summary>
		/// Implementation of a port.
		/// </summary>
		[zaldaNia.GraphML.MarkupExtensionConverter(typeof (PortMarkupExtensionConverter))]
		internal sealed class PortImpl : LabelOwnerImpl, IPort, ILabelOwner, IModelItem, ILookup, ITagOwner, IInternalLookup
		{
			#region Fields

			internal IPortStyle style;
			/// <summary>
			/// Heads and tails of two edge chains threaded through EdgeImpl's link fields. The
			/// counts track the chain lengths and are mirrored into the owner's totals.
			/// </summary>
			internal EdgeImpl firstIncoming;
			internal EdgeImpl firstOutgoing;
			internal EdgeImpl lastIncoming;
			internal EdgeImpl lastOutgoing;
			internal int incomingCount;
			internal int outgoingCount;
			private IPortLocationModelParameter locationParameter;
			/// <summary>
			/// Set only by addPort and cleared by removePort; the edge methods dereference it to
			/// keep the owner's counts.
			/// </summary>
			internal PortOwnerImpl owner;
			#endregion

			#region constructor

			public PortImpl(ViewerModel model) : base(model)
			{
			}

			#endregion

			#region methods & properties

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IPortOwner Owner
			{
				get
				{
					return owner;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IPortStyle Style
			{
				get
				{
					return style;
				}
			}

			public IPortLocationModelParameter LocationParameter
			{
				get
				{
					return locationParameter;
				}
				internal set
				{
					// Notifies only when the reference changes, and then only when the port has
					// both an owner and a model.
					IPortLocationModelParameter oldParameter = locationParameter;
					if (oldParameter != value)
					{
						locationParameter = value;
						OnLocationParameterChanged(oldParameter);
					}
				}
			}

			/// <summary>
			/// Appends at the tail. An edge that already has a source port is rejected, which is
			/// why setPorts removes before it adds. The owner's count rises with the port's.
			/// </summary>
			internal void AddOutgoing(EdgeImpl edge)
			{
				if (edge.sourcePort != null)
				{
					throw new ArgumentException();
				}
				edge.sourcePort = this;
				owner.outgoingCount++;
				edge.previousOutgoing = lastOutgoing;
				edge.nextOutgoing = null;
				if (lastOutgoing == null)
				{
					firstOutgoing = edge;
				}
				else
				{
					lastOutgoing.nextOutgoing = edge;
				}
				lastOutgoing = edge;
				outgoingCount++;
			}

			/// <summary>
			/// Appends instead when before is null or not in the model. With a predecessor, the
			/// edge is spliced in between; without one, the edge becomes the new head ahead of the
			/// current first. The tail stays unchanged because before remains after the new edge.
			/// </summary>
			internal void InsertOutgoing(EdgeImpl edge, EdgeImpl before)
			{
				if (edge.sourcePort != null)
				{
					throw new ArgumentException();
				}
				if (before == null || !model.containsEdge(before))
				{
					AddOutgoing(edge);
					return;
				}
				EdgeImpl previous = before.previousOutgoing;
				edge.sourcePort = this;
				owner.outgoingCount++;
				if (previous != null)
				{
					edge.previousOutgoing = previous;
					edge.nextOutgoing = before;
					before.previousOutgoing = edge;
					previous.nextOutgoing = edge;
				}
				else
				{
					edge.previousOutgoing = null;
					edge.nextOutgoing = firstOutgoing;
					if (firstOutgoing != null)
					{
						firstOutgoing.previousOutgoing = edge;
					}
					firstOutgoing = edge;
				}
				outgoingCount++;
			}

			/// <summary>
			/// Incoming counterpart of AddOutgoing, using targetPort and the incoming links.
			/// </summary>
			internal void AddIncoming(EdgeImpl edge)
			{
				if (edge.targetPort != null)
				{
					throw new ArgumentException();
				}
				edge.targetPort = this;
				owner.incomingCount++;
				edge.previousIncoming = lastIncoming;
				edge.nextIncoming = null;
				if (lastIncoming == null)
				{
					firstIncoming = edge;
				}
				else
				{
					lastIncoming.nextIncoming = edge;
				}
				lastIncoming = edge;
				incomingCount++;
			}

			/// <summary>
			/// Incoming counterpart of InsertOutgoing.
			/// </summary>
			internal void InsertIncoming(EdgeImpl edge, EdgeImpl before)
			{
				if (edge.targetPort != null)
				{
					throw new ArgumentException();
				}
				if (before == null || !model.containsEdge(before))
				{
					AddIncoming(edge);
					return;
				}
				EdgeImpl previous = before.previousIncoming;
				edge.targetPort = this;
				owner.incomingCount++;
				if (previous != null)
				{
					edge.nextIncoming = before;
					edge.previousIncoming = previous;
					before.previousIncoming = edge;
					previous.nextIncoming = edge;
				}
				else
				{
					edge.previousIncoming = null;
					edge.nextIncoming = firstIncoming;
					if (firstIncoming != null)
					{
						firstIncoming.previousIncoming = edge;
					}
					firstIncoming = edge;
				}
				incomingCount++;
			}

			/// <summary>
			/// Only the edge's current source port may remove it. The neighbours are joined, and
			/// the head or tail moves when the edge sat at an end. The edge's own link fields are
			/// left as they were.
			/// </summary>
			internal void RemoveOutgoing(EdgeImpl edge)
			{
				if (edge.sourcePort != this)
				{
					throw new ArgumentException();
				}
				owner.outgoingCount--;
				edge.sourcePort = null;
				EdgeImpl previous = edge.previousOutgoing;
				if (previous != null)
				{
					previous.nextOutgoing = edge.nextOutgoing;
				}
				else
				{
					firstOutgoing = edge.nextOutgoing;
				}
				EdgeImpl next = edge.nextOutgoing;
				if (next != null)
				{
					next.previousOutgoing = edge.previousOutgoing;
				}
				else
				{
					lastOutgoing = edge.previousOutgoing;
				}
				outgoingCount--;
			}

			/// <summary>
			/// Incoming counterpart of RemoveOutgoing, guarded by targetPort.
			/// </summary>
			internal void RemoveIncoming(EdgeImpl edge)
			{
				if (edge.targetPort != this)
				{
					throw new ArgumentException();
				}
				owner.incomingCount--;
				edge.targetPort = null;
				EdgeImpl previous = edge.previousIncoming;
				if (previous != null)
				{
					previous.nextIncoming = edge.nextIncoming;
				}
				else
				{
					firstIncoming = edge.nextIncoming;
				}
				EdgeImpl next = edge.nextIncoming;
				if (next != null)
				{
					next.previousIncoming = edge.previousIncoming;
				}
				else
				{
					lastIncoming = edge.previousIncoming;
				}
				incomingCount--;
			}

			/// <summary>
			/// The style is answered directly. Other types go through the model only once the port
			/// is both owned and in a model, so a freshly created port answers from its own table.
			/// </summary>
			public override Object Lookup(Type type)
			{
				if (type == typeof (IPortStyle))
				{
					return style;
				}
				if (owner != null && model != null)
				{
					return model.Lookup(this, type);
				}
				return ((IInternalLookup) this).Lookup(type);
			}

			/// <summary>
			/// IMementoSupport yields a shared memento over the location parameter, and IPoint
			/// yields whatever PortExtensions.GetDynamicLocation returns for this port.
			/// </summary>
			Object IInternalLookup.Lookup(Type type)
			{
				if (type == typeof (IPortStyle))
				{
					return style;
				}
				if (type == typeof (ITagOwner))
				{
					return this;
				}
				if (type == typeof (IMementoSupport))
				{
					return LocationParameterMemento.Instance;
				}
				if (type == typeof (IPoint))
				{
					return PortExtensions.GetDynamicLocation(this);
				}
				return null;
			}

			/// <summary>
			/// Any exception while getting the location only drops that part, so ToString still
			/// works when the location cannot be evaluated.
			/// </summary>
			public override String ToString()
			{
				String str = "IPort [";
				try
				{
					str = str + "Location: " + PortExtensions.GetLocation(this).ToString() + "; ";
				}
				catch (Exception)
				{
				}
				return str + "Parameter: " + locationParameter + "; Owner: " + owner + "]";
			}

			protected override void OnTagChanged(Object oldTag)
			{
				if (owner != null && model != null)
				{
					model.Graph.OnPortTagChanged(this, oldTag);
				}
			}

			internal void OnLocationParameterChanged(IPortLocationModelParameter oldParameter)
			{
				if (owner != null && model != null)
				{
					model.Graph.OnPortLocationParameterChanged(this, oldParameter);
				}
			}

			/// <summary>
			/// Both coordinates ask the parameter's model for the whole location on each read;
			/// nothing is cached, and a null parameter cannot be read.
			/// </summary>
			public double LocationX
			{
				get
				{
					return locationParameter.Model.GetLocation(this, locationParameter).X;
				}
			}

			public double LocationY
			{
				get
				{
					return locationParameter.Model.GetLocation(this, locationParameter).Y;
				}
			}

			#endregion

			#region inner classes

			private class LocationParameterMemento : IMementoSupport
			{
				internal static readonly IMementoSupport Instance = new LocationParameterMemento();

				public LocationParameterMemento()
				{
				}

				/// <summary>
				/// The state is the parameter reference itself, with no copy.
				/// </summary>
				public object GetState(object subject)
				{
					return ((PortImpl) subject).locationParameter;
				}

				/// <summary>
				/// Writes the field directly, so unlike the setter it notifies even when the
				/// parameter is unchanged, still only for an owned port in a model.
				/// </summary>
				public void ApplyState(object subject, object state)
				{
					PortImpl port = (PortImpl) subject;
					IPortLocationModelParameter oldParameter = port.locationParameter;
					port.locationParameter = (IPortLocationModelParameter) state;
					port.OnLocationParameterChanged(oldParameter);
				}

				/// <summary>
				/// Uses object.Equals, so parameter types that override Equals compare by value.
				/// </summary>
				public bool StateEquals(object state1, object state2)
				{
					return Equals(state1, state2);
				}
			}

			#endregion
		}

		/// <summary>
		/// Implementation of an edge.
		/// </summary>
		internal sealed class EdgeImpl : PortOwnerImpl, IEdge, IPortOwner, IModelItem, ILookup, ITagOwner, ILabelOwner, IInternalLookup
		{
			#region Fields

			internal IEdgeStyle style;
			/// <summary>
			/// Links into the target port's incoming chain and the source port's outgoing chain.
			/// </summary>
			internal EdgeImpl nextIncoming;
			internal EdgeImpl previousIncoming;
			internal EdgeImpl nextOutgoing;
			internal EdgeImpl previousOutgoing;
			/// <summary>
			/// Bend list stamped with the edge's model, which containsBend relies on.
			/// </summary>
			internal RootList<BendImpl, IBend> bends;
			internal PortImpl targetPort;
			internal PortImpl sourcePort;
			#endregion

			#region Constructor

			public EdgeImpl(ViewerModel model) : base(model)
			{
				bends = new RootList<BendImpl, IBend>(model);
			}

			#endregion

			#region methods & properties

			/// <summary>
			/// Same routing as the node: the style is answered directly, and the model's edge
			/// Mapper is used when a model is set.
			/// </summary>
			public override Object Lookup(Type type)
			{
				if (type == typeof (IEdgeStyle))
				{
					return style;
				}
				if (model != null)
				{
					return model.Lookup(this, type);
				}
				return ((IInternalLookup) this).Lookup(type);
			}

			/// <summary>
			/// Any type that the bend list implements resolves to the live list itself.
			/// </summary>
			Object IInternalLookup.Lookup(Type type)
			{
				if (type == typeof (IEdgeStyle))
				{
					return style;
				}
				if (type == typeof (ITagOwner))
				{
					return this;
				}
				if (type.IsInstanceOfType(bends))
				{
					return bends;
				}
				return null;
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public zaldaNia.Utils.IListEnumerable<IBend> Bends
			{
				get
				{
					return bends;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IPort SourcePort
			{
				get
				{
					return sourcePort;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IPort TargetPort
			{
				get
				{
					return targetPort;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IEdgeStyle Style
			{
				get
				{
					return style;
				}
			}

			/// <summary>
			/// Labels take precedence. An edge with either end at a port owned by an edge gets a
			/// fixed text; otherwise both ports are printed.
			/// </summary>
			public override String ToString()
			{
				if (labels.Count > 0)
				{
					return base.ToString();
				}
				if (sourcePort != null && sourcePort.Owner is IEdge || targetPort != null && targetPort.Owner is IEdge)
				{
					return "IEdge [ At another Edge ]";
				}
				return "IEdge [" + sourcePort + " -> " + targetPort + "]";
			}

			protected override void OnTagChanged(Object oldTag)
			{
				if (model != null)
				{
					model.Graph.OnEdgeTagChanged(this, oldTag);
				}
			}

			#endregion
		}

		/// <summary>
		/// Base class of items that own ports.
		/// </summary>
		internal abstract class PortOwnerImpl : LabelOwnerImpl, IPortOwner, IModelItem, ILookup, ITagOwner
		{
			private readonly RootList<PortImpl, IPort> ports;
			/// <summary>
			/// Incoming and outgoing totals over all ports, maintained step by step by PortImpl and
			/// by addPort and removePort. The owner-level views read them for Count and for range
			/// checks.
			/// </summary>
			internal int incomingCount;
			internal int outgoingCount;
			private PortCollection portsView;

			public PortOwnerImpl(ViewerModel model) : base(model)
			{
				ports = new RootList<PortImpl, IPort>(model);
			}

			internal RootList<PortImpl, IPort> PortList
			{
				get
				{
					return ports;
				}
			}

			zaldaNia.Utils.IListEnumerable<IPort> IPortOwner.Ports
			{
				get
				{
					// Created on first access and reused afterwards; it is a live view over the
					// port list.
					if (portsView == null)
					{
						portsView = new PortCollection(this);
					}
					return portsView;
				}
			}

			/// <summary>
			/// Shows the first label's text, or a fixed placeholder when there are no labels.
			/// </summary>
			public override String ToString()
			{
				if (labels.Count <= 0)
				{
					return "ILabelOwner";
				}
				return labels.GetAt(0).Text;
			}

			private sealed class PortCollection : zaldaNia.Utils.IListEnumerable<IPort>, IEnumerable<IPort>, IEnumerable
			{
				private readonly PortOwnerImpl owner;

				public PortCollection(PortOwnerImpl owner)
				{
					this.owner = owner;
				}

				public IEnumerator<IPort> GetEnumerator()
				{
					if (owner.ports == null)
					{
						return EmptyEnumerator<IPort>.Instance;
					}
					return owner.ports.GetEnumerator();
				}

				IEnumerator IEnumerable.GetEnumerator()
				{
					return GetEnumerator();
				}

				public int Count
				{
					get
					{
						if (owner.ports == null)
						{
							return 0;
						}
						return owner.ports.Count;
					}
				}

				public IPort this[int i]
				{
					get
					{
						if (owner.ports == null)
						{
							throw new IndexOutOfRangeException();
						}
						return owner.ports[i];
					}
				}
			}
		}

		/// <summary>
		/// All outgoing edges at the ports of a port owner.
		/// </summary>
		private sealed class OwnerOutgoingEdges : zaldaNia.Utils.IListEnumerable<IEdge>, IEnumerable<IEdge>, IEnumerable
		{
			private readonly PortOwnerImpl owner;

			public OwnerOutgoingEdges(PortOwnerImpl owner)
			{
				this.owner = owner;
			}

			public IEnumerator<IEdge> GetEnumerator()
			{
				return new Enumerator(owner);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public int Count
			{
				get
				{
					return owner.outgoingCount;
				}
			}

			/// <summary>
			/// Same index mapping as the incoming view, over outgoing counts.
			/// </summary>
			public IEdge this[int i]
			{
				get
				{
					if (i < 0 || i >= owner.outgoingCount)
					{
						throw new ArgumentOutOfRangeException("i", i, "Index out of range.");
					}
					using (IEnumerator<IPort> ports = owner.PortList.GetEnumerator())
					{
						while (ports.MoveNext())
						{
							PortImpl port = (PortImpl) ports.Current;
							if (i < port.outgoingCount)
							{
								EdgeImpl edge = port.firstOutgoing;
								while (i > 0)
								{
									edge = edge.nextOutgoing;
									i--;
								}
								return edge;
							}
							i -= port.outgoingCount;
						}
					}
					throw new InvalidOperationException();
				}
			}

			private sealed class Enumerator : IEnumerator<IEdge>, IEnumerator, IDisposable
			{
				private OutgoingEdgeEnumerator current;
				private bool first;
				private readonly IEnumerator<IPort> ports;

				public Enumerator(IPortOwner owner)
				{
					ports = owner.Ports.GetEnumerator();
					Reset();
				}

				IEdge IEnumerator<IEdge>.Current
				{
					get
					{
						return current.Current;
					}
				}

				public void Dispose()
				{
					if (current != null)
					{
						current.Dispose();
						current = null;
					}
					ports.Dispose();
				}

				/// <summary>
				/// Same draining logic as the incoming enumerator, using each port's outgoing
				/// chain.
				/// </summary>
				public bool MoveNext()
				{
					if (first)
					{
						first = false;
					}
					else if (current.MoveNext())
					{
						return true;
					}
					while (ports.MoveNext())
					{
						PortImpl port = (PortImpl) ports.Current;
						if (port.firstOutgoing != null)
						{
							current = new OutgoingEdgeEnumerator(port);
							if (current.MoveNext())
							{
								return true;
							}
						}
					}
					return false;
				}

				public void Reset()
				{
					first = true;
					ports.Reset();
				}

				public object Current
				{
					get
					{
						return current.Current;
					}
				}
			}
		}

		/// <summary>
		/// Enumerates the outgoing edges of a port.
		/// </summary>
		private sealed class OutgoingEdgeEnumerator : IEnumerator<IEdge>, IEnumerator, IDisposable
		{
			private EdgeImpl current;
			private readonly PortImpl port;
			private bool first = true;

			public OutgoingEdgeEnumerator(PortImpl port)
			{
				this.port = port;
				Reset();
			}

			public IEdge Current
			{
				get
				{
					return current;
				}
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Outgoing counterpart of IncomingEdgeEnumerator.
			/// </summary>
			public bool MoveNext()
			{
				if (first)
				{
					first = false;
				}
				else
				{
					if (current == null)
					{
						return false;
					}
					current = current.nextOutgoing;
				}
				return current != null;
			}

			public void Reset()
			{
				first = true;
				current = port.firstOutgoing;
			}

			object IEnumerator.Current
			{
				get
				{
					return current;
				}
			}
		}

		/// <summary>
		/// All incoming and outgoing edges at the ports of a port owner.
		/// </summary>
		private sealed class OwnerAllEdges : zaldaNia.Utils.IListEnumerable<IEdge>, IEnumerable<IEdge>, IEnumerable
		{
			private readonly PortOwnerImpl owner;

			public OwnerAllEdges(PortOwnerImpl owner)
			{
				this.owner = owner;
			}

			public IEnumerator<IEdge> GetEnumerator()
			{
				return new Enumerator(owner);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public int Count
			{
				get
				{
					return owner.incomingCount + owner.outgoingCount;
				}
			}

			/// <summary>
			/// Each port contributes its incoming edges and then its outgoing ones. Example: with
			/// ports A (1 in, 2 out) and B (2 in), i = 2 passes A's incoming edge and becomes 1,
			/// which fits A's outgoing chain, so A's second outgoing edge is returned.
			/// </summary>
			public IEdge this[int i]
			{
				get
				{
					if (i < 0 || i >= owner.incomingCount + owner.outgoingCount)
					{
						throw new ArgumentOutOfRangeException("i", i, "Index out of range.");
					}
					using (IEnumerator<IPort> ports = owner.PortList.GetEnumerator())
					{
						while (ports.MoveNext())
						{
							PortImpl port = (PortImpl) ports.Current;
							if (i < port.incomingCount)
							{
								EdgeImpl incoming = port.firstIncoming;
								while (i > 0)
								{
									incoming = incoming.nextIncoming;
									i--;
								}
								return incoming;
							}
							i -= port.incomingCount;
							if (i < port.outgoingCount)
							{
								EdgeImpl outgoing = port.firstOutgoing;
								while (i > 0)
								{
									outgoing = outgoing.nextOutgoing;
									i--;
								}
								return outgoing;
							}
							i -= port.outgoingCount;
						}
					}
					throw new InvalidOperationException();
				}
			}

			private sealed class Enumerator : IEnumerator<IEdge>, IEnumerator, IDisposable
			{
				private AllEdgeEnumerator current;
				private bool first;
				private readonly IEnumerator<IPort> ports;

				public Enumerator(IPortOwner owner)
				{
					ports = owner.Ports.GetEnumerator();
					Reset();
				}

				IEdge IEnumerator<IEdge>.Current
				{
					get
					{
						return current.Current;
					}
				}

				public void Dispose()
				{
					if (current != null)
					{
						current.Dispose();
						current = null;
					}
					ports.Dispose();
				}

				public bool MoveNext()
				{
					if (first)
					{
						first = false;
					}
					else if (current.MoveNext())
					{
						return true;
					}
					while (ports.MoveNext())
					{
						PortImpl port = (PortImpl) ports.Current;
						// A port qualifies when either of its chains is non-empty.
						if (port.firstOutgoing != null || port.firstIncoming != null)
						{
							current = new AllEdgeEnumerator(port);
							if (current.MoveNext())
							{
								return true;
							}
						}
					}
					return false;
				}

				public void Reset()
				{
					first = true;
					ports.Reset();
				}

				public object Current
				{
					get
					{
						return current.Current;
					}
				}
			}
		}

		/// <summary>
		/// Enumerates the incoming and then the outgoing edges of a port.
		/// </summary>
		private sealed class AllEdgeEnumerator : IEnumerator<IEdge>, IEnumerator, IDisposable
		{
			private EdgeImpl current;
			private readonly PortImpl port;
			private bool first = true;
			private bool incomingPhase = true;

			public AllEdgeEnumerator(PortImpl port)
			{
				this.port = port;
				Reset();
			}

			public IEdge Current
			{
				get
				{
					return current;
				}
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Walks the incoming chain and, at its end, or at once when it is empty, switches to
			/// the outgoing chain. An edge from a port to that same port sits in both chains and is
			/// reported twice, which matches Count.
			/// </summary>
			public bool MoveNext()
			{
				if (first)
				{
					first = false;
				}
				else
				{
					if (current == null)
					{
						return false;
					}
					if (incomingPhase)
					{
						current = current.nextIncoming;
					}
					else
					{
						current = current.nextOutgoing;
					}
				}
				// Changes phase only once, because incomingPhase is false afterwards.
				if (current == null && incomingPhase)
				{
					incomingPhase = false;
					current = port.firstOutgoing;
				}
				return current != null;
			}

			public void Reset()
			{
				first = true;
				incomingPhase = true;
				current = port.firstIncoming;
			}

			object IEnumerator.Current
			{
				get
				{
					return current;
				}
			}
		}

		/// <summary>
		/// Implements all incoming edges of a port.
		/// </summary>
		private sealed class PortIncomingEdges : zaldaNia.Utils.IListEnumerable<IEdge>, IEnumerable<IEdge>, IEnumerable
		{
			private readonly PortImpl port;

			public PortIncomingEdges(PortImpl port)
			{
				this.port = port;
			}

			public IEnumerator<IEdge> GetEnumerator()
			{
				return new IncomingEdgeEnumerator(port);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public int Count
			{
				get
				{
					return port.incomingCount;
				}
			}

			/// <summary>
			/// Walks from the head; the range check relies on incomingCount matching the chain
			/// length.
			/// </summary>
			public IEdge this[int i]
			{
				get
				{
					if (i < 0 || i >= port.incomingCount)
					{
						throw new ArgumentOutOfRangeException("i", i, "Index out of range.");
					}
					EdgeImpl edge = port.firstIncoming;
					while (i > 0)
					{
						edge = edge.nextIncoming;
						i--;
					}
					return edge;
				}
			}
		}

		/// <summary>
		/// Implements all incoming and outgoing edges of a port.
		/// </summary>
		private sealed class PortAllEdges : zaldaNia.Utils.IListEnumerable<IEdge>, IEnumerable<IEdge>, IEnumerable
		{
			private readonly PortImpl port;

			public PortAllEdges(PortImpl port)
			{
				this.port = port;
			}

			public IEnumerator<IEdge> GetEnumerator()
			{
				return new AllEdgeEnumerator(port);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public int Count
			{
				get
				{
					return port.incomingCount + port.outgoingCount;
				}
			}

			public IEdge this[int i]
			{
				get
				{
					// Only the lower bound is checked up front; an index past both chains falls
					// through to the final throw.
					if (i < 0)
					{
						throw new ArgumentOutOfRangeException("i", i, "Index out of range.");
					}
					if (i < port.incomingCount)
					{
						EdgeImpl incoming = port.firstIncoming;
						while (i > 0)
						{
							incoming = incoming.nextIncoming;
							i--;
						}
						return incoming;
					}
					i -= port.incomingCount;
					if (i < port.outgoingCount)
					{
						EdgeImpl outgoing = port.firstOutgoing;
						while (i > 0)
						{
							outgoing = outgoing.nextOutgoing;
							i--;
						}
						return outgoing;
					}
					throw new ArgumentOutOfRangeException("i", i, "Index out of range.");
				}
			}
		}

		/// <summary>
		/// Implements all outgoing edges of a port.
		/// </summary>
		private sealed class PortOutgoingEdges : zaldaNia.Utils.IListEnumerable<IEdge>, IEnumerable<IEdge>, IEnumerable
		{
			private readonly PortImpl port;

			public PortOutgoingEdges(PortImpl port)
			{
				this.port = port;
			}

			public IEnumerator<IEdge> GetEnumerator()
			{
				return new OutgoingEdgeEnumerator(port);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public int Count
			{
				get
				{
					return port.outgoingCount;
				}
			}

			/// <summary>
			/// Walks the outgoing chain from the head after a bounds check against outgoingCount.
			/// </summary>
			public IEdge this[int i]
			{
				get
				{
					if (i < 0 || i >= port.outgoingCount)
					{
						throw new ArgumentOutOfRangeException("i", i, "Index out of range.");
					}
					EdgeImpl edge = port.firstOutgoing;
					while (i > 0)
					{
						edge = edge.nextOutgoing;
						i--;
					}
					return edge;
				}
			}
		}

		/// <summary>
		/// Lookup chain link that resolves lookups through the items of this model.
		/// </summary>
		private class InternalLookupLink : ILookupChainLink, IContextLookup
		{
			private IContextLookup next;

			/// <summary>
			/// Items of this model answer from their own lookup table, and that answer is returned
			/// even when it is null. Any other object goes to the next link set by SetNext, or
			/// yields null at the end of the chain.
			/// </summary>
			public object Lookup(object item, Type type)
			{
				IInternalLookup lookup = item as IInternalLookup;
				if (lookup != null)
				{
					return lookup.Lookup(type);
				}
				if (next != null)
				{
					return next.Lookup(item, type);
				}
				return null;
			}

			public void SetNext(IContextLookup next)
			{
				this.next = next;
			}

			public InternalLookupLink()
			{
			}
		}

		/// <summary>
		/// Base class of items that own labels.
		/// </summary>
		internal abstract class LabelOwnerImpl : ItemBase, ILabelOwner, IModelItem, ILookup, ITagOwner
		{
			/// <summary>
			/// Label list stamped with the owner's model, which containsLabel uses.
			/// </summary>
			internal RootList<LabelImpl, ILabel> labels;

			protected LabelOwnerImpl(ViewerModel model)
			{
				labels = new RootList<LabelImpl, ILabel>(model);
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public zaldaNia.Utils.IListEnumerable<ILabel> Labels
			{
				get
				{
					return labels;
				}
			}
		}

		/// <summary>
		/// Base class of all model items.
		/// </summary>
		internal abstract class ItemBase : IModelItem, ILookup, ITagOwner, IListItem
		{
			/// <summary>
			/// Also serves as the membership stamp that RootList writes through IListItem.Model;
			/// change notifications check it before calling Graph.
			/// </summary>
			internal ViewerModel model;
			/// <summary>
			/// Links used by the one RootList that holds the item.
			/// </summary>
			private IListItem previous;
			private IListItem next;
			private Object tag;

			public abstract Object Lookup(Type type);

			protected abstract void OnTagChanged(Object oldTag);

			public IListItem Next
			{
				get
				{
					return next;
				}
				set
				{
					next = value;
				}
			}

			public IListItem Previous
			{
				get
				{
					return previous;
				}
				set
				{
					previous = value;
				}
			}

			ViewerModel IListItem.Model
			{
				get
				{
					return model;
				}
				set
				{
					model = value;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			Object ITagOwner.Tag
			{
				get
				{
					return tag;
				}
				set
				{
					// Notifies only when the reference changes; each subclass decides whether the
					// item is attached enough to forward the change.
					Object old = tag;
					if (old != value)
					{
						tag = value;
						OnTagChanged(old);
					}
				}
			}

			protected ItemBase()
			{
			}
		}

		/// <summary>
		/// Implementation of a label.
		/// </summary>
		[zaldaNia.GraphML.MarkupExtensionConverter(typeof (LabelMarkupExtensionConverter))]
		internal sealed class LabelImpl : ItemBase, ILabel, IModelItem, ILookup, ITagOwner, IInternalLookup
		{
			#region Fields

			internal ILabelModelParameter layoutParameter;
			/// <summary>
			/// Preferred size. Its setters notify one dimension at a time, while SetSize changes
			/// both with a single notification.
			/// </summary>
			internal LabelSize size;
			internal ILabelStyle style;
			internal string text;
			/// <summary>
			/// Reshaped in place by Layout, so a caller holding this object sees later geometry.
			/// </summary>
			internal IOrientedRectangle layout;
			internal LabelOwnerImpl owner;
			#endregion

			#region constructor

			public LabelImpl(String text, double width, double height, IOrientedRectangle layout)
			{
				this.text = text;
				size = new LabelSize(this) {width = width, height = height};
				this.layout = layout;
			}
			#endregion

			#region methods & properties

			/// <summary>
			/// The style is answered directly. Other types go through the model's label Mapper only
			/// for a label that is both owned and in a model.
			/// </summary>
			public override Object Lookup(Type type)
			{
				if (type == typeof (ILabelStyle))
				{
					return style;
				}
				if (owner != null && model != null)
				{
					return model.Lookup(this, type);
				}
				return ((IInternalLookup) this).Lookup(type);
			}

			Object IInternalLookup.Lookup(Type type)
			{
				if (type == typeof (ILabelStyle))
				{
					return style;
				}
				if (type == typeof (ILabelModelParameter))
				{
					return layoutParameter;
				}
				if (type == typeof (ITagOwner))
				{
					return this;
				}
				if (type == typeof (ISize))
				{
					return size;
				}
				if (type == typeof (IOrientedRectangle))
				{
					return Layout;
				}
				return null;
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IOrientedRectangle Layout
			{
				// Recomputes the geometry from the parameter's model on every read and reshapes
				// the stored rectangle in place; the cast needs the rectangle that createLabel
				// supplies. Without a parameter, the last geometry is returned unchanged.
				get
				{
					if (layoutParameter != null)
					{
						((MutableOrientedRectangle) layout).Reshape(layoutParameter.Model.GetGeometry(this, layoutParameter));
					}
					return layout;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public ILabelStyle Style
			{
				get
				{
					return style;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public zaldaNia.Geometry.SizeD PreferredSize
			{
				get
				{
					return GeometryUtilities.ToSizeD(size);
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public ILabelOwner Owner
			{
				get
				{
					return owner;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			string ILabel.Text
			{
				get
				{
					return text;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public ILabelModelParameter LayoutParameter
			{
				get
				{
					return layoutParameter;
				}
			}

			/// <summary>
			/// If getting the layout throws, the string leaves the layout out.
			/// </summary>
			public override String ToString()
			{
				try
				{
					return "ILabel [\"" + text + "\"; Layout: " + Layout + "; Owner: " + owner + "]";
				}
				catch (Exception)
				{
					return "ILabel [\"" + text + "\"; Owner: " + owner + "]";
				}
			}

			protected override void OnTagChanged(Object oldTag)
			{
				if (owner != null && model != null)
				{
					model.Graph.OnLabelTagChanged(this, oldTag);
				}
			}

			/// <summary>
			/// Returns early when both values match. Otherwise it writes both and raises one
			/// notification with the old size, only for an owned label in a model.
			/// </summary>
			public void SetSize(double w, double h)
			{
				if (size.height == h && size.width == w)
				{
					return;
				}
				double owidth = size.width;
				double oheight = size.height;
				size.width = w;
				size.height = h;
				if (owner != null && model != null)
				{
					model.Graph.OnLabelSizeChanged(this, new zaldaNia.Geometry.SizeD(owidth, oheight));
				}
			}

			#endregion

			#region components

			internal class LabelSize : ISize, IMutableSize
			{
				internal double width;
				internal double height;
				internal LabelImpl label;

				public LabelSize(LabelImpl label)
				{
					this.label = label;
				}

				public double Width
				{
					get
					{
						return width;
					}
					// Notifies with the previous width and the current height; an unowned label
					// takes the value silently.
					set
					{
						if (width != value)
						{
							if (label.owner != null && label.model != null)
							{
								double other = width;
								width = value;
								label.model.Graph.OnLabelSizeChanged(label, new zaldaNia.Geometry.SizeD(other, height));
								return;
							}
							width = value;
						}
					}
				}

				public double Height
				{
					get
					{
						return height;
					}
					// Height counterpart of Width, passing the current width and the previous
					// height.
					set
					{
						if (height != value)
						{
							if (label.owner != null && label.model != null)
							{
								double other = height;
								height = value;
								label.model.Graph.OnLabelSizeChanged(label, new zaldaNia.Geometry.SizeD(width, other));
								return;
							}
							height = value;
						}
					}
				}

				public override String ToString()
				{
					return width + " x " + height;
				}
			}
			#endregion
		}

		/// <summary>
		/// Implementation of a bend.
		/// </summary>
		[zaldaNia.GraphML.MarkupExtensionConverter(typeof (BendMarkupExtensionConverter))]
		internal sealed class BendImpl : ItemBase, IBend, IModelItem, ILookup, ITagOwner, IInternalLookup
		{
			/// <summary>
			/// Holds the raw coordinates; SetLocation writes them directly and raises one event.
			/// </summary>
			private readonly BendLocation location;
			internal EdgeImpl owner;

			public BendImpl()
			{
				location = new BendLocation(this);
			}

			#region methods & properties

			public IPoint Location
			{
				get
				{
					return location;
				}
			}

			/// <summary>
			/// Goes through the model's bend Mapper only for a bend that is both owned and in a
			/// model.
			/// </summary>
			public override Object Lookup(Type type)
			{
				if (owner != null && model != null)
				{
					return model.Lookup(this, type);
				}
				return ((IInternalLookup) this).Lookup(type);
			}

			protected override void OnTagChanged(Object oldTag)
			{
				if (owner != null && model != null)
				{
					model.Graph.OnBendTagChanged(this, oldTag);
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IEdge Owner
			{
				get
				{
					return owner;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public double X
			{
				get
				{
					return location.x;
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public double Y
			{
				get
				{
					return location.y;
				}
			}

			/// <summary>
			/// The bend itself is tried first and then its location, so a type that both implement
			/// resolves to the bend.
			/// </summary>
			Object IInternalLookup.Lookup(Type type)
			{
				if (type.IsInstanceOfType(this))
				{
					return this;
				}
				if (type.IsInstanceOfType(location))
				{
					return location;
				}
				if (type == typeof (ITagOwner))
				{
					return this;
				}
				return null;
			}

			public override String ToString()
			{
				return "IBend [" + location.X + ", " + location.Y + "]";
			}

			/// <summary>
			/// Example: a move from (5, 5) to (5, 8) raises one OnBendLocationChanged with the old
			/// values 5 and 5. An unchanged pair, or a bend lacking an owner or a model, raises
			/// nothing.
			/// </summary>
			public void SetLocation(double nx, double ny)
			{
				if (location.y == ny && location.x == nx)
				{
					return;
				}
				double xx = location.x;
				double yy = location.y;
				location.x = nx;
				location.y = ny;
				if (owner != null && model != null)
				{
					model.Graph.OnBendLocationChanged(this, xx, yy);
				}
			}

			#endregion

			#region inner classes

			private sealed class BendLocation : IMutablePoint, IPoint
			{
				internal double x;
				internal double y;
				private readonly BendImpl bend;

				public BendLocation(BendImpl bend)
				{
					this.bend = bend;
				}

				public double X
				{
					get
					{
						return x;
					}
					// Notifies with the old x and the current y whenever the bend has a model.
					set
					{
						double xx = x;
						if (xx != value)
						{
							x = value;
							if (bend.model != null)
							{
								bend.model.Graph.OnBendLocationChanged(bend, xx, y);
							}
						}
					}
				}

				public double Y
				{
					get
					{
						return y;
					}
					// Notifies with the current x and the old y, only when the bend has both an
					// owner and a model.
					set
					{
						double yy = y;
						if (yy != value)
						{
							y = value;
							if (bend.owner != null && bend.model != null)
							{
								bend.model.Graph.OnBendLocationChanged(bend, x, yy);
							}
						}
					}
				}

				public override String ToString()
				{
					return X + ", " + Y;
				}
			}

			#endregion
		}

		#endregion

		#region Interface definitions

		/// <summary>
		/// The item's own lookup table, reached directly or through InternalLookupLink; it is
		/// private, so only the nested item classes implement it.
		/// </summary>
		private interface IInternalLookup
		{
			Object Lookup(Type type);
		}

		/// <summary>
		/// Intrusive link contract for RootList: the list writes Next, Previous and Model directly
		/// into the item.
		/// </summary>
		internal interface IListItem
		{
			IListItem Next
			{
				get;
				set;
			}

			IListItem Previous
			{
				get;
				set;
			}

			ViewerModel Model
			{
				get;
				set;
			}
		}

		#endregion
	}
}
