using System;
using System.Collections.Generic;

namespace zaldaNia.Viewer
{
	/// <summary>
	/// Edge of the viewer model with its end points, bends, labels and style.
	/// Modifications are passed on to the owning <see cref="GraphComponent"/>.
	/// </summary>
	public sealed class EdgeGraph : FullGraph
	{
		readonly GraphComponent? ViewerComponent;
        readonly WeakReference? belonging_ACG;

		object? TagObject;

        AbstractPort? SourcePort_vjz, TargetPort_vjz;
        EndPointStrategy SourcePin_vjz, TargetPin_vjz;

		EdgeStyle? Stylling;
		List<BendOrLabel>? bends;
		EdgeAdapter? edgeAdapter;


		internal EdgeGraph(GraphComponent? parent, AGWEdge? graphLayout, AbstractPort? sourcePort, EndPointStrategy sourcePin,  AbstractPort? targetPort, EndPointStrategy targetcandpin, object? setObject)
		{
			ViewerComponent = parent;
			// The layout edge is held weakly, so this edge does not keep it alive; GetLayoutEdge
			// yields null once it has been collected.
			belonging_ACG = new WeakReference(graphLayout);
			TagObject = setObject;

			SetEndPoints(sourcePort, sourcePin, targetPort, targetcandpin);
		}


		/// <summary>Easy initializer for WeakReference members.</summary>
		private EdgeGraph(GraphComponent parent, WeakReference belongingToYourbasecomponent, 
            AbstractPort? sourcePort,
            EndPointStrategy sourcePin,          
            AbstractPort? targetPort,
            EndPointStrategy targetcandpin,
            object? canBeSomething)
		{
			ViewerComponent = parent;
			belonging_ACG = belongingToYourbasecomponent;
			TagObject = canBeSomething;

			SetEndPoints(sourcePort, sourcePin, targetPort, targetcandpin);
		}



		#region Generic Object API

		/// <summary>
		/// Returns the component this edge belongs to.
		/// </summary>
		internal GraphComponent GetParent()
		{
			return ViewerComponent;
		}

		#region Tag
		/// <summary>
		/// Custom data object associated with this object.
		/// </summary>
		[CanBeNull]
		public object? Tag
		{
			get
			{
				return TagObject;
			}
			set
			{
				// The setter does not store the value; the owning component applies it as an
				// undoable unit, which is expected to come back through SetTagInternal.
				ViewerComponent.SetTagOnUnit(CreateUnit(), value, true);
			}
		}

        internal void SetTagInternal(object? value)
		{
			if(TagObject != value)
				TagObject = value;
		}
		#endregion
		#endregion

		internal void SetEndPoints(AbstractPort? sourcePort, EndPointStrategy sourcePin, AbstractPort? targetPort, EndPointStrategy targetcandpin)
		{
			SourcePort_vjz = sourcePort;
			SourcePin_vjz = sourcePin;
			// A dynamic candidate is told which edge owns it, so it can refer back to this edge;
			// other strategies leave the port untouched.
			if(sourcePin == EndPointStrategy.Dynamic && sourcePort is PortCandidate pc)
				pc.setEdgeGraph(this);

			TargetPort_vjz = targetPort;
			TargetPin_vjz = targetcandpin;
			if(targetcandpin == EndPointStrategy.Dynamic && targetPort is PortCandidate tpc)
				tpc.setEdgeGraph(this);
		}

        internal EndPointStrategy getSourcePort() { return SourcePin_vjz; }
        internal EndPointStrategy getTargetPort() { return TargetPin_vjz; }

        internal AGWEdge? GetLayoutEdge()
		{
			return belonging_ACG.Target as AGWEdge;
		}
        internal void SetLayoutEdge(AGWEdge? n)
		{
			belonging_ACG.Target = n;
		}


		#region Bends


		/// <summary>
		/// Gets a live view of all bends of this edge.
		/// </summary>
        [NotNull]
		public zaldaNia.Utils.IListEnumerable<BendOrLabel> Bends
		{
			// Each call wraps the live list, so later inserts and removals show through an
			// enumeration already handed out.
			get { return new EndlessEnum(this); }
		}


		/// <summary>
		/// Default implementation of <see cref="zaldaNia.Utils.IListEnumerable{T}"/> used for the bends.
		/// </summary>
		private sealed class EndlessEnum : zaldaNia.Utils.IListEnumerable<BendOrLabel>
		{
			private readonly EdgeGraph owner;


			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="parent">edge this collection belongs to.</param>
			public EndlessEnum(EdgeGraph parent)
			{
				owner = parent;
			}


			public System.Collections.Generic.IEnumerator<BendOrLabel> GetEnumerator()
			{
				if(owner.bends == null) return EmptyEnumerator<BendOrLabel>.Instance;
				return owner.bends.GetEnumerator();
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }


			/// <summary>
			/// Gets the bend at a specified index.
			/// </summary>
			/// <param name="index">index.</param>
            public BendOrLabel this[int index]
			{
				get
				{
					// With no list yet, every index is out of range; otherwise List bounds
					// checking applies.
					if(owner.bends == null)
						throw new System.ArgumentOutOfRangeException("i", index, "Index out of range.");
					return owner.bends[index];
				}
			}

			public int Count
			{
				get
				{
					if(owner.bends == null) return 0;
					return owner.bends.Count;
				}
			}
		}


        #endregion

		#region Convenience properties: only map calls and guard certain arguments

		/// <summary>
		/// Gets the source port.
		/// </summary>
		[NotNull]
		public AbstractPort? SourcePort
		{
			get {return SourcePort_vjz;}
		}

        

		/// <summary>
		/// Gets the target port.
		/// </summary>
		[NotNull]
		public AbstractPort? TargetPort
		{
			get {return TargetPort_vjz;}
		}

		/// <summary>
		/// Gets the style of this edge.
		/// </summary>
		[NotNull]
		public EdgeStyle? Style
		{
			get { return Stylling; }
			set
			{
				if (value == null) throw new System.ArgumentNullException("value");
				// As with the tag, the style reaches the field only through the component, via
				// SetStyleOfEdgeLine.
				ViewerComponent.SetDrawingStyle(CreateUnit(), value, true);
			}
		}

        internal void SetStyleOfEdgeLine(EdgeStyle? style)
		{
			Stylling = style;
		}


		#region Instance methods for operations on bends

		/// <summary>
		/// Inserts a new bend.
		/// </summary>
		/// <param name="index">Index of new bend.</param>
		/// <param name="location">Location of new bend.</param>
		/// <param name="tag">Custom data object. </param>
		/// <returns>The new bend.</returns>
		[NotNull]
        internal BendOrLabel? InsertBend(int index, zaldaNia.Geometry.PointD location, object? tag)
		{
			// The list is created lazily; until the first insert, the bend view reports zero items
			// and an empty enumerator.
			if(bends == null)
				bends = new List<BendOrLabel>();

			BendOrLabel result = new BendOrLabel(this, location, tag);
			bends.Insert(index, result);
			return result;
		}

		/// <summary>
		/// Adds a bend to the edge.
		/// </summary>
		/// <param name="location">location of the bend</param>
		/// <param name="index">index to add.<c>-1</c> means "at the end".</param>
		/// <returns>The new bend.</returns>
		/// <exception cref="System.ArgumentException"><paramref name="location"/> contains a NaN value</exception>
        [NotNull]
		public BendOrLabel? AddBend(zaldaNia.Geometry.PointD location, int index = -1)
		{
			// NaN is rejected before anything is recorded, so no undo unit is created for an
			// invalid point.
			if (GeometryHelper.HasNaN(location)) throw new System.ArgumentException("The location must not contain a NaN value.", "value");

			// A negative index appends: with three bends it becomes 3, and with no bend list yet
			// it becomes 0.
			if (index < 0)
				index = bends == null ? 0 : bends.Count;


			return ViewerComponent.EdgeBendAddCommand(new BendUnit(index, CreateUnit()), location, true);
		}

		internal void remove_Bend_at_index(int index)
		{
			bends.RemoveAt(index);
		}

		/// <summary>
		/// Removes a bend from the edge.
		/// </summary>
		/// <param name="bend">BendOrLabel</param>
		/// <exception cref="System.ArgumentException"><paramref name="bend"/> does not belong to this edge</exception>
		public void Remove([NotNull] BendOrLabel bend)
		{
            if (bends == null) throw new System.ArgumentException("bend does not belong to this viewstate");
			// The index is taken before the command runs, since the command is what removes the
			// bend from the list.
			int index = getbendoldIndex(bend);
			ViewerComponent.EdgeBendRemoveCommand(new BendUnit(index, CreateUnit()), bend.AsGraphBend(), true);
		}

		/// <summary>
		/// Removes all bends from this edge.
		/// </summary>
		/// <remarks>
		/// This method is equivalent to: 
		/// <code>
		/// for(int i = edge.Bends.Count-1; i &gt;= 0; --i)
		///     edge.Remove(edge.Bends[i]);
		/// </code>
		/// </remarks>
		public void clearbends()
		{
			if(bends != null)
			{
				// Walking backwards keeps the remaining indices valid while each removal shrinks
				// the list.
				for(int index = bends.Count - 1; index >= 0; --index)
				{
					Remove(bends[index]);
				}
			}
		}


		#endregion


		#region Misc Helpers

        /// <summary>
        /// This method searches for the index of an existing bend.
        /// If the edge does not contain a matching object an exception is thrown.
        /// </summary>
        /// <param name="bend">The bend to search for.</param>
        /// <returns>The corresponding index of the given bend.</returns>
        internal int getbendoldIndex(BendOrLabel bend)
		{
			// Bends are compared by reference, so an equal but separate bend object is not found
			// and raises an exception.
			int result = 0;
			foreach (BendOrLabel b in bends)
			{
                if (b == bend) return result;
                result++;
            }

			throw new System.ArgumentException();
		}
		#endregion

        /// <summary>
		/// Returns a copy of this edge, which is independent from <c>this</c>,
		/// despite still being bound to the same graph.
		/// </summary>
		internal EdgeGraph? GetEdgeCopy()
		{
			// Dynamic ends are replaced with a fresh candidate so the copy does not share a
			// candidate that points back to this edge; other ports are shared as they are.
			AbstractPort? sourcestrategy = SourcePin_vjz == EndPointStrategy.Dynamic ? ((PortCandidate) SourcePort_vjz).Replacenode() : SourcePort_vjz;
			AbstractPort? targetstrategy = TargetPin_vjz == EndPointStrategy.Dynamic ? ((PortCandidate) TargetPort_vjz).Replacenode() : TargetPort_vjz;

			// The copy reuses the same weak reference object, so setting the layout edge on either
			// edge changes it for both.
			EdgeGraph result = new EdgeGraph(ViewerComponent, belonging_ACG, sourcestrategy, SourcePin_vjz, targetstrategy, TargetPin_vjz, Tag);
			result.Stylling = Stylling;

			int index = 0;
			foreach(BendOrLabel bend in Bends)
				result.InsertBend(index++, GeometryHelper.ToPointD((IPoint) bend.Location), bend.Tag);

			foreach(ModelLabel lb in LabelList)
				result.AddLabelCore(lb.Text, lb.LayoutParameter, lb.Style, lb.GetPreferredSize(), lb.Tag);

			return result;
		}


        /// <summary>
        /// Builds the unit that identifies this edge by its end nodes for the owning component.
        /// </summary>
        /// <returns>The corresponding edge unit with port references.</returns>
        internal PortBoundUnit CreateUnit()
		{
			zaldaNia.Graph.INode sourceNode;
			bool sourcePortExplicit;
			zaldaNia.Graph.INode targetNode;
			bool targetPortExplicit;

			// Each end resolves to a node plus a flag: a concrete port marks the end as explicit,
			// a candidate only when a node adapter is found for its node, and any other port is
			// taken as an existing candidate whose port owner is the node.
			if (SourcePort_vjz is AGWPort sourcePort)
			{
				sourceNode = sourcePort.GetHost().Node;
				sourcePortExplicit = true;
			}
			else if (SourcePort_vjz is PortCandidate sourceCandidate)
			{
				zaldaNia.Graph.INode node = sourceCandidate.GetNode();
				NodeAdapter? host = LookupHelper.Lookup<NodeAdapter>(node);
				sourcePortExplicit = host != null;
				sourceNode = sourcePortExplicit ? host.Node : node;
			}
			else
			{				
                sourceNode = (zaldaNia.Graph.INode) ((ExistingPortCandidate) SourcePort_vjz).GetPort().Owner;
				sourcePortExplicit = false;
			}

            if (TargetPort_vjz is AGWPort targetPort)
			{
				targetNode = targetPort.GetHost().Node;
				targetPortExplicit = true;
			}
			else if (TargetPort_vjz is PortCandidate targetCandidate)
			{
				zaldaNia.Graph.INode node = targetCandidate.GetNode();
				NodeAdapter? host = LookupHelper.Lookup<NodeAdapter>(node);
				targetPortExplicit = host != null;
				targetNode = targetPortExplicit ? host.Node : node;
			}
			else
			{
                targetNode = (zaldaNia.Graph.INode) ((ExistingPortCandidate) TargetPort_vjz).GetPort().Owner;
				targetPortExplicit = false;
			}

			// keep the order if the source side matches the layout edge's source, swap it otherwise
			zaldaNia.Graph.INode edgeSource = EdgeHelper.GetSourceNode(GetLayoutEdge());
			// The end nodes are matched against the layout edge's source, directly or through the
			// node hierarchy, so the unit always lists its nodes in the layout edge's direction
			// even when this edge was built with its ends reversed.
			if (sourceNode == edgeSource ||
				HierarchyHelper.GetHierarchy(ViewerComponent.Graph).IsAncestor(edgeSource, sourceNode))
			{
				return new PortBoundUnit(GetLayoutEdge(), sourceNode, sourcePortExplicit, targetNode, targetPortExplicit);
			}

			return new PortBoundUnit(GetLayoutEdge(), targetNode, targetPortExplicit, sourceNode, sourcePortExplicit);
		}
		#region Labels


        public override ModelLabel AddLabel(
			string text,
            LabelLayoutParameter layoutParameter, 
            LabelStyle style,
			zaldaNia.Geometry.SizeD preferredSize,
			object tag)
		{
			// The component returns the index the new label got, which is used to fetch it from
			// the label list.
			int index = ViewerComponent.AddLabelOnUnit(CreateUnit(), style, text, layoutParameter, preferredSize, tag, true);
			return LabelList[index];
		}


		/// <summary>
		/// Removes a label from the edge.
		/// </summary>
		/// <param name="label">label</param>
		public override void Remove([NotNull] ModelLabel label)
		{
			ViewerComponent.DeleteLabelOnUnit(new ChangeLabelUndoUnit(label.GetLabelKey(), CreateUnit()), true);
		}

		/// <summary>
		/// Returns this edge as a graph edge.
		/// </summary>
        [NotNull]
		public AGWEdge GetEdgeAdapter()
		{
			// The adapter is created once and then reused, so repeated calls return the same
			// instance.
			if (edgeAdapter == null)
				edgeAdapter = new EdgeAdapter(this);
			return edgeAdapter;
		}

		private class EdgeAdapter : AGWEdge, ILabeledItem, ILabelOwnerItem, IPortOwnerItem, IGraphEdge, ILookupItem
		{
			private readonly EdgeGraph owner;

			public EdgeAdapter(EdgeGraph parent)
			{
				owner = parent;
			}

			public zaldaNia.Utils.IListEnumerable<GraphLabel> Labels
			{
				get { return new MappedListEnumerable<ModelLabel, GraphLabel>(owner.LabelList, label => label.AsGraphLabel()); }
			}

			public object Tag
			{
				get { return owner.Tag; }
				set { owner.Tag = value; }
			}

			public zaldaNia.Utils.IListEnumerable<GraphBend> Bends
			{
				get { return new MappedListEnumerable<BendOrLabel, GraphBend>(owner.Bends, bend => bend.AsGraphBend()); }
			}

			public GraphPort SourcePort
			{
				get { return owner.SourcePort.GetGraphPort(); }
			}

			public GraphPort TargetPort
			{
				get { return owner.TargetPort.GetGraphPort(); }
			}
			
			public EdgeStyle Style
			{
				get { return owner.Style; }
			}

            public void SetStyle(EdgeStyle s)
			{
				owner.Style = s;
			}

			/// <summary>
			/// An edge owns no ports of its own, so the port list is always empty.
			/// </summary>
			public zaldaNia.Utils.IListEnumerable<GraphPort> GetPorts() { return EmptyListEnumerable<GraphPort>.Instance; }

			/// <summary>
			/// Lookup answers the graph edge interface with the adapter itself and the model edge
			/// type with the wrapped edge; any other type yields null.
			/// </summary>
			public object Lookup(System.Type type)
			{
				if(type == typeof(IGraphEdge))
					return this;
				if(type == typeof (EdgeGraph))
					return owner;
				return null;
			}
		}
		#endregion
		#endregion


	}
}
