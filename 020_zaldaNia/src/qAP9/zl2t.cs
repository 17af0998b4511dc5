/*
 * Places the successor shapes of a local root side by side along a shared bus line, then gives
 * every outgoing edge a bend point on that bus. jl1W wraps a working shape that is derived from an
 * original shape and a matrix, and offers moves, offsets and border merges on it. kl1C.njbw drives
 * the layout: it places each child against the bus and against a border that grows from the
 * children already placed, aligns the root, and adds the bend points. Wrappers are re-synced with
 * WjSr after they are moved or merged. AdjustShape ends the layout by setting port constraints.
 */
using IlmA;
using KAFY;
using qAP9;
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Most members just delegate to the working shape; the rest build moves, distances and border
	/// merges on top of it.
	/// </summary>
	public class jl1W
	{
		private nlpX originalShape;

		private Ql1F modificationMatrix;

		/// <summary>
		/// Every move and query acts on this shape, which is built in the constructor from
		/// originalShape and the matrix's PuYr() value.
		/// </summary>
		private nlpX shape;

		/// <summary>
		/// Leaves every field null, so a subclass that uses it must override each member that reads
		/// shape.
		/// </summary>
		protected jl1W()
		{
		}

		/// <summary>
		/// Throws ArgumentNullException for a null shape or matrix; d is checked first, so when
		/// both are null the error names originalShape.
		/// </summary>
		internal jl1W(Ql1F c, nlpX d)
		{
			if (d == null)
			{
				throw new ArgumentNullException("originalShape", "originalShape was null");
			}
			if (c == null)
			{
				throw new ArgumentNullException("modificationMatrix", "modificationMatrix was null");
			}
			originalShape = d;
			modificationMatrix = c;
			shape = d.SlpD(c.PuYr());
		}

		internal virtual void sjSF(double c, double d)
		{
			shape.flpK(c, d);
		}

		internal virtual void BjST(double c, double d, double e, double f)
		{
			shape.Mlpt(c, d, e, f);
		}

		internal virtual void MjS0(double c, double d, double e, double f)
		{
			shape.mlpL(c, d, e, f);
		}

		internal virtual zh1E VjS6(int c)
		{
			return shape.Olps(c);
		}

		internal virtual void FjSv(int c, zh1E d)
		{
			shape.a(c, d);
		}

		internal virtual DqDb sjSB()
		{
			return shape.SlpZ;
		}

		internal virtual nlpX.ml92 SjSE()
		{
			return shape.a();
		}

		internal virtual nlpX.bl97 HjSe()
		{
			return shape.b();
		}

		internal virtual double hjS2()
		{
			return shape.wlpy();
		}

		internal virtual double EjSb()
		{
			return shape.tlp4();
		}

		internal virtual double PjSi()
		{
			return shape.Fl9G();
		}

		/// <summary>
		/// Midpoint of Nl9h and kl9A; for example, 2 and 8 give 5.
		/// </summary>
		internal virtual double ajKU()
		{
			return (shape.Nl9h() + shape.kl9A()) * 0.5;
		}

		internal virtual double EjKF()
		{
			return (shape.Fl9G() + shape.il9q()) * 0.5;
		}

		internal virtual double PjSM()
		{
			return shape.Nl9h();
		}

		internal virtual double KjSN()
		{
			return shape.kl9A();
		}

		internal virtual double rjS7()
		{
			return shape.il9q();
		}

		internal virtual double vjSk()
		{
			return shape.ml9j();
		}

		internal virtual double pjSc()
		{
			return shape.ol9u();
		}

		internal virtual void ljSd()
		{
			shape.vlpJ();
		}

		/// <summary>
		/// The offset variants add c to PjSM and PjSi but subtract it from KjSN and rjS7, so a
		/// positive c widens both differences (rjam grows by 2c).
		/// </summary>
		internal virtual double PjSM(double c)
		{
			return PjSM() + c;
		}

		internal virtual double PjSi(double c)
		{
			return PjSi() + c;
		}

		internal virtual double KjSN(double c)
		{
			return KjSN() - c;
		}

		internal virtual double rjS7(double c)
		{
			return rjS7() - c;
		}

		/// <summary>
		/// Merges the other working shape into this one via Ulpn, and only then runs WjSr on both
		/// wrappers, so the sync works on the merged result.
		/// </summary>
		internal virtual void ojSx(jl1W c)
		{
			shape.Ulpn(c.shape);
			WjSr();
			c.WjSr();
		}

		/// <summary>
		/// Single-axis moves: vjSg and EjSJ pass +c as the first component of YjSK and EjSX passes
		/// -c; mjSW and AjSo pass +c as the second component and bjS5 passes -c.
		/// </summary>
		internal virtual void vjSg(double c)
		{
			EjSJ(c);
		}

		internal virtual void bjS5(double c)
		{
			AjSo(-c);
		}

		internal virtual void AjSo(double c)
		{
			YjSK(0.0, c);
		}

		internal virtual void mjSW(double c)
		{
			AjSo(c);
		}

		internal virtual void EjSX(double c)
		{
			EjSJ(-c);
		}

		internal virtual void EjSJ(double c)
		{
			YjSK(c, 0.0);
		}

		internal virtual void YjSK(double c, double d)
		{
			shape.zlpa(c, d);
		}

		internal virtual nlpX njSC()
		{
			return originalShape;
		}

		/// <summary>
		/// Hands originalShape and modificationMatrix to the working shape's zlp8; it is called
		/// after moves and merges.
		/// </summary>
		internal virtual void WjSr()
		{
			shape.zlp8(originalShape, modificationMatrix);
		}

		internal virtual yl17 kjSt(zh1E c, double d)
		{
			return MoveToBorder(yl17.kl1d, c, d, false);
		}

		internal virtual yl17 ujSL(zh1E c, double d)
		{
			return MoveToBorder(yl17.Rl1c, c, d, false);
		}

		internal virtual yl17 bjSn(zh1E c, double d)
		{
			return MoveToBorder(yl17.Sl1x, c, d, false);
		}

		internal virtual yl17 XjSs(zh1E c, double d)
		{
			return XjSs(c, d, false);
		}

		internal virtual yl17 kjSt(zh1E c)
		{
			return MoveToBorder(yl17.kl1d, c, 0.0, false);
		}

		internal virtual yl17 ujSL(zh1E c)
		{
			return MoveToBorder(yl17.Rl1c, c, 0.0, false);
		}

		internal virtual yl17 bjSn(zh1E c)
		{
			return MoveToBorder(yl17.Sl1x, c, 0.0, false);
		}

		internal virtual yl17 XjSs(zh1E c)
		{
			return XjSs(c, 0.0, false);
		}

		internal virtual yl17 XjSs(zh1E c, double d, bool e)
		{
			return MoveToBorder(yl17.Vl1k, c, d, e);
		}

		/// <summary>
		/// Moves the shape by the vector that GetMove builds and returns that vector, so callers
		/// learn how far the shape went.
		/// </summary>
		private yl17 MoveToBorder(yl17 direction, zh1E border, double distance, bool skipNegative)
		{
			yl17 result = GetMove(direction, border, distance, skipNegative);
			YjSK(result.b(0), result.b(1));
			return result;
		}

		/// <summary>
		/// gap is the kjef distance to the border less the wanted spacing. With skipNegative set, a
		/// negative gap returns yl17.tl1g. For example, a distance of 12 with spacing 4 passes 8 to
		/// direction.a.
		/// </summary>
		private yl17 GetMove(yl17 direction, zh1E border, double distance, bool skipNegative)
		{
			double gap = kjef(direction, border) - distance;
			if (skipNegative && gap < 0.0)
			{
				return yl17.tl1g;
			}
			return direction.a(gap);
		}

		/// <summary>
		/// The sign of c.a() picks the argument order for UYvP: when it is negative, the given
		/// border measures against this shape's border in direction c; otherwise the order is
		/// reversed.
		/// </summary>
		internal virtual double kjef(yl17 c, zh1E d)
		{
			return (c.a() < 0.0) ? d.UYvP(VjS6(c)) : VjS6(c).UYvP(d);
		}

		internal virtual double kjef(int c, zh1E d)
		{
			return kjef(yl17.a(c), d);
		}

		/// <summary>
		/// Maps Vl1k, Rl1c and kl1d to border indices 0, 1 and 2; any other direction, Sl1x
		/// included, gets index 3.
		/// </summary>
		internal virtual zh1E VjS6(yl17 c)
		{
			if (c.Equals((object)yl17.Vl1k))
			{
				return VjS6(0);
			}
			if (c.Equals((object)yl17.Rl1c))
			{
				return VjS6(1);
			}
			if (c.Equals((object)yl17.kl1d))
			{
				return VjS6(2);
			}
			return VjS6(3);
		}

		internal virtual zh1E pjSa(zh1E c)
		{
			return CopyBorderInto(yl17.Rl1c, c);
		}

		internal virtual zh1E JjSD(zh1E c)
		{
			return CopyBorderInto(yl17.kl1d, c);
		}

		internal virtual zh1E ujS8(zh1E c)
		{
			return CopyBorderInto(yl17.Sl1x, c);
		}

		internal virtual zh1E vjSI(zh1E c)
		{
			return CopyBorderInto(yl17.Vl1k, c);
		}

		/// <summary>
		/// Feeds this shape's border into target, with dYvH when direction.a() is negative and KY6z
		/// otherwise, and returns the same target object.
		/// </summary>
		private zh1E CopyBorderInto(yl17 direction, zh1E target)
		{
			zh1E border = VjS6(direction);
			if (direction.a() < 0.0)
			{
				target.dYvH(border);
			}
			else
			{
				target.KY6z(border);
			}
			return target;
		}

		internal virtual void ujSf(zh1E c)
		{
			MergeIntoBorder(yl17.Rl1c, c);
		}

		internal virtual void qjSw(zh1E c)
		{
			MergeIntoBorder(yl17.kl1d, c);
		}

		internal virtual void TjSZ(zh1E c)
		{
			MergeIntoBorder(yl17.Sl1x, c);
		}

		internal virtual void kjSy(zh1E c)
		{
			MergeIntoBorder(yl17.Vl1k, c);
		}

		/// <summary>
		/// Mirror of CopyBorderInto: here this shape's own border receives other, and the same sign
		/// rule picks the method.
		/// </summary>
		private void MergeIntoBorder(yl17 direction, zh1E other)
		{
			zh1E border = VjS6(direction);
			if (direction.a() < 0.0)
			{
				border.dYvH(other);
			}
			else
			{
				border.KY6z(other);
			}
		}

		/// <summary>
		/// A non-jl1W element makes the cast throw partway through, after the earlier elements have
		/// already been merged.
		/// </summary>
		internal virtual void ojSx(IList<object> c)
		{
			IIterator enumerator = mqf8.c<object>(c);
			while (enumerator.HasNext())
			{
				jl1W other = (jl1W)enumerator.Next();
				ojSx(other);
			}
		}

		internal virtual DqDb qjSS()
		{
			return shape.Jlpf;
		}

		/// <summary>
		/// Moves by the difference between the target c, d and the current vjSk, pjSc; for example,
		/// a current 3, 5 and a target 10, 10 give a move of 7, 5.
		/// </summary>
		internal virtual void fjS4(double c, double d)
		{
			YjSK(c - vjSk(), d - pjSc());
		}

		internal virtual void HjSQ(zh1E c)
		{
			ujSf(c);
			TjSZ(c);
		}

		internal virtual void UjSz(zh1E c)
		{
			qjSw(c);
			kjSy(c);
		}

		/// <summary>
		/// PjSi minus rjS7; for example, 10 and 4 give 6.
		/// </summary>
		internal virtual double Cjap()
		{
			return PjSi() - rjS7();
		}

		internal virtual Ql1F yj4H()
		{
			return modificationMatrix;
		}

		internal virtual double rjam()
		{
			return PjSM() - KjSN();
		}
	}
	/// <summary>
	/// Lays out a node's successors in a row along a bus line, with optional per-edge channels; the
	/// fields below steer where the children and bend points go.
	/// </summary>
	public class kl1C : rp6y
	{
		private kl3C rootAlignment;

		/// <summary>
		/// Child alignment takes effect only for values in [0, 1], so the initial -1 turns it off.
		/// </summary>
		private double verticalAlignment;

		/// <summary>
		/// Zero, the default, turns edge channels off.
		/// </summary>
		private double minimumChannelSegmentDistance;

		private bool separateRootFromBus;

		public kl1C()
			: this(Ql1F.Default)
		{
		}

		public kl1C([NotNull] Ql1F modificationMatrix)
			: this(modificationMatrix, kl3C.al3n)
		{
		}

		/// <summary>
		/// rootAlignment goes through the cjZz setter, so a null value throws ArgumentException.
		/// </summary>
		public kl1C([NotNull] Ql1F modificationMatrix, [NotNull] kl3C rootAlignment)
			: base(modificationMatrix)
		{
			cjZz = rootAlignment;
			verticalAlignment = -1.0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double CjZ8()
		{
			return minimumChannelSegmentDistance;
		}

		/// <summary>
		/// Zero is accepted and turns channels off.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void zjZI(double b)
		{
			if (b < 0.0)
			{
				throw new ArgumentException("Minimum channel segment distance must not be negative.");
			}
			minimumChannelSegmentDistance = b;
		}

		[NotNull]
		public virtual kl3C cjZz
		{
			get
			{
				return rootAlignment;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Root alignment must not be null!");
				}
				rootAlignment = value;
			}
		}

		public virtual double BjZK
		{
			get
			{
				return verticalAlignment;
			}
			set
			{
				verticalAlignment = value;
			}
		}

		/// <summary>
		/// Every child is given North, whatever the child.
		/// </summary>
		protected override hl3A bjby([NotNull] rAp6 child)
		{
			return hl3A.North;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool Nj4V()
		{
			return separateRootFromBus;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Pj4q(bool b)
		{
			separateRootFromBus = b;
		}

		[NotNull]
		protected override jl1W njbw([NotNull] rAp6 localRoot, hl3A b)
		{
			jl1W rootShape = Tjbz(localRoot);
			if (localRoot.XApW() == 0)
			{
				AdjustShape(localRoot, b, rootShape);
				return rootShape;
			}
			// Shifts the root by -PjSi on the second axis, with a further -BAF3 when the root is
			// kept apart from the bus.
			if (separateRootFromBus)
			{
				rootShape.AjSo(-rootShape.PjSi() - BAF3);
			}
			else
			{
				rootShape.AjSo(-rootShape.PjSi());
			}
			double maxAlignmentOffset = 0.0;
			// Finds the largest gap between a child's aligned point and its rjS7 value; for
			// example, b 0, f 40, alignment 0.5 and rjS7 -10 give |0 + 20 + 10| = 30. The bus line
			// is set at that value plus BAF3.
			if (HasValidAlignment())
			{
				gqJh successors = localRoot.LApb();
				while (successors.vj5N())
				{
					rAp6 child = successors.qjnJ;
					jl1W childShape = new jl1W(zAF1, (nlpX)VAFm.Get(child));
					nlpX.bl97 bounds = childShape.HjSe();
					double offset = Math.Abs(bounds.b() + verticalAlignment * bounds.f() - childShape.rjS7());
					maxAlignmentOffset = Math.Max(maxAlignmentOffset, offset);
					successors.fj57();
				}
			}
			zh1E rightBorder = null;
			// The bus line spans the whole double range, so every child meets it wherever it lies
			// along the first axis.
			zh1E busLine = new zh1E(double.MinValue, double.MaxValue, maxAlignmentOffset + BAF3);
			jl1W firstChild = null;
			jl1W lastChild = null;
			fqJR edges = localRoot.BApE(null);
			while (edges.vj5N())
			{
				rAp6 target = edges.SjnK.Target;
				jl1W childShape = SjiH(target);
				if (firstChild == null)
				{
					firstChild = childShape;
				}
				lastChild = childShape;
				double alignmentOffset = 0.0;
				if (HasValidAlignment())
				{
					nlpX.bl97 childBounds = childShape.HjSe();
					// The signed form of the offset above, passed negated to XjSs as the spacing
					// from the bus line.
					alignmentOffset = childBounds.f() * verticalAlignment + (childBounds.b() - childShape.rjS7());
				}
				childShape.XjSs(busLine, -alignmentOffset);
				double childY = childShape.EjSb();
				childShape.VjS6(3).zY6L(0.0, childY, childShape.hjS2());
				// The first child's border at index 1 seeds rightBorder. Each later child is
				// pushed against a copy of it widened by BAF3, and its border is then folded into
				// rightBorder through pjSa.
				if (rightBorder == null)
				{
					rightBorder = childShape.VjS6(1);
				}
				zh1E spacedBorder = rightBorder.YjbH(false, false);
				spacedBorder.CYvj(BAF3, BAF3, true);
				childShape.bjSn(spacedBorder, BAF3);
				double childX = childShape.hjS2();
				rightBorder.QY6n(0.0, childY, childX);
				childShape.pjSa(rightBorder);
				childShape.WjSr();
				edges.fj57();
			}
			// When IlmA.b holds for the root, the fixed sl3a alignment replaces the configured
			// rootAlignment.
			if (IlmA.b(localRoot, iAFO))
			{
				kl3C.sl3a.a(rootShape, rAF9, BAF3);
			}
			else
			{
				rootAlignment.a(rootShape, rAF9, BAF3, fjiu(), iAFO);
			}
			rootShape.WjSr();
			// Channels need both a positive spacing and a root that is kept apart from the bus.
			bool useChannels = minimumChannelSegmentDistance > 0.0 && separateRootFromBus;
			int beforeCount = CountTargetsBeforePort(localRoot);
			int afterCount = localRoot.XApW() - beforeCount;
			if (useChannels)
			{
				// Leaves room for the larger side's channels; for example, 2 targets before and 3
				// after at spacing 5 give (3 - 1) * 5 = 10, and both the root and the bus line
				// shift by -10.
				double channelOffset = (Math.Max(afterCount, beforeCount) - 1) * minimumChannelSegmentDistance;
				rootShape.AjSo(-channelOffset);
				rootShape.WjSr();
				busLine.TY6a(double.MinValue, double.MaxValue, -channelOffset);
			}
			else
			{
				busLine.TY6a(double.MinValue, double.MaxValue, 0.0);
			}
			tA9R.rA91 busPoint;
			if (separateRootFromBus)
			{
				busPoint = new tA9R.rA91(new fhpl(0.0, busLine.BY6y()));
			}
			else
			{
				// Without separation, the shared bend point sits half of qjSS().Vj2V off the bus
				// line.
				busPoint = new tA9R.rA91(new fhpl(0.0, busLine.BY6y() - rootShape.qjSS().Vj2V / 2.0));
			}
			double busY = busLine.BY6y();
			int beforeIndex = 0;
			int afterIndex = 0;
			fqJR outEdges = localRoot.BApE(null);
			while (outEdges.vj5N())
			{
				Edge edge = outEdges.SjnK;
				rAp6 edgeTarget = edge.Target;
				jl1W targetShape = SjiH(edgeTarget);
				tA9R.pA9U path = njb4(edge, targetShape);
				// Before-port edges take busY, busY + d and so on in order. After-port edges count
				// down, so with an afterCount of 3 they get busY + 2d, + d and + 0, and no two
				// edges on one side share a channel.
				if (useChannels)
				{
					if (IsTargetBeforePort(edge))
					{
						path.c(new tA9R.rA91(new fhpl(0.0, busY + beforeIndex * minimumChannelSegmentDistance)));
						beforeIndex++;
					}
					else
					{
						afterIndex++;
						path.c(new tA9R.rA91(new fhpl(0.0, busY + (afterCount - afterIndex) * minimumChannelSegmentDistance)));
					}
				}
				else
				{
					// Every edge gets this same busPoint object.
					path.c(busPoint);
				}
				path.f(1);
				path.e(0);
				path.d();
				outEdges.fj57();
			}
			rootShape.ojSx(rAF9);
			// Runs only once a child has been placed: a border spanning from the root or first
			// child to the root or last child, at the first child's EjSb, is merged into the
			// root's Vl1k border.
			if (firstChild != null)
			{
				zh1E childrenBorder = new zh1E(Math.Min(rootShape.KjSN(), firstChild.hjS2()), Math.Max(rootShape.PjSM(), lastChild.hjS2()), firstChild.EjSb());
				rootShape.kjSy(childrenBorder);
			}
			AdjustShape(localRoot, b, rootShape);
			return rootShape;
		}

		/// <summary>
		/// The edge counts as before the port when its port X from iAFO exceeds the target shape's
		/// hjS2 value.
		/// </summary>
		private bool IsTargetBeforePort(Edge edge)
		{
			rAp6 target = edge.Target;
			jl1W targetShape = SjiH(target);
			return iAFO.ajbS(edge).X > targetShape.hjS2();
		}

		private int CountTargetsBeforePort(rAp6 node)
		{
			int count = 0;
			fqJR edges = node.BApE(null);
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (IsTargetBeforePort(edge))
				{
					count++;
				}
				edges.fj57();
			}
			return count;
		}

		/// <summary>
		/// True only for 0 &lt;= verticalAlignment &lt;= 1; NaN fails both tests.
		/// </summary>
		private bool HasValidAlignment()
		{
			if (verticalAlignment >= 0.0)
			{
				return verticalAlignment <= 1.0;
			}
			return false;
		}

		/// <summary>
		/// Does nothing when the node's CApn is null. Otherwise it sets ports from the node's
		/// constraint and ends each direction with one call on ports: f(1) for North, d(1) for
		/// East, g(1) for South and e(1) for West. North and West have no default case, and ljSd
		/// runs last.
		/// </summary>
		private void AdjustShape(rAp6 node, hl3A direction, jl1W shape)
		{
			if (node.CApn == null)
			{
				return;
			}
			Jlly constraint = NjiA(node);
			tA9R.VA96 ports = WjbQ(node, shape);
			switch (direction)
			{
			case hl3A.North:
				switch (constraint.BjIn())
				{
				case Jlly.Jlly4:
					ports.b(0, true);
					break;
				case Jlly.Jlly2:
					ports.e(0, true);
					ports.c(0, true);
					break;
				case Jlly.Jlly8:
					ports.c(0, true);
					break;
				}
				ports.f(1);
				break;
			case hl3A.East:
				switch (constraint.BjIn())
				{
				case Jlly.Jlly2:
					ports.e(0, true);
					ports.c(0, true);
					ports.d(1, true);
					break;
				case Jlly.Jlly4:
					ports.b(0, true);
					ports.d(1, true);
					break;
				case Jlly.Jlly8:
					ports.c(0, true);
					ports.d(1, true);
					break;
				default:
					ports.d(1, true);
					break;
				}
				ports.d(1);
				break;
			case hl3A.South:
				switch (constraint.BjIn())
				{
				case Jlly.Jlly2:
					ports.e(0, true);
					ports.c(1, true);
					break;
				case Jlly.Jlly4:
					ports.b(0, true);
					ports.d(0, true);
					ports.c(1, true);
					break;
				case Jlly.Jlly1:
					ports.d(0, true);
					ports.c(1, true);
					break;
				default:
					ports.c(1, true);
					break;
				}
				ports.g(1);
				break;
			case hl3A.West:
				switch (constraint.BjIn())
				{
				case Jlly.Jlly4:
					ports.b(0, true);
					ports.d(1, true);
					break;
				case Jlly.Jlly1:
					ports.d(0, true);
					break;
				case Jlly.Jlly2:
					ports.e(0, true);
					break;
				}
				ports.e(1);
				break;
			}
			shape.ljSd();
		}
	}
}
