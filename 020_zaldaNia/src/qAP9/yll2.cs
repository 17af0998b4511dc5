namespace qAP9
{
	using System;
	using System.Collections.Generic;

	using Edge = zaldaNia.Algorithms.Edge;

	/// <summary>
	/// Runs a core layout and afterwards moves the source and target ports of the edges to the positions
	/// proposed by the registered port candidate calculators.
	/// </summary>
	public class yll2 : nAvr, mqZr, jAYF
	{
		/// <summary>
		/// Edges whose original port parameters have been stored.
		/// </summary>
		private Phhn changedEdges;

		/// <summary>
		/// Stores original port parameters so they can be restored after the ports were moved.
		/// </summary>
		private Bqwq originalParameters;

		/// <summary>
		/// Specifies the minimum distance between two points that is required to consider them as being
		/// unique.
		/// </summary>
		protected double bllM = 0.2;

		/// <summary>
		/// Creates a stage and sets the core layout. </summary>
		/// <param name="coreLayout"> the core layout </param>
		public yll2([CanBeNull] jAYF coreLayout = null) : base(coreLayout)
		{
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			jAYF coreLayout = fjMc;
			if (coreLayout != null)
			{
				coreLayout.ApplyLayout(graph);
			}
			DjIb(graph);
			RestorePortParameters(graph);
		}

		/// <summary>
		/// Moves the edge ends to the positions proposed by the port candidate calculators.
		/// </summary>
		/// <param name="graph"> the graph holding the layout </param>
		protected virtual void DjIb([NotNull] LqyC graph)
		{
			double eps = 0.001;
			IDataProvider sourceCalculators = graph.ijb7(alH5.PlHo);
			IDataProvider targetCalculators = graph.ijb7(alH5.elHW);
			IDataProvider sourceConstraints = graph.ijb7(Ulh1.Wlhm);
			IDataProvider targetConstraints = graph.ijb7(Ulh1.Rlhp);

			fqJR it = graph.Cjbp();
			while (it.vj5N())
			{
				Edge edge = it.SjnK;
				RAY7 points = graph.Pj2h(edge);

				NlHg calculator = null;
				if (sourceCalculators != null && !IsStrong(sourceConstraints, edge))
				{
					calculator = (NlHg) sourceCalculators.Get(edge);
				}
				if (calculator != null)
				{
					rAp6 srcNode = edge.Source;
					fhpl next = points.Jjep() > 0 ? points.kje9(0) : graph.wjaN(edge);
					fhpl sourcePoint = graph.ajbS(edge);
					double sx = sourcePoint.rhp3;
					double sy = sourcePoint.LhpO;
					double dx = sx - next.rhp3;
					double dy = sy - next.LhpO;
					double len = Math.Sqrt(dx * dx + dy * dy);
					if (len > eps)
					{
						dx /= len;
						dy /= len;
						fhpl srcNodePos = graph.JjK9(srcNode);
						fhpl offset = calculator.sjeu(graph.yj2l(srcNode), sx - srcNodePos.rhp3, sy - srcNodePos.LhpO, dx, dy);
						if (offset != null && !JjIi(srcNodePos.rhp3 + offset.rhp3, srcNodePos.LhpO + offset.LhpO, sx, sy))
						{
							if (Math.Abs(dy * (srcNodePos.rhp3 + offset.rhp3 - next.rhp3) - dx * (srcNodePos.LhpO + offset.LhpO - next.LhpO)) > eps)
							{
								points.ojeF(sx, sy);
								for (int index = points.Jjep() - 1; index > 0; index--)
								{
									fhpl previous = points.kje9(index - 1);
									points.YjeU(index, previous.rhp3, previous.LhpO);
								}
								points.YjeU(0, sx, sy);
							}
							StorePortParameters(graph, edge);
							graph.sjai(edge, offset);
						}
					}
				}

				calculator = null;
				if (targetCalculators != null && !IsStrong(targetConstraints, edge))
				{
					calculator = (NlHg) targetCalculators.Get(edge);
				}
				if (calculator != null)
				{
					fhpl previous = points.Jjep() > 0 ? points.kje9(points.Jjep() - 1) : graph.ajbS(edge);
					fhpl targetPoint = graph.wjaN(edge);
					double tx = targetPoint.rhp3;
					double ty = targetPoint.LhpO;
					double dx = tx - previous.rhp3;
					double dy = ty - previous.LhpO;
					double len = Math.Sqrt(dx * dx + dy * dy);
					if (len > eps)
					{
						dx /= len;
						dy /= len;
						rAp6 tgtNode = edge.Target;
						fhpl tgtNodePos = graph.JjK9(tgtNode);
						fhpl offset = calculator.sjeu(graph.yj2l(tgtNode), tx - tgtNodePos.rhp3, ty - tgtNodePos.LhpO, dx, dy);
						if (offset != null && !JjIi(tgtNodePos.rhp3 + offset.rhp3, tgtNodePos.LhpO + offset.LhpO, tx, ty))
						{
							if (Math.Abs(dy * (tgtNodePos.rhp3 + offset.rhp3 - previous.rhp3) - dx * (tgtNodePos.LhpO + offset.LhpO - previous.LhpO)) > eps)
							{
								points.ojeF(tx, ty);
							}
							StorePortParameters(graph, edge);
							graph.PjaM(edge, offset);
						}
					}
				}
				it.fj57();
			}
		}

		protected virtual bool JjIi(double x1, double y1, double x2, double y2) => System.Math.Abs(x1 - x2) < bllM && System.Math.Abs(y1 - y2) < bllM;

		private static bool IsStrong(IDataProvider constraints, Edge edge)
		{
			return constraints != null && constraints.Get(edge) is Jlly constraint && constraint.VjIt();
		}

		private void StorePortParameters(LqyC graph, Edge edge)
		{
			PAYe[] ports = graph.tj2G(edge);
			if (ports != null)
			{
				if (originalParameters == null)
				{
					originalParameters = new Bqwq();
					changedEdges = new Phhn();
				}
				if (originalParameters.ContainsKey(edge))
				{
					return;
				}
				originalParameters.set_Item(edge, null);
				for (var i = 0; i < ports.Length; i++)
				{
					PAYe port = ports[i];
					nhmK value = port.hjez.HjEM(port.CjeS.lj5o, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), port.djeQ);
					originalParameters.set_Item(port, new nhmK(value));
				}
				changedEdges.Add(edge);
			}
		}

		private void RestorePortParameters(LqyC graph)
		{
			if (originalParameters != null)
			{
				fqJR enumerator = changedEdges.thhs();
				while (enumerator.vj5N())
				{
					Edge edge = enumerator.SjnK;
					PAYe[] array = graph.tj2G(edge);
					if (array != null)
					{
						for (var i = 0; i < array.Length; i++)
						{
							PAYe port = array[i];
							nhmK original = (nhmK) originalParameters.get_Item(port);
							port.djeQ = port.hjez.GjEb(original, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target));
						}
					}
					enumerator.fj57();
				}
			}
			originalParameters = null;
			changedEdges = null;
		}
	}

	/// <summary>
	/// Specifies a possible port placement at a node.
	/// <para>
	/// A port candidate specifies the sides of a node at which a port may be placed, an optional exact
	/// position relative to the node center and a cost for locating a port there.
	/// </para>
	/// </summary>
	public class LllN
	{
		private double xOffset;
		private double yOffset;
		private bool fixedPosition;
		private int sides;
		private double cost;

		private LllN(double x, double y, bool fixedPosition, lqzF side, double cost)
		{
			xOffset = x;
			yOffset = y;
			this.fixedPosition = fixedPosition;
			sides = (int) side & 0xff;
			this.cost = cost;
		}

		/// <summary>
		/// Returns whether this instance allows a placement at the queried side.
		/// </summary>
		/// <param name="queriedSide"> the queried side </param>
		/// <returns> <c>true</c> if the side is allowed, <c>false</c> otherwise </returns>
		public virtual bool WjIM(lqzF queriedSide)
		{
			return ((sides & (int)queriedSide) != 0);
		}

		public virtual lqzF WjI7()
		{
			return (lqzF) sides;
		}

		public virtual bool XjIk
		{
			get
			{
				return fixedPosition;
			}
		}

		public virtual double Qjx2()
		{
			return xOffset;
		}

		public virtual double VjIx()
		{
			return yOffset;
		}

		/// <summary>
		/// Returns an instance that models a port candidate at the specified side of a node with zero cost.
		/// <para>
		/// This method caches its results.
		/// </para>
		/// </summary>
		/// <param name="side"> the side </param>
		/// <returns> a candidate for the specified side </returns>
		[NotNull]
		public static LllN Cll7(lqzF side)
		{
			return wllk(side, 0.0);
		}

		/// <summary>
		/// Returns an instance that models a port candidate at the specified side of a node using the
		/// specified cost.
		/// <para>
		/// This method caches its results for the case that a cost of <c>0.0</c> or <c>1.0</c> is
		/// used.
		/// </para>
		/// </summary>
		/// <param name="side"> the side </param>
		/// <param name="cost"> the cost </param>
		/// <returns> a candidate for the specified side </returns>
		[NotNull]
		public static LllN wllk(lqzF side, double cost)
		{
			int i = (int) side & 0xff;
			if (cost == 0.0)
			{
				lqzF e = (side);
				LllN candidate = zeroCostCandidates[i];
				if (candidate != null)
				{
					return candidate;
				}
				zeroCostCandidates[i] = candidate = new LllN(0.0, 0.0, false, e, 0.0);
				return candidate;
			}
			if (cost == 1.0)
			{
				lqzF e = (side);

				LllN candidate = unitCostCandidates[i];
				if (candidate != null)
				{
					return candidate;
				}
				unitCostCandidates[i] = candidate = new LllN(0.0, 0.0, false, e, 1.0);
				return candidate;
			}
			return new LllN(0.0, 0.0, false, side, cost);
		}

		/// <summary>
		/// Returns an instance that models a port candidate where the exact position of the port is already
		/// known.
		/// </summary>
		/// <param name="x"> x-coordinate relative to node center </param>
		/// <param name="y"> y-coordinate relative to node center </param>
		/// <param name="side"> the side specification </param>
		/// <param name="cost"> the cost, by default <c>0.0</c> </param>
		/// <returns> a candidate with an exact position </returns>
		[NotNull]
		public static LllN nllc(double x, double y, lqzF side, double cost = 0.0)
		{
			return new LllN(x, y, true, side, cost);
		}

		/// <summary>
		/// Convenience factory method that creates a port candidate from the specified port constraint simply by
		/// using its side constraint.
		/// </summary>
		/// <param name="fromPortConstraint"> the specified port constraint </param>
		/// <returns> a port candidate whose side comes from the specified constraint </returns>
		[NotNull]
		public static LllN Olld([NotNull] Jlly fromPortConstraint)
		{
			if (fromPortConstraint.vjIS())
			{
				return Cll7(lqzF.ANY);
			}
			return Cll7((lqzF) fromPortConstraint.BjIn());
		}

		public override bool Equals(object c)
		{
			if (this == c)
			{
				return true;
			}
			if (!(c is LllN) || c.GetType() != GetType())
			{
				return false;
			}
			LllN pc = (LllN) c;
			return pc.fixedPosition == fixedPosition && pc.xOffset == xOffset && pc.cost == cost && pc.yOffset == yOffset && pc.sides == sides;
		}

		public override int GetHashCode()
		{
			return (fixedPosition ? (1 << 12) : 0) + sides + (int)(gqw7.f(cost) + gqw7.f(xOffset) + gqw7.f(yOffset));
		}

		/// <summary>
		/// Returns a port constraint whose side is derived from the side of this candidate.
		/// <para>
		/// Flow-relative sides are mapped to absolute sides; combinations of sides result in a constraint
		/// without a side.
		/// </para>
		/// </summary>
		/// <returns> a port constraint instance </returns>
		[NotNull]
		public virtual Jlly ijIg()
		{
			Nqzi side;
			switch (WjI7())
			{
				case lqzF.NORTH:
				case lqzF.AGAINST_FLOW:
					side = Nqzi.NORTH;
					break;

				case lqzF.SOUTH:
				case lqzF.WITH_FLOW:
					side = Nqzi.SOUTH;
					break;

				case lqzF.EAST:
				case lqzF.LEFT_IN_FLOW:
					side = Nqzi.EAST;
					break;

				case lqzF.WEST:
				case lqzF.RIGHT_IN_FLOW:
					side = Nqzi.WEST;
					break;

				default:
					side = Nqzi.NONE;
					break;
			}
			return Jlly.Create(side, XjIk);
		}

		/// <summary>
		/// Returns a port constraint whose side is derived from the side of this candidate after applying
		/// the given orientation.
		/// </summary>
		/// <param name="rotation"> the orientation of the layout </param>
		/// <returns> a port constraint instance </returns>
		[NotNull]
		public virtual Jlly YjI5(YqQ4 rotation)
		{
			Nqzi side;
			switch (sjIX(rotation))
			{
				case lqzF.NORTH:
				case lqzF.AGAINST_FLOW:
					side = Nqzi.NORTH;
					break;

				case lqzF.SOUTH:
				case lqzF.WITH_FLOW:
					side = Nqzi.SOUTH;
					break;

				case lqzF.EAST:
				case lqzF.LEFT_IN_FLOW:
					side = Nqzi.EAST;
					break;

				case lqzF.WEST:
				case lqzF.RIGHT_IN_FLOW:
					side = Nqzi.WEST;
					break;

				default:
					side = Nqzi.NONE;
					break;
			}
			return Jlly.Create(side, XjIk);
		}

		/// <summary>
		/// Returns the x offset of the port for the given orientation and mirroring.
		/// </summary>
		/// <param name="orientation"> the orientation of the layout </param>
		/// <param name="mirror"> the mirroring applied to the layout </param>
		/// <returns> the x offset for the port </returns>
		public virtual double hjIJ(YqQ4 orientation, Wqzp mirror)
		{
			switch (orientation)
			{
				case YqQ4.LeftToRight:
					return (mirror & Wqzp.LeftToRight) != 0 ? VjIx() : -VjIx();
				case YqQ4.BottomToTop:
					return (mirror & Wqzp.BottomToTop) != 0 ? Qjx2() : -Qjx2();
				case YqQ4.RightToLeft:
					return (mirror & Wqzp.RightToLeft) != 0 ? -VjIx() : VjIx();
				default:
					return (mirror & Wqzp.TopToBottom) != 0 ? -Qjx2() : Qjx2();
			}
		}

		/// <summary>
		/// Returns the y offset of the port for the given orientation.
		/// </summary>
		/// <param name="orientation"> the orientation of the layout </param>
		/// <param name="mirror"> the mirroring applied to the layout </param>
		/// <returns> the y offset for the port </returns>
		public virtual double mjIK(YqQ4 orientation, Wqzp mirror)
		{
			switch (orientation)
			{
				case YqQ4.LeftToRight:
					return Qjx2();
				case YqQ4.BottomToTop:
					return -VjIx();
				case YqQ4.RightToLeft:
					return -Qjx2();
				default:
					return VjIx();
			}
		}

		/// <summary>
		/// Returns the x offset of the port for the given orientation.
		/// </summary>
		/// <param name="orientation"> the orientation of the layout </param>
		/// <returns> the x offset for the port </returns>
		public virtual double hjIJ(YqQ4 orientation)
		{
			switch (orientation)
			{
				case YqQ4.LeftToRight:
					return -VjIx();
				case YqQ4.BottomToTop:
					return Qjx2();
				case YqQ4.RightToLeft:
					return VjIx();
				default:
					return Qjx2();
			}
		}

		/// <summary>
		/// Returns the y offset of the port for the given orientation.
		/// </summary>
		/// <param name="orientation"> the orientation of the layout </param>
		/// <returns> the y offset for the port </returns>
		public virtual double mjIK(YqQ4 orientation)
		{
			switch (orientation)
			{
				case YqQ4.LeftToRight:
					return Qjx2();
				case YqQ4.BottomToTop:
					return -VjIx();
				case YqQ4.RightToLeft:
					return -Qjx2();
				default:
					return VjIx();
			}
		}

		public override string ToString()
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder(50);
			s.Append("PortCandidate(");
			s.Append('(').Append(xOffset).Append(':').Append(yOffset).Append(')');
			s.Append(fixedPosition ? "[fixed]" : "[free]");
			if (WjIM(lqzF.NORTH))
			{
				s.Append(" NORTH");
			}
			if (WjIM(lqzF.EAST))
			{
				s.Append(" EAST");
			}
			if (WjIM(lqzF.SOUTH))
			{
				s.Append(" SOUTH");
			}
			if (WjIM(lqzF.WEST))
			{
				s.Append(" WEST");
			}
			if (WjIM(lqzF.AGAINST_FLOW))
			{
				s.Append(" AGAINST_THE_FLOW");
			}
			if (WjIM(lqzF.WITH_FLOW))
			{
				s.Append(" WITH_THE_FLOW");
			}
			if (WjIM(lqzF.LEFT_IN_FLOW))
			{
				s.Append(" LEFT_IN_FLOW");
			}
			if (WjIM(lqzF.RIGHT_IN_FLOW))
			{
				s.Append(" RIGHT_IN_FLOW");
			}
			s.Append(", cost=");
			s.Append(cost);
			s.Append(')');
			return s.ToString();
		}

		public virtual double EjIW()
		{
			return cost;
		}

		public virtual lqzF sjIX(YqQ4 rotation)
		{
			sbyte[] rotMap;
			switch (rotation)
			{
				case YqQ4.LeftToRight:
					rotMap = sidesLeftToRight;
					break;
				case YqQ4.BottomToTop:
					rotMap = sidesBottomToTop;
					break;
				case YqQ4.RightToLeft:
					rotMap = sidesRightToLeft;
					break;
				default:
					return WjI7();
			}

			lqzF side = WjI7();
			int sideIndex = (int) side & 0xf;
			return (lqzF)(((int) side & ~0xf) | rotMap[sideIndex]);
		}

		private static readonly LllN[] zeroCostCandidates = new LllN[256];
		private static readonly LllN[] unitCostCandidates = new LllN[256];

		[NotNull]
		public static readonly phhg<ICollection<LllN>> dllK = new phhg<ICollection<LllN>>(typeof(LllN), "PortCandidate", "SourcePortCandidateCollectionDpKey");

		[NotNull]
		public static readonly phhg<ICollection<LllN>> sllC = new phhg<ICollection<LllN>>(typeof(LllN), "PortCandidate", "TargetPortCandidateCollectionDpKey");

		private static readonly sbyte[] sidesBottomToTop = new sbyte[]{0, 2, 1, 3, 4, 6, 5, 7, 8, 10, 9, 11, 12, 14, 13, 15};
		private static readonly sbyte[] sidesLeftToRight = new sbyte[]{0, 4, 8, 12, 2, 6, 10, 14, 1, 5, 9, 13, 3, 7, 11, 15};
		private static readonly sbyte[] sidesRightToLeft = new sbyte[]{0, 8, 4, 12, 1, 9, 5, 13, 2, 10, 6, 14, 3, 11, 7, 15};
	}

	/// <summary>
	/// Represents a placement side constraint for a source or target port.
	/// <para>
	/// A constraint names one side of a node or no side at all, and is either strong or weak.
	/// </para>
	/// </summary>
	public class Jlly
	{
		private static readonly Jlly anySideWeak = new Jlly(Nqzi.NONE, false);
		private static readonly Jlly northWeak = new Jlly(Nqzi.NORTH, false);
		private static readonly Jlly southWeak = new Jlly(Nqzi.SOUTH, false);
		private static readonly Jlly eastWeak = new Jlly(Nqzi.EAST, false);
		private static readonly Jlly westWeak = new Jlly(Nqzi.WEST, false);

		private static readonly Jlly anySideStrong = new Jlly(Nqzi.NONE, true);
		private static readonly Jlly eastStrong = new Jlly(Nqzi.EAST, true);
		private static readonly Jlly westStrong = new Jlly(Nqzi.WEST, true);
		private static readonly Jlly northStrong = new Jlly(Nqzi.NORTH, true);
		private static readonly Jlly southStrong = new Jlly(Nqzi.SOUTH, true);

		private sbyte side;
		private bool strong;
		private Jlly(Nqzi side, bool strong)
		{
			this.side = (sbyte) side;
			this.strong = strong;
		}

		/// <summary>
		/// Returns whether or not this is a strong constraint.
		/// </summary>
		/// <returns> whether or not this is a strong constraint </returns>
		public virtual bool VjIt()
		{
			return strong;
		}

		public virtual Nqzi BjIn()
		{
			return (Nqzi) side;
		}

		public virtual bool JjIa()
		{
			return BjIn() == Nqzi.NORTH;
		}

		public virtual bool XjI8()
		{
			return BjIn() == Nqzi.SOUTH;
		}

		public virtual bool WjIf()
		{
			return BjIn() == Nqzi.EAST;
		}

		public virtual bool TjIZ()
		{
			return BjIn() == Nqzi.WEST;
		}

		public virtual bool vjIS()
		{
			return BjIn() == Nqzi.NONE;
		}

		/// <summary>
		/// Checks whether or not the given edge is constrained regarding its source or target port.
		/// </summary>
		/// <param name="graph"> the graph in question </param>
		/// <param name="e"> the edge in question </param>
		/// <returns> <c>true</c> iff for the given edge a side constraint is specified </returns>
		public static bool zllS([NotNull] LqyC graph, [NotNull] Edge e)
		{
			return ell4(graph, e) || pllQ(graph, e);
		}

		/// <summary>
		/// Checks whether or not the source end of the given edge is constrained, that is, whether its
		/// constraint names a side or is strong.
		/// </summary>
		/// <param name="graph"> the graph in question </param>
		/// <param name="e"> the edge in question </param>
		/// <returns> <c>true</c> iff for the given edge a source constraint is specified </returns>
		public static bool ell4([NotNull] LqyC graph, [NotNull] Edge e)
		{
			Jlly c = zllz(graph, e);
			return c is null ? false : c.BjIn() != Nqzi.NONE ? true : c.strong;
		}

		/// <summary>
		/// Checks whether or not the target end of the given edge is constrained, that is, whether its
		/// constraint names a side or is strong.
		/// </summary>
		/// <param name="graph"> the graph holding the layout </param>
		/// <param name="e"> the edge in question </param>
		/// <returns> <c>true</c> iff a target port constraint is specified for the given edge </returns>
		public static bool pllQ([NotNull] LqyC graph, [NotNull] Edge e)
		{
			Jlly c = QlhH(graph, e);
			return c is null ? false : c.BjIn() != Nqzi.NONE ? true : c.strong;
		}

		/// <summary>
		/// Returns the source port constraint registered for the given edge.
		/// </summary>
		/// <param name="graph"> the graph in question </param>
		/// <param name="e"> the edge in question </param>
		/// <returns> the source port constraint or <c>null</c> </returns>
		[CanBeNull]
		public static Jlly zllz([NotNull] LqyC graph, [NotNull] Edge e)
		{
			IDataProvider dp = graph.ijb7(Ulh1.Wlhm);
			return (dp is null) ? null : (Jlly) dp.Get(e);
		}

		/// <summary>
		/// Returns the target port constraint registered for the given edge.
		/// </summary>
		/// <param name="graph"> the graph holding the layout </param>
		/// <param name="e"> the edge in question </param>
		/// <returns> the target port constraint or <c>null</c> </returns>
		[CanBeNull]
		public static Jlly QlhH([NotNull] LqyC graph, [NotNull] Edge e)
		{
			IDataProvider dp = graph.ijb7(Ulh1.Rlhp);
			return (dp is null) ? null : (Jlly) dp.Get(e);
		}

		public override int GetHashCode()
		{
			return (strong ? (1 << 10) : 0) + side;
		}
		public override bool Equals(object o)
		{
			if (this == o)
			{
				return true;
			}
			if (!(o is Jlly) || o.GetType() != GetType())
			{
				return false;
			}
			Jlly ppc = (Jlly) o;
			return ppc.strong == strong && ppc.side == side;
		}

		/// <summary>
		/// Returns the port constraint specified by a given side and flag indicating a strong constraint.
		/// </summary>
		/// <param name="side"> the side </param>
		/// <param name="strong"> whether or not the constraint is a strong one </param>
		/// <returns> a port constraint instance </returns>
		/// <exception cref="ArgumentException">
		///          when <paramref name="side"/> is unknown </exception>
		[NotNull]
		public static Jlly Create(Nqzi side, bool strong = false)
		{
			if (strong)
			{
				switch (side)
				{
					case Nqzi.NONE:
						return anySideStrong;
					case Nqzi.NORTH:
						return northStrong;
					case Nqzi.SOUTH:
						return southStrong;
					case Nqzi.EAST:
						return eastStrong;
					case Nqzi.WEST:
						return westStrong;
					default:
						throw new System.ArgumentException("Unknown side value: " + (sbyte) side);
				}
			}
			else
			{
				switch (side)
				{
					case Nqzi.NONE:
						return anySideWeak;
					case Nqzi.NORTH:
						return northWeak;
					case Nqzi.SOUTH:
						return southWeak;
					case Nqzi.EAST:
						return eastWeak;
					case Nqzi.WEST:
						return westWeak;
					default:
						throw new System.ArgumentException("Unknown side value: " + (sbyte) side);
				}
			}
		}

		public override string ToString()
		{
			string s;
			switch (BjIn())
			{
				case Nqzi.NONE:
					return strong ? "ANY_SIDE [strong] [-]" : "ANY_SIDE [-]";
				case Nqzi.NORTH:
					s = "NORTH";
					break;
				case Nqzi.SOUTH:
					s = "SOUTH";
					break;
				case Nqzi.EAST:
					s = "EAST";
					break;
				case Nqzi.WEST:
					s = "WEST";
					break;
				default:
					s = null;
					break;
			}

			return strong ? s + " [strong] " : s;
		}
	}

	/// <summary>
	/// Determines port constraints for edge ends from the current layout, by checking which side of the
	/// node's border the first or last edge segment crosses.
	/// </summary>
	public class llhO
	{
		public llhO()
		{
		}

		/// <summary>
		/// Creates a port constraint for the specified end of the specified edge whose side is the node side
		/// crossed by the edge's end segment.
		/// </summary>
		/// <param name="graph"> the graph in question </param>
		/// <param name="edge"> the edge in question </param>
		/// <param name="sourcePoint"> <c>true</c> if the source of the edge is desired, <c>false</c>
		///          if the target is queried </param>
		/// <param name="strong"> whether or not the port constraint is strong </param>
		/// <returns> a port constraint for the edge end </returns>
		[NotNull]
		public virtual Jlly KjI4([NotNull] LqyC graph, [NotNull] Edge edge, bool sourcePoint, bool strong)
		{
			rAp6 node = sourcePoint ? edge.Source : edge.Target;
			double x1 = graph.nja3(node) - 2;
			double y1 = graph.rjaO(node) - 2;
			double x2 = x1 + graph.rjam(node) + 4;
			double y2 = y1 + graph.Cjap(node) + 4;
			mhpm path = graph.hja6(edge);
			AA4F segment;
			if (sourcePoint)
			{
				segment = path.chp0(0);
			}
			else
			{
				segment = path.chp0(path.EhpF() - 2);
			}
			fhpl p2 = segment.mjxT;
			fhpl p = segment.djx6;

			if (ih1s.Xh1Q(x1, y1, x1, y2, p2.rhp3, p2.LhpO, p.rhp3, p.LhpO))
			{
				return Jlly.Create(Nqzi.WEST, strong);
			}

			if (ih1s.Xh1Q(x1, y1, x2, y1, p2.rhp3, p2.LhpO, p.rhp3, p.LhpO))
			{
				return Jlly.Create(Nqzi.NORTH, strong);
			}

			if (ih1s.Xh1Q(x2, y2, x1, y2, p2.rhp3, p2.LhpO, p.rhp3, p.LhpO))
			{
				return Jlly.Create(Nqzi.SOUTH, strong);
			}

			if (ih1s.Xh1Q(x2, y2, x2, y1, p2.rhp3, p2.LhpO, p.rhp3, p.LhpO))
			{
				return Jlly.Create(Nqzi.EAST, strong);
			}
			return Jlly.Create(Nqzi.NONE, strong);
		}

		/// <summary>
		/// Determines port constraints for both ends of all edges and registers them in the given maps.
		/// </summary>
		/// <param name="graph"> the graph in question </param>
		/// <param name="spcMap"> the map which is used to map edges to their source constraints </param>
		/// <param name="tpcMap"> the map mapping edges to target constraints </param>
		public virtual void HjIQ([NotNull] LqyC graph, [NotNull] XqXT spcMap, [NotNull] XqXT tpcMap)
		{
			HjIQ(graph, graph.Cjbp(), spcMap, false, tpcMap, false);
		}

		/// <summary>
		/// Determines port constraints for both ends of the given edges and registers them in the given maps.
		/// </summary>
		/// <param name="graph"> the graph in question </param>
		/// <param name="ec"> the edge cursor which provides the edges in question </param>
		/// <param name="spcMap"> the map which is used to map edges to their source constraints </param>
		/// <param name="strongSource"> whether or not a source constraint should be strong </param>
		/// <param name="tpcMap"> the map mapping edges to target constraints </param>
		/// <param name="strongTarget"> whether or not a target constraint should be strong </param>
		public virtual void HjIQ([NotNull] LqyC graph, [NotNull] fqJR ec, [NotNull] XqXT spcMap, bool strongSource, [NotNull] XqXT tpcMap, bool strongTarget)
		{
			while (ec.vj5N())
			{
				Edge edge = ec.SjnK;
				spcMap.Set(edge, KjI4(graph, edge, true, strongSource));
				tpcMap.Set(edge, KjI4(graph, edge, false, strongTarget));
				ec.fj57();
			}
		}
	}

	/// <summary>
	/// Holds the data provider keys used to register port constraints and group ids at edges.
	/// </summary>
	public static class Ulh1
	{
		/// <summary>
		/// Key for the port constraint of an edge's source end.
		/// </summary>
		[NotNull]
		public static readonly phhg<Jlly> Wlhm = new phhg<Jlly>(typeof(Ulh1), "PortConstraintKeys", "SourcePortConstraintDpKey");

		/// <summary>
		/// Key for the port constraint of an edge's target end.
		/// </summary>
		[NotNull]
		public static readonly phhg<Jlly> Rlhp = new phhg<Jlly>(typeof(Ulh1), "PortConstraintKeys", "TargetPortConstraintDpKey");

		/// <summary>
		/// Key for an optional group id of an edge's source end.
		/// </summary>
		[NotNull]
		public static readonly phhg<object> ylh9 = new phhg<object>(typeof(Ulh1), "PortConstraintKeys", "SourceGroupIdDpKey");

		/// <summary>
		/// Key for an optional group id of an edge's target end.
		/// </summary>
		[NotNull]
		public static readonly phhg<object> qlhU = new phhg<object>(typeof(Ulh1), "PortConstraintKeys", "TargetGroupIdDpKey");

		/// <summary>
		/// Key for an optional port group id of an edge's source end.
		/// </summary>
		[NotNull]
		public static readonly phhg<object> RlhF = new phhg<object>(typeof(Ulh1), "PortConstraintKeys", "SourcePortGroupIdDpKey");

		/// <summary>
		/// Key for an optional port group id of an edge's target end.
		/// </summary>
		[NotNull]
		public static readonly phhg<object> vlhT = new phhg<object>(typeof(Ulh1), "PortConstraintKeys", "TargetPortGroupIdDpKey");
	}
}
