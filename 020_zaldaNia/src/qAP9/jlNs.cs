using zaldaNia.Algorithms;
using System.Collections.Generic;
using zaldaNia.Layout.Router;
using Lang=System;
using Ext=System.Linq;

namespace qAP9
{
	/// <summary>
	/// An edge routing implementation that creates orthogonal routes.
	/// <para/>
	/// The algorithm routes the edges of the input graph (all of them, the
	/// <seealso cref="Scope.RouteAffectedEdges"/> or the edges at affected nodes in
	/// <seealso cref="Scope.RouteEdgesAtAffectedNodes"/>) so that all edges are made of
	/// horizontal and vertical line segments.
	/// </summary>
	public class jlNs : nAvr
	{
		private object affectedEdgesKey;
		private object affectedNodesKey;
		private sbyte scope;
		private double minimumDistance = 10;
		private double nodeDistanceRatio = 0.5;
		private double minimumSegmentLength = 50;
		private XqXT pathMap; //[Edge,[Path]]
		private XqXT portCandidateMap; //[Edge,[IPortCandidateSet]]
		internal Bqwq VlN4;
		internal long BlNQ = long.MaxValue;

		/// <summary>
		/// Constructs an instance using the given core layouter.
		/// </summary>
		/// <param name="coreLayouter">
		///          the core layouter to use or <code>null</code> for the default core layouter
		///          </param>
		public jlNs([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter)
		{
			affectedEdgesKey = ElHJ.FlHt;
			affectedNodesKey = ElHJ.hlHr;
		}

		private static bALm CreateConfiguration()
		{
			return new OrthogonalConfiguration {Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges};
		}

		/// <summary>
		/// Gets or sets the key of the data provider that marks the affected nodes.
		/// <para/>
		/// The default value is <seealso cref="ElHJ.hlHr"/>.
		/// </summary>
		[NotNull]
		public virtual object ujkW
		{
			get
			{
				return affectedNodesKey;
			}
			set
			{
				if (value == null)
				{
					throw new Lang.ArgumentException("null");
				}
				affectedNodesKey = value;
			}
		}

		/// <summary>
		/// Gets or sets the key of the data provider that marks the affected edges.
		/// <para/>
		/// The default value is <seealso cref="ElHJ.FlHt"/>.
		/// </summary>
		[NotNull]
		public virtual object PjkK
		{
			get
			{
				return affectedEdgesKey;
			}
			set
			{
				if (value == null)
				{
					throw new Lang.ArgumentException("null");
				}
				affectedEdgesKey = value;
			}
		}

		/// <summary>
		/// Gets or sets the routing scope of this instance.
		/// <para/>
		/// In <seealso cref="Scope.RouteAffectedEdges"/> mode this algorithm routes the edges
		/// marked by the data provider registered with <see cref="PjkK"/>.
		/// <para/>
		/// In <seealso cref="Scope.RouteEdgesAtAffectedNodes"/> mode this algorithm routes the
		/// edges at the nodes marked by the data provider registered with <see cref="ujkW"/>.
		/// </summary>
		public virtual Scope Qjkg
		{
			set
			{
				switch ((sbyte) value)
				{
					case 0:
					case 1:
					case 4:
						scope = (sbyte) value;
						break;
					default:
						throw new Lang.ArgumentException("Not a valid scope: " + ((sbyte) value).ToString());
				}
			}
			get
			{
				return (Scope) scope;
			}
		}

		/// <summary>
		/// Returns the currently configured distance between any two segments or bends of any
		/// two distinct edges in the resulting layout.
		/// <para/>
		/// The default is <code>10d</code>.
		/// </summary>
		/// <returns> the current distance between any two parallel edge segments. </returns>
		public virtual double Ojky()
		{
			return minimumDistance;
		}

		/// <summary>
		/// Sets the currently configured distance between any two segments or bends of any two
		/// distinct edges in the resulting layout.
		/// </summary>
		/// <param name="distance">
		///          the value to set for this property </param>
		/// <exception cref="Lang.ArgumentException">
		///           if argument is &lt; 0 </exception>
		public virtual void ijkS(double distance)
		{
			if (distance < 0)
			{
				throw new Lang.ArgumentException("The distance must not be less than 0!");
			}
			minimumDistance = distance;
		}

		/// <summary>
		/// Returns how much the distance between a node and its adjacent edges may be reduced
		/// down from the <see cref="Ojky"/> minimum distance.
		/// <para/>
		/// The distance is defined as a ratio of the <see cref="Ojky"/> and lies
		/// between 0 and 0.5. The default is 0.5.
		/// </summary>
		public virtual double CYha()
		{
			return nodeDistanceRatio;
		}

		/// <summary>
		/// Sets how much the distance between a node and its adjacent edges may be reduced down
		/// from the <see cref="Ojky"/> minimum distance.
		/// <para/>
		/// The distance is defined as a ratio of the <see cref="Ojky"/> and must lie
		/// between 0 and 0.5.
		/// </summary>
		/// <exception cref="Lang.ArgumentException">
		///           if argument is &lt; 0 or &gt; 0.5 </exception>
		public virtual void HYhD(double ratio)
		{
			if (ratio < 0 || ratio > 0.5)
			{
				throw new Lang.ArgumentException("The ratio must be between 0 and 0.5!");
			}
			nodeDistanceRatio = ratio;
		}

		/// <summary>
		/// Returns the currently configured minimal length of the first and last edge
		/// segments at nodes.
		/// <para/>
		/// The default is <code>50d</code>.
		/// </summary>
		/// <returns> the current minimum first/last segment length. </returns>
		public virtual double Hjki()
		{
			return minimumSegmentLength;
		}

		/// <summary>
		/// Sets the currently configured minimal length of the first and last edge
		/// segments at nodes.
		/// </summary>
		/// <param name="length">
		///          the value to set for the minimum first segment length. </param>
		/// <exception cref="Lang.ArgumentException">
		///           if argument is &lt; 0 </exception>
		/// <seealso cref="CYha()"/>
		/// <seealso cref="Ojky()"/>
		public virtual void pjkM(double length)
		{
			if (length < 0)
			{
				throw new Lang.ArgumentException("The length must not be less than 0!");
			}
			this.minimumSegmentLength = length;
		}

		internal virtual void RYh8(XqXT map)
		{
			pathMap = map;
		}

		internal virtual void tYhI(XqXT map)
		{
			portCandidateMap = map;
		}

		
		public override void ApplyLayout([NotNull] LqyC graph)
		{
			Yji9(graph);
			Phhn routedEdges = new Phhn();
			XqXT edgeMarks = graph.Cjb0();
			chOO hider = new chOO(graph);
			fqJR edgeIter = graph.Cjbp();
			while (edgeIter.vj5N())
			{
				Edge edge = edgeIter.SjnK;
				if (bALm.f(edge, graph))
				{
					if (ShouldRoute(edge, graph))
					{
						routedEdges.Add(edge);
						edgeMarks.SetBool(edge, true);
					}
				}
				else
				{
					hider.xjbP(edge);
				}
				edgeIter.fj57();
			}
			bALm configuration = CreateConfiguration();
			configuration.ijkS(Ojky());
			configuration.PjkK = PjkK;
			configuration.ujkW = ujkW;
			configuration.Qjkg = Qjkg;
			klQi helper = new klQi(graph);
			QlNU context = new QlNU(graph, helper, configuration);
			XqXT paths = pathMap != null ? pathMap : edgeMarks;
			qAKz portData = configuration.PjkT;
			eAsJ router = new eAsJ(graph, portData, paths, false);
			if (portCandidateMap == null)
			{
				portData.xj7P(Hjki());
				portData.oj7Y(CYha());
			}
			else
			{
				fqJR candidateIter = graph.Cjbp();
				while (candidateIter.vj5N())
				{
					Edge edge = candidateIter.SjnK;
					router.b(edge, (qAKz) portCandidateMap.Get(edge));
					candidateIter.fj57();
				}
			}
			configuration.ljcF(router);
			configuration.ijcp.IYqP(context);
			NlNJ pathHandler = CreatePathHandler(graph, context);
			khli state = khli.shl7(graph);
			state.nYq9();
			new tAfM {QAfJ = BlNQ}.a(routedEdges, pathHandler, context, VlN4);
			configuration.ijcp.rjb3();
			fqJR hideIter = graph.Cjbp();
			while (hideIter.vj5N())
			{
				Edge edge = hideIter.SjnK;
				if (!edgeMarks.GetBool(edge))
				{
					hider.xjbP(edge);
				}
				hideIter.fj57();
			}
			if (!state.nYq9())
			{
				(new slR2()).ApplyLayout(graph);
			}
			router.e();
			graph.Fjbv(edgeMarks);
			helper.TjeK();
			hider.xY6i();
		}

		private bool ShouldRoute(Edge edge, Graph graph)
		{
			// determine if edge should be routed
			if ((sbyte) Qjkg == 0)
			{
				return true;
			}
			if (Qjkg == Scope.RouteAffectedEdges)
			{
				// check if the edge has been affected
				IDataProvider edgeProvider = graph.ijb7(PjkK);
				if (edgeProvider == null)
				{
					return false;
				}
				return edgeProvider.GetBool(edge);
			}
			if (Qjkg == Scope.RouteEdgesAtAffectedNodes)
			{
				// check if one or both nodes of the edge are affected
				IDataProvider nodeProvider = graph.ijb7(ujkW);
				if (nodeProvider == null)
				{
					return false;
				}
				return nodeProvider.GetBool(edge.Source) || nodeProvider.GetBool(edge.Target);
			}
			return false;
		}

		private NlNJ CreatePathHandler(LqyC graph, QlNU context)
		{
			NlNJ handler = new NlNJ(context);
			fqJR edgeIter = graph.Cjbp();
			while (edgeIter.vj5N())
			{
				Edge edge = (Edge) edgeIter.sj55;
				if (bALm.c(edge, graph))
				{
					ElbN colPath = new ElbN(edge, context);
					if (colPath.SegmentCount() > 0)
					{
						handler.dYht(edge, colPath);
					}
				}
				edgeIter.fj57();
			}
			this.GroupSegments(graph, handler);
			return handler;
		}

		private void GroupSegments(LqyC graph, NlNJ handler)
		{
			Bqwq segmentsByPoint = new Bqwq();
			fqJR edgeIter = graph.Cjbp();
			while (edgeIter.vj5N())
			{
				ElbN collapsed = handler.wYhr(edgeIter.SjnK);
				if (collapsed != null)
				{
					IIterator points = collapsed.aYlH().b();
					points.Next();
					for (int i = 1; i < collapsed.SegmentCount(); i++)
					{
						if (!points.HasNext())
						{
							break;
						}
						fhpl point = (fhpl) points.Next();
						ql7P segment = collapsed.VYq8(i);
						if (!segmentsByPoint.ContainsKey(point))
						{
							segmentsByPoint.set_Item(point, segment);
						}
						else
						{
							ql7P existing = (ql7P) segmentsByPoint.get_Item(point);
							Ul7q group = existing.LYVk();
							if (group != null)
							{
								group.JYhS().Add(segment);
								segment.IYVc(group);
							}
							else
							{
								Lqf3 members = new Lqf3(5);
								members.Add(existing);
								members.Add(segment);
								group = new Ul7q(existing.dYVT(), members);
								existing.IYVc(group);
								segment.IYVc(group);
							}
						}
					}
				}
				edgeIter.fj57();
			}
			Lqf3 sortedPoints = new Lqf3(segmentsByPoint.get_Keys());
			Eqfc.a((IList<object>) sortedPoints, new PointComparer());
			fhpl previous = null;
			Ul7q currentGroup = null;
			for (int index = 0; index < sortedPoints.get_Count(); index++)
			{
				fhpl point = (fhpl) sortedPoints.get_Item(index);
				if (previous == null || !(Lang.Math.Abs(previous.X - point.X) < 1e-6) ||
					!(Lang.Math.Abs(previous.Y - point.Y) < 1e-6))
				{
					currentGroup = null;
				}
				else if (currentGroup == null)
				{
					ql7P previousSegment = (ql7P) segmentsByPoint.get_Item(previous);
					ql7P segment = (ql7P) segmentsByPoint.get_Item(point);
					if (segment.LYVk() == null)
					{
						if (previousSegment.LYVk() == null)
						{
							currentGroup = new Ul7q(previousSegment.dYVT(), new Lqf3(5));
							currentGroup.JYhS().Add(previousSegment);
							previousSegment.IYVc(currentGroup);
						}
						else
						{
							currentGroup = previousSegment.LYVk();
						}
						currentGroup.JYhS().Add(segment);
						segment.IYVc(currentGroup);
					}
					else
					{
						currentGroup = segment.LYVk();
						if (previousSegment.LYVk() == null)
						{
							currentGroup.JYhS().Add(previousSegment);
							previousSegment.IYVc(currentGroup);
						}
						else if (previousSegment.LYVk() != currentGroup)
						{
							IIterator previousMembers = mqf8.c<object>(previousSegment.LYVk().JYhS());
							while (previousMembers.HasNext())
							{
								ql7P member = (ql7P) previousMembers.Next();
								member.IYVc(currentGroup);
								currentGroup.JYhS().Add(member);
							}
						}
					}
				}
				else
				{
					ql7P segment = (ql7P) segmentsByPoint.get_Item(point);
					if (segment.LYVk() == null)
					{
						segment.IYVc(currentGroup);
						currentGroup.JYhS().Add(segment);
					}
					else
					{
						IIterator members = mqf8.c<object>(segment.LYVk().JYhS());
						while (members.HasNext())
						{
							ql7P member = (ql7P) members.Next();
							member.IYVc(currentGroup);
							currentGroup.JYhS().Add(member);
						}
					}
				}
				previous = point;
			}
		}

		private sealed class OrthogonalConfiguration : bALm
		{
		    private Plic cachedHandler;
		    public OrthogonalConfiguration() : base(null)
		    {
		    }

			protected internal override Plic kjk4(Cl2s handler)
			{
				ExtendedBoundsHandler h = new ExtendedBoundsHandler(handler);
				h.IYqV(new XA8P());
				h.IYqV(new pADJ());
				return h;
			}

			public override Plic Ujc9()
			{
				if (cachedHandler == null)
				{
					cachedHandler = base.ijcp;
				}
				if (cachedHandler == null)
				{
					El27 handler = new El27();
					cachedHandler = kjk4(handler);
				}
				return cachedHandler;
			}
		}

		private class ExtendedBoundsHandler : Plic
		{
			public ExtendedBoundsHandler(Cl2s handler) : base(handler)
			{
			}

			internal override vAxE oYlh(LqyC graph, IList<object> elements)
			{
				DqDb d = VlAI.qlVj(graph, graph.Vjbm(), graph.Cjbp());
				IIterator iterator = mqf8.c<object>(elements);
				while (iterator.HasNext())
				{
					vAxE e = ((YlMA) iterator.Next()).hj80();
					DqDb f = new DqDb(e.X, e.Y, e.Width, e.Height);
					DqDb.zqDM(d, f, d);
				}
				double g = eYlR();
				return new vAxE(d.X - g, d.Y - g, d.Aj2A + 2 * g, d.Vj2V + 2 * g);
			}
		}

		private sealed class PointComparer : IComparer<object>
		{
			public PointComparer()
			{
			}

			public int Compare(object first, object second)
			{
				fhpl d = (fhpl) first;
				fhpl e = (fhpl) second;
				if (d.X < e.X - 1e-6)
				{
					return -1;
				}
				if (d.X > e.X + 1e-6)
				{
					return 1;
				}
				if (d.Y < e.Y - 1e-6)
				{
					return -1;
				}
				if (d.Y > e.Y + 1e-6)
				{
					return 1;
				}
				return gqw7.a(d.X + d.Y - (e.X + e.Y));
			}
		}
	}
}
