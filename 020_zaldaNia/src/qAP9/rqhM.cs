/*
 * Models edges as data objects. Each nested type reports thickness, cost, priority, owner, an
 * Edge, endpoints, anchors, per-end constraints and groups, a reversed flag and a derived boolean
 * through the EqhX members. fqhN and its subclasses keep endpoints, constraints and groups in
 * constructor order and swap them in the getters when the reversed flag is set, so a flip copies
 * nothing. The qqhy family and the vqRb, iqRp and rqRF types wrap another EqhX and forward or
 * remap its members, to show one end, the opposite end, or a changed value. Ajtd attaches a
 * constraint to one end: the plain types return a new SqhC or AqhI built from their current
 * values, while SqhC and AqhI change themselves in place.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Holds only nested types; the private constructor at the end keeps it from being created from
	/// outside.
	/// </summary>
	internal class rqhM
	{
		/// <summary>
		/// Base edge data with raw source and target plus fixed thickness, cost and priority; it
		/// has no constraints, groups or anchors, so those getters return null until a subclass
		/// adds them.
		/// </summary>
		internal class fqhN : MqhW, EqhX
		{
			/// <summary>
			/// Source as passed to the constructor; vjte and Fjt2 choose between this and pqhk
			/// according to bqhd.
			/// </summary>
			internal object qqh7;

			internal object pqhk;

			/// <summary>
			/// Backs Ejt0 and Ojt6, and is the fallback result of pjtc when no constraint decides.
			/// </summary>
			internal bool hqhc;

			/// <summary>
			/// Reversed flag: when true, the end-specific getters in this hierarchy report the
			/// other stored end, while the stored endpoint fields keep their constructor order.
			/// </summary>
			internal bool bqhd;

			/// <summary>
			/// Owner, thickness, priority and cost are fixed at construction and returned unchanged
			/// by SjtE, Thickness, sjtv and bjtB.
			/// </summary>
			internal readonly ula6 Nqhx;

			internal readonly double lqhg;

			internal readonly int Jqh5;

			internal readonly double Vqho;

			public virtual bool Ejt0()
			{
				return hqhc;
			}

			public virtual void Ojt6(bool value)
			{
				hqhc = value;
			}

			internal fqhN(ula6 owner, double thickness, object source, object target, double cost, int priority)
			{
				Nqhx = owner;
				qqh7 = source;
				pqhk = target;
				lqhg = thickness;
				Vqho = cost;
				Jqh5 = priority;
			}

			public virtual double Thickness => lqhg;

			public virtual int sjtv()
			{
				return Jqh5;
			}

			public virtual double bjtB()
			{
				return Vqho;
			}

			public virtual ula6 SjtE()
			{
				return Nqhx;
			}

			public virtual Edge Yjgo()
			{
				return null;
			}

			public virtual rAp6 ujgg()
			{
				return null;
			}

			public virtual object Group => null;

			public virtual object vjte()
			{
				// Reversal is applied on read: with bqhd true the stored target is reported as the
				// source, so stored A→B reads as B→A.
				return (!bqhd) ? qqh7 : pqhk;
			}

			public virtual object Fjt2()
			{
				return (!bqhd) ? pqhk : qqh7;
			}

			public virtual object Gjtb()
			{
				return null;
			}

			public virtual object Pjti()
			{
				return null;
			}

			public virtual EdgeDataType Vjgk()
			{
				return EdgeDataType.Normal;
			}

			public virtual bool njtM()
			{
				return bqhd;
			}

			public virtual void cjtN(bool reversed)
			{
				bqhd = reversed;
			}

			public virtual Jlly yjt7()
			{
				return null;
			}

			public virtual ICollection<object> Oj7z()
			{
				return null;
			}

			public virtual Jlly yjtk()
			{
				return null;
			}

			public virtual ICollection<object> rjkA()
			{
				return null;
			}

			/// <summary>
			/// No constraints exist at this level, so the result is just the Ejt0 flag.
			/// </summary>
			public virtual bool pjtc()
			{
				return Ejt0();
			}

			/// <summary>
			/// Builds a new SqhC instead of changing this object, since fqhN has no field for a
			/// constraint; the constraint goes to the source slot when atSource is true, otherwise
			/// to the target slot, and the other slot is null.
			/// </summary>
			public virtual EqhX Ajtd(bool atSource, Jlly constraint)
			{
				SqhC sqhC;
				// For a reversed edge the arguments are passed in raw order (Fjt2 as source, the
				// constraint in the opposite slot) and the copy is then reversed, so its getters
				// read like this object's. Example: reversed with atSource true stores the
				// constraint as the raw target constraint, and after cjtN(true) yjt7 returns it.
				if (njtM())
				{
					sqhC = new SqhC(Yjgo(), SjtE(), atSource ? null : constraint, rjkA(), atSource ? constraint : null, Oj7z(), Fjt2(), vjte(), Thickness, bjtB(), sjtv());
					sqhC.cjtN(true);
				}
				else
				{
					sqhC = new SqhC(Yjgo(), SjtE(), atSource ? constraint : null, Oj7z(), atSource ? null : constraint, rjkA(), vjte(), Fjt2(), Thickness, bjtB(), sjtv());
				}
				// Carries the Ejt0 flag over, because the SqhC constructor does not take it.
				sqhC.Ojt6(Ejt0());
				return sqhC;
			}
		}

		/// <summary>
		/// Copies another EqhX's values into an fqhN while attaching its own Edge.
		/// </summary>
		internal class NqhJ : fqhN
		{
			private readonly Edge edge;

			/// <summary>
			/// The original's getters already swap ends when it is reversed, so the constructor
			/// swaps them back to recover raw order before the flag is reapplied.
			/// </summary>
			internal NqhJ(Edge edge, EqhX original)
				: base(original.SjtE(), original.Thickness, original.njtM() ? original.Fjt2() : original.vjte(), original.njtM() ? original.vjte() : original.Fjt2(), original.bjtB(), original.sjtv())
			{
				this.edge = edge;
				// Example: a reversed original reporting B→A stores A as source and B as target;
				// setting the flag here makes it read B→A again, and without this step it would
				// read A→B.
				cjtN(original.njtM());
			}

			public override Edge Yjgo()
			{
				return edge;
			}
		}

		/// <summary>
		/// Adds per-end constraints and group collections to fqhN, stored in raw order like the
		/// endpoints and swapped on read by the reversed flag.
		/// </summary>
		internal class SqhC : fqhN
		{
			internal Jlly hqhr;

			internal Jlly bqht;

			internal ICollection<object> YqhL;

			internal ICollection<object> Tqhn;

			internal Edge Sqhs;

			internal SqhC(Edge edge, ula6 owner, Jlly sourceConstraint, ICollection<object> sourceGroups, Jlly targetConstraint, ICollection<object> targetGroups, object source, object target, double thickness, double cost, int priority)
				: base(owner, thickness, source, target, cost, priority)
			{
				Sqhs = edge;
				Tqhn = targetGroups;
				YqhL = sourceGroups;
				hqhr = sourceConstraint;
				bqht = targetConstraint;
			}

			/// <summary>
			/// Returns the Edge given to the constructor, where fqhN returns null.
			/// </summary>
			public override Edge Yjgo()
			{
				return Sqhs;
			}

			public override Jlly yjt7()
			{
				return (!bqhd) ? hqhr : bqht;
			}

			public override ICollection<object> Oj7z()
			{
				return (!bqhd) ? YqhL : Tqhn;
			}

			public override Jlly yjtk()
			{
				return (!bqhd) ? bqht : hqhr;
			}

			public override ICollection<object> rjkA()
			{
				return (!bqhd) ? Tqhn : YqhL;
			}

			/// <summary>
			/// The reported source constraint decides first, then the target constraint; a
			/// constraint decides only when JjIa or XjI8 returns true, with JjIa checked first and
			/// giving true. If neither decides, the Ejt0 flag is returned.
			/// </summary>
			public override bool pjtc()
			{
				Jlly sourceConstraint = yjt7();
				Jlly targetConstraint = yjtk();
				if (sourceConstraint != null)
				{
					if (sourceConstraint.JjIa())
					{
						return true;
					}
					if (sourceConstraint.XjI8())
					{
						return false;
					}
				}
				if (targetConstraint != null)
				{
					if (targetConstraint.JjIa())
					{
						return true;
					}
					if (targetConstraint.XjI8())
					{
						return false;
					}
				}
				return Ejt0();
			}

			/// <summary>
			/// Changes this object in place and returns it. The write goes to the raw field that
			/// the requested end's getter reads, so with bqhd true a source constraint lands in
			/// bqht, which yjt7 returns under reversal.
			/// </summary>
			public override EqhX Ajtd(bool atSource, Jlly constraint)
			{
				if (atSource)
				{
					if (bqhd)
					{
						bqht = constraint;
					}
					else
					{
						hqhr = constraint;
					}
				}
				else if (bqhd)
				{
					hqhr = constraint;
				}
				else
				{
					bqht = constraint;
				}
				return this;
			}

			/// <summary>
			/// Sets the raw source groups without regard to the reversed flag; with bqhd true this
			/// value is reported by rjkA instead of Oj7z.
			/// </summary>
			internal virtual void a(ICollection<object> value)
			{
				YqhL = value;
			}

			/// <summary>
			/// Sets the raw target groups; with bqhd true this value is reported by Oj7z.
			/// </summary>
			internal virtual void b(ICollection<object> value)
			{
				Tqhn = value;
			}
		}

		/// <summary>
		/// fqhN with a source and a target anchor. Unlike the endpoints, the anchors are swapped in
		/// the stored fields when the reversed flag changes, not on read.
		/// </summary>
		internal class gqha : fqhN
		{
			internal object CqhD;

			internal object Fqh8;

			internal gqha(ula6 owner, object sourceAnchor, object targetAnchor, object source, object target, double thickness, double cost, int priority)
				: base(owner, thickness, source, target, cost, priority)
			{
				CqhD = sourceAnchor;
				Fqh8 = targetAnchor;
			}

			public override object Gjtb()
			{
				return CqhD;
			}

			public override object Pjti()
			{
				return Fqh8;
			}

			/// <summary>
			/// Acts only when the flag actually changes, and must compare with bqhd before
			/// base.cjtN stores the new value. Turning reversal on swaps the anchors and wraps each
			/// in a Cons headed by Rl8D.TlI1; turning it off swaps back and takes each Cdr, so (a,
			/// b) → (Cons(TlI1,b), Cons(TlI1,a)) → (a, b). Null anchors stay null.
			/// </summary>
			public override void cjtN(bool reversed)
			{
				if (bqhd != reversed)
				{
					if (bqhd)
					{
						object previous = CqhD;
						// Expects both non-null anchors to be Cons values, as the other branch
						// produces; any other value fails the cast.
						CqhD = Fqh8 != null ? ((Cons)Fqh8).Cdr : null;
						Fqh8 = previous != null ? ((Cons)previous).Cdr : null;
					}
					else
					{
						object previous = CqhD;
						CqhD = Fqh8 != null ? Cons.Create(Rl8D.TlI1, Fqh8) : null;
						Fqh8 = previous != null ? Cons.Create(Rl8D.TlI1, previous) : null;
					}
				}
				base.cjtN(reversed);
			}

			/// <summary>
			/// Like fqhN.Ajtd but produces an AqhI so the anchors are kept. For a reversed edge the
			/// current anchors are passed swapped and the copy is then reversed, which makes
			/// AqhI.cjtN swap and wrap them once more.
			/// </summary>
			public override EqhX Ajtd(bool atSource, Jlly constraint)
			{
				AqhI aqhI;
				if (njtM())
				{
					aqhI = new AqhI(Yjgo(), SjtE(), Pjti(), Gjtb(), atSource ? null : constraint, Oj7z(), atSource ? constraint : null, rjkA(), Fjt2(), vjte(), Thickness, bjtB(), sjtv());
					aqhI.cjtN(true);
				}
				else
				{
					aqhI = new AqhI(Yjgo(), SjtE(), Gjtb(), Pjti(), atSource ? constraint : null, Oj7z(), atSource ? null : constraint, rjkA(), vjte(), Fjt2(), Thickness, bjtB(), sjtv());
				}
				aqhI.Ojt6(Ejt0());
				return aqhI;
			}
		}

		/// <summary>
		/// SqhC with anchors: constraints are updated in place as in SqhC, and a flip swaps anchors
		/// as in gqha; fqhZ chooses whether that flip wraps and unwraps them in Cons or just swaps
		/// them.
		/// </summary>
		internal class AqhI : SqhC
		{
			internal object Oqhf;

			internal object fqhw;

			/// <summary>
			/// True unless the longer constructor sets it.
			/// </summary>
			internal bool fqhZ = true;

			internal AqhI(Edge edge, ula6 owner, object sourceAnchor, object targetAnchor, Jlly sourceConstraint, ICollection<object> sourceGroups, Jlly targetConstraint, ICollection<object> targetGroups, object source, object target, double thickness, double cost, int priority)
				: base(edge, owner, sourceConstraint, sourceGroups, targetConstraint, targetGroups, source, target, thickness, cost, priority)
			{
				Oqhf = sourceAnchor;
				fqhw = targetAnchor;
			}

			/// <summary>
			/// Sets bqhd directly, so the given anchors are taken as already oriented and no swap
			/// or wrap happens here.
			/// </summary>
			internal AqhI(Edge edge, ula6 owner, object sourceAnchor, object targetAnchor, Jlly sourceConstraint, ICollection<object> sourceGroups, Jlly targetConstraint, ICollection<object> targetGroups, object source, object target, double thickness, double cost, int priority, bool convertAnchors, bool reversed)
				: base(edge, owner, sourceConstraint, sourceGroups, targetConstraint, targetGroups, source, target, thickness, cost, priority)
			{
				Oqhf = sourceAnchor;
				fqhw = targetAnchor;
				fqhZ = convertAnchors;
				bqhd = reversed;
			}

			public override object Gjtb()
			{
				return Oqhf;
			}

			public override object Pjti()
			{
				return fqhw;
			}

			/// <summary>
			/// Same order rule as gqha.cjtN: compare with the old flag before base.cjtN stores the
			/// new one. With fqhZ false a flip is a plain swap, (a, b) → (b, a).
			/// </summary>
			public override void cjtN(bool reversed)
			{
				if (bqhd != reversed)
				{
					if (bqhd)
					{
						object previous = Oqhf;
						if (fqhZ)
						{
							Oqhf = fqhw != null ? ((Cons)fqhw).Cdr : null;
							fqhw = previous != null ? ((Cons)previous).Cdr : null;
						}
						else
						{
							Oqhf = fqhw;
							fqhw = previous;
						}
					}
					else
					{
						object previous = Oqhf;
						if (fqhZ)
						{
							Oqhf = fqhw != null ? Cons.Create(Rl8D.TlI1, fqhw) : null;
							fqhw = previous != null ? Cons.Create(Rl8D.TlI1, previous) : null;
						}
						else
						{
							Oqhf = fqhw;
							fqhw = previous;
						}
					}
				}
				base.cjtN(reversed);
			}

			/// <summary>
			/// Same as SqhC.Ajtd: writes the raw field that the requested end's getter reads and
			/// returns this.
			/// </summary>
			public override EqhX Ajtd(bool atSource, Jlly constraint)
			{
				if (atSource)
				{
					if (bqhd)
					{
						bqht = constraint;
					}
					else
					{
						hqhr = constraint;
					}
				}
				else if (bqhd)
				{
					hqhr = constraint;
				}
				else
				{
					bqht = constraint;
				}
				return this;
			}
		}

		/// <summary>
		/// Wraps another EqhX under a different Edge and passes on only the values that do not
		/// depend on an end: thickness, priority, cost, owner, reversed flag and the Ejt0 flag.
		/// Each end-specific getter returns null here; subclasses reveal one end of the inner edge.
		/// </summary>
		internal class qqhy : MqhW, EqhX
		{
			internal readonly Edge EqhS;

			internal readonly EqhX dqh4;

			internal qqhy(Edge edge, EqhX inner)
			{
				EqhS = edge;
				dqh4 = inner;
			}

			public virtual double Thickness => dqh4.Thickness;

			public virtual int sjtv()
			{
				return dqh4.sjtv();
			}

			public virtual double bjtB()
			{
				return dqh4.bjtB();
			}

			public virtual ula6 SjtE()
			{
				return dqh4.SjtE();
			}

			public virtual Edge Yjgo()
			{
				return EqhS;
			}

			public virtual rAp6 ujgg()
			{
				return null;
			}

			public virtual object Group => null;

			public virtual Jlly yjt7()
			{
				return null;
			}

			public virtual ICollection<object> Oj7z()
			{
				return null;
			}

			public virtual object vjte()
			{
				return null;
			}

			public virtual object Fjt2()
			{
				return null;
			}

			public virtual object Gjtb()
			{
				return null;
			}

			public virtual Jlly yjtk()
			{
				return null;
			}

			public virtual ICollection<object> rjkA()
			{
				return null;
			}

			public virtual object Pjti()
			{
				return null;
			}

			public virtual EdgeDataType Vjgk()
			{
				return EdgeDataType.Normal;
			}

			public virtual bool njtM()
			{
				return dqh4.njtM();
			}

			public virtual bool pjtc()
			{
				return Ejt0();
			}

			/// <summary>
			/// Reversal cannot be set on this wrapper; njtM reports the inner edge's flag instead.
			/// </summary>
			public virtual void cjtN(bool reversed)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Builds a standalone SqhC from this wrapper's own getters, so only the ends a
			/// subclass exposes are copied and the rest arrive as null.
			/// </summary>
			public virtual EqhX Ajtd(bool atSource, Jlly constraint)
			{
				SqhC sqhC;
				if (njtM())
				{
					sqhC = new SqhC(Yjgo(), SjtE(), atSource ? null : constraint, rjkA(), atSource ? constraint : null, Oj7z(), Fjt2(), vjte(), Thickness, bjtB(), sjtv());
					sqhC.cjtN(true);
				}
				else
				{
					sqhC = new SqhC(Yjgo(), SjtE(), atSource ? constraint : null, Oj7z(), atSource ? null : constraint, rjkA(), vjte(), Fjt2(), Thickness, bjtB(), sjtv());
				}
				sqhC.Ojt6(Ejt0());
				return sqhC;
			}

			public virtual bool Ejt0()
			{
				return dqh4.Ejt0();
			}

			/// <summary>
			/// Writes through to the inner edge instead of keeping a local copy.
			/// </summary>
			public virtual void Ojt6(bool value)
			{
				dqh4.Ojt6(value);
			}
		}

		/// <summary>
		/// Shows only the source end of the inner edge: its source constraint, groups, anchor and
		/// endpoint; the target-end getters stay null.
		/// </summary>
		internal class zqhQ : qqhy
		{
			internal zqhQ(Edge edge, EqhX inner)
				: base(edge, inner)
			{
			}

			public override Jlly yjt7()
			{
				return dqh4.yjt7();
			}

			public override ICollection<object> Oj7z()
			{
				return dqh4.Oj7z();
			}

			public override object Group => dqh4.Group;

			public override object Gjtb()
			{
				return dqh4.Gjtb();
			}

			public override object vjte()
			{
				return dqh4.vjte();
			}

			/// <summary>
			/// Consults only the exposed source constraint, with the JjIa-then-XjI8 rule of SqhC;
			/// otherwise the Ejt0 flag decides.
			/// </summary>
			public override bool pjtc()
			{
				Jlly constraint = dqh4.yjt7();
				if (constraint != null)
				{
					if (constraint.JjIa())
					{
						return true;
					}
					if (constraint.XjI8())
					{
						return false;
					}
				}
				return Ejt0();
			}
		}

		/// <summary>
		/// Placeholder with zero thickness, priority 0 and a fixed cost. Its constraints are two
		/// static instances shared by every Bqhz, East at the source and North at the target, and
		/// every mutator leaves the object unchanged.
		/// </summary>
		internal class Bqhz : MqhW, EqhX
		{
			private static readonly Jlly sourceConstraint = Jlly.Create(Nqzi.East, false);

			private static readonly Jlly targetConstraint = Jlly.Create(Nqzi.North, false);

			private readonly double cost;

			internal Bqhz(double cost)
			{
				this.cost = cost;
			}

			public virtual EdgeDataType Vjgk()
			{
				return EdgeDataType.Placeholder;
			}

			public virtual double Thickness => 0.0;

			public virtual int sjtv()
			{
				return 0;
			}

			public virtual double bjtB()
			{
				return cost;
			}

			public virtual rAp6 ujgg()
			{
				return null;
			}

			public virtual Edge Yjgo()
			{
				return null;
			}

			public virtual Jlly yjt7()
			{
				return sourceConstraint;
			}

			public virtual ICollection<object> Oj7z()
			{
				return null;
			}

			public virtual Jlly yjtk()
			{
				return targetConstraint;
			}

			public virtual ICollection<object> rjkA()
			{
				return null;
			}

			public virtual object Gjtb()
			{
				return null;
			}

			public virtual object Pjti()
			{
				return null;
			}

			public virtual object vjte()
			{
				return null;
			}

			public virtual object Fjt2()
			{
				return null;
			}

			public virtual object Group => null;

			public virtual bool njtM()
			{
				return false;
			}

			/// <summary>
			/// False regardless of the fixed constraints.
			/// </summary>
			public virtual bool pjtc()
			{
				return false;
			}

			public virtual ula6 SjtE()
			{
				return null;
			}

			public virtual bool Ejt0()
			{
				return false;
			}

			public virtual void Ojt6(bool value)
			{
			}

			public virtual void cjtN(bool reversed)
			{
			}

			/// <summary>
			/// Ignores the constraint and returns the same object, so the shared constraints are
			/// never replaced.
			/// </summary>
			public virtual EqhX Ajtd(bool atSource, Jlly constraint)
			{
				return this;
			}
		}

		/// <summary>
		/// Target-end counterpart of zqhQ: shows the inner edge's target constraint, groups, anchor
		/// and endpoint, and the source-end getters stay null.
		/// </summary>
		internal class lqRq : qqhy
		{
			internal lqRq(Edge edge, EqhX inner)
				: base(edge, inner)
			{
			}

			public override Jlly yjtk()
			{
				return dqh4.yjtk();
			}

			public override ICollection<object> rjkA()
			{
				return dqh4.rjkA();
			}

			public override object Group => dqh4.Group;

			public override object Pjti()
			{
				return dqh4.Pjti();
			}

			public override object Fjt2()
			{
				return dqh4.Fjt2();
			}

			/// <summary>
			/// Consults only the exposed target constraint, then falls back to Ejt0.
			/// </summary>
			public override bool pjtc()
			{
				Jlly constraint = dqh4.yjtk();
				if (constraint != null)
				{
					if (constraint.JjIa())
					{
						return true;
					}
					if (constraint.XjI8())
					{
						return false;
					}
				}
				return Ejt0();
			}
		}

		/// <summary>
		/// Presents the inner edge's target end as its own source end and reports the opposite
		/// reversed flag; its own target-end getters stay null.
		/// </summary>
		internal class kqRl : qqhy
		{
			internal kqRl(Edge edge, EqhX inner)
				: base(edge, inner)
			{
			}

			public override Jlly yjt7()
			{
				return dqh4.yjtk();
			}

			public override ICollection<object> Oj7z()
			{
				return dqh4.rjkA();
			}

			public override object Group => dqh4.Group;

			public override object Gjtb()
			{
				return dqh4.Pjti();
			}

			public override object vjte()
			{
				return dqh4.Fjt2();
			}

			public override bool pjtc()
			{
				// dqh4.yjtk is the same constraint this class reports through yjt7.
				Jlly constraint = dqh4.yjtk();
				if (constraint != null)
				{
					if (constraint.JjIa())
					{
						return true;
					}
					if (constraint.XjI8())
					{
						return false;
					}
				}
				return Ejt0();
			}

			public override bool njtM()
			{
				return !dqh4.njtM();
			}
		}

		/// <summary>
		/// Mirror of kqRl: presents the inner edge's source end as its own target end, with the
		/// reversed flag negated and the source-end getters null.
		/// </summary>
		internal class gqRh : qqhy
		{
			internal gqRh(Edge edge, EqhX inner)
				: base(edge, inner)
			{
			}

			public override Jlly yjtk()
			{
				return dqh4.yjt7();
			}

			public override ICollection<object> rjkA()
			{
				return dqh4.Oj7z();
			}

			public override object Group => dqh4.Group;

			public override object Pjti()
			{
				return dqh4.Gjtb();
			}

			public override object Fjt2()
			{
				return dqh4.vjte();
			}

			public override bool njtM()
			{
				return !dqh4.njtM();
			}

			public override bool pjtc()
			{
				// dqh4.yjt7 is the same constraint this class reports through yjtk.
				Jlly constraint = dqh4.yjt7();
				if (constraint != null)
				{
					if (constraint.JjIa())
					{
						return true;
					}
					if (constraint.XjI8())
					{
						return false;
					}
				}
				return Ejt0();
			}
		}

		/// <summary>
		/// Fixed data of type GroupNodeConnector: every value comes from the constructor, there are
		/// no constraints or groups, njtM is false and the Ejt0 flag stays false.
		/// </summary>
		internal class mqRR : MqhW, EqhX
		{
			private object sourceAnchor;

			private object targetAnchor;

			private Edge edge;

			private ula6 owner;

			private double thickness;

			private double cost;

			private int priority;

			private object source;

			private object target;

			internal mqRR(object sourceAnchor, object targetAnchor, object source, object target, Edge edge, ula6 owner, double thickness, double cost, int priority)
			{
				this.owner = owner;
				this.sourceAnchor = sourceAnchor;
				this.targetAnchor = targetAnchor;
				this.source = source;
				this.target = target;
				this.edge = edge;
				this.thickness = thickness;
				this.cost = cost;
				this.priority = priority;
			}

			public virtual double Thickness => thickness;

			public virtual int sjtv()
			{
				return priority;
			}

			public virtual double bjtB()
			{
				return cost;
			}

			public virtual ula6 SjtE()
			{
				return owner;
			}

			public virtual Edge Yjgo()
			{
				return edge;
			}

			public virtual rAp6 ujgg()
			{
				return null;
			}

			public virtual object Group => null;

			public virtual Jlly yjt7()
			{
				return null;
			}

			public virtual ICollection<object> Oj7z()
			{
				return null;
			}

			public virtual object Gjtb()
			{
				return sourceAnchor;
			}

			public virtual object vjte()
			{
				return source;
			}

			public virtual object Fjt2()
			{
				return target;
			}

			public virtual Jlly yjtk()
			{
				return null;
			}

			public virtual ICollection<object> rjkA()
			{
				return null;
			}

			public virtual object Pjti()
			{
				return targetAnchor;
			}

			public virtual EdgeDataType Vjgk()
			{
				return EdgeDataType.GroupNodeConnector;
			}

			public virtual bool njtM()
			{
				return false;
			}

			/// <summary>
			/// Throws for any argument, even false, although njtM already reports false.
			/// </summary>
			public virtual void cjtN(bool reversed)
			{
				throw new NotSupportedException();
			}

			public virtual bool pjtc()
			{
				return Ejt0();
			}

			/// <summary>
			/// Constraints are refused outright, so callers must not attach port constraints to
			/// this kind of edge.
			/// </summary>
			public virtual EqhX Ajtd(bool atSource, Jlly constraint)
			{
				throw new NotSupportedException("group node connector may not have portconstraints");
			}

			public virtual bool Ejt0()
			{
				return false;
			}

			public virtual void Ojt6(bool value)
			{
			}
		}

		/// <summary>
		/// Forwards every value to the inner edge except pjtc, which returns the fixed forced
		/// value.
		/// </summary>
		internal class iqRp : MqhW, EqhX
		{
			private readonly EqhX inner;

			private readonly bool forced;

			internal iqRp(EqhX inner, bool forced)
			{
				this.inner = inner;
				this.forced = forced;
			}

			public virtual double Thickness => inner.Thickness;

			public virtual int sjtv()
			{
				return inner.sjtv();
			}

			public virtual double bjtB()
			{
				return inner.bjtB();
			}

			public virtual EdgeDataType Vjgk()
			{
				// Takes the type from the inner edge's Wjg7 member, not from its Vjgk method.
				return inner.Wjg7;
			}

			public virtual rAp6 ujgg()
			{
				return inner.ujgg();
			}

			public virtual Edge Yjgo()
			{
				return inner.Yjgo();
			}

			public virtual Jlly yjt7()
			{
				return inner.yjt7();
			}

			public virtual ICollection<object> Oj7z()
			{
				return inner.Oj7z();
			}

			public virtual Jlly yjtk()
			{
				return inner.yjtk();
			}

			public virtual ICollection<object> rjkA()
			{
				return inner.rjkA();
			}

			public virtual object vjte()
			{
				return inner.vjte();
			}

			public virtual object Fjt2()
			{
				return inner.Fjt2();
			}

			public virtual object Gjtb()
			{
				return inner.Gjtb();
			}

			public virtual object Pjti()
			{
				return inner.Pjti();
			}

			public virtual object Group => inner.Group;

			public virtual bool njtM()
			{
				return inner.njtM();
			}

			public virtual bool pjtc()
			{
				return forced;
			}

			public virtual ula6 SjtE()
			{
				return inner.SjtE();
			}

			public virtual bool Ejt0()
			{
				return inner.Ejt0();
			}

			public virtual void Ojt6(bool value)
			{
				inner.Ojt6(value);
			}

			/// <summary>
			/// Forwarded only when the inner edge is an MqhW; otherwise the call does nothing.
			/// </summary>
			public virtual void cjtN(bool reversed)
			{
				if (inner is MqhW)
				{
					((MqhW)inner).cjtN(reversed);
				}
			}

			/// <summary>
			/// Returns the inner edge's result without wrapping it again, so the forced pjtc value
			/// does not carry over; returns null when the inner edge is not an MqhW.
			/// </summary>
			public virtual EqhX Ajtd(bool atSource, Jlly constraint)
			{
				if (inner is MqhW)
				{
					return ((MqhW)inner).Ajtd(atSource, constraint);
				}
				return null;
			}
		}

		/// <summary>
		/// Reports EdgeDataType.Proxy and its own Edge, and forwards everything else, pjtc
		/// included, to the inner edge. It implements only EqhX, so the wrappers here that test for
		/// MqhW do not forward cjtN or Ajtd to it.
		/// </summary>
		internal class rqRF : EqhX
		{
			internal Edge BqRT;

			internal EqhX JqR0;

			internal rqRF(Edge edge, EqhX inner)
			{
				BqRT = edge;
				JqR0 = inner;
			}

			public virtual double Thickness => JqR0.Thickness;

			public virtual int sjtv()
			{
				return JqR0.sjtv();
			}

			public virtual double bjtB()
			{
				return JqR0.bjtB();
			}

			public virtual EdgeDataType Vjgk()
			{
				return EdgeDataType.Proxy;
			}

			public virtual rAp6 ujgg()
			{
				return JqR0.ujgg();
			}

			public virtual Edge Yjgo()
			{
				return BqRT;
			}

			public virtual Jlly yjt7()
			{
				return JqR0.yjt7();
			}

			public virtual object vjte()
			{
				return JqR0.vjte();
			}

			public virtual object Fjt2()
			{
				return JqR0.Fjt2();
			}

			public virtual ICollection<object> Oj7z()
			{
				return JqR0.Oj7z();
			}

			public virtual Jlly yjtk()
			{
				return JqR0.yjtk();
			}

			public virtual ICollection<object> rjkA()
			{
				return JqR0.rjkA();
			}

			public virtual object Gjtb()
			{
				return JqR0.Gjtb();
			}

			public virtual object Pjti()
			{
				return JqR0.Pjti();
			}

			public virtual object Group => JqR0.Group;

			public virtual bool njtM()
			{
				return JqR0.njtM();
			}

			public virtual bool pjtc()
			{
				return JqR0.pjtc();
			}

			public virtual ula6 SjtE()
			{
				return JqR0.SjtE();
			}

			public virtual bool Ejt0()
			{
				return JqR0.Ejt0();
			}

			public virtual void Ojt6(bool value)
			{
				JqR0.Ojt6(value);
			}
		}

		/// <summary>
		/// Source-end view with its own reversed flag, set from the inner edge's at construction.
		/// When this flag is set but the inner edge is not reversed, the inner source end is
		/// reported as the target end and the source getters return null; otherwise it reads as
		/// zqhQ with null target getters.
		/// </summary>
		internal class RqR6 : zqhQ
		{
			private readonly Edge ownEdge;

			/// <summary>
			/// njtM reports this value, not the inner edge's.
			/// </summary>
			private bool reversed;

			internal RqR6(Edge edge, EqhX inner)
				: base(edge, inner)
			{
				ownEdge = edge;
				// Calls the override below, which only stores the flag instead of throwing like
				// qqhy.cjtN.
				cjtN(inner.njtM());
			}

			public override Edge Yjgo()
			{
				return ownEdge;
			}

			public override bool njtM()
			{
				return reversed;
			}

			public override void cjtN(bool reversed)
			{
				this.reversed = reversed;
			}

			public override Jlly yjt7()
			{
				return (reversed && !dqh4.njtM()) ? null : dqh4.yjt7();
			}

			public override Jlly yjtk()
			{
				return (reversed && !dqh4.njtM()) ? dqh4.yjt7() : null;
			}

			public override object vjte()
			{
				return (reversed && !dqh4.njtM()) ? null : dqh4.vjte();
			}

			public override object Fjt2()
			{
				return (reversed && !dqh4.njtM()) ? dqh4.vjte() : null;
			}

			public override ICollection<object> Oj7z()
			{
				return (reversed && !dqh4.njtM()) ? null : dqh4.Oj7z();
			}

			public override ICollection<object> rjkA()
			{
				return (reversed && !dqh4.njtM()) ? dqh4.Oj7z() : null;
			}

			/// <summary>
			/// Keeps the other end's current constraint, puts the new one on the requested end,
			/// then builds an SqhC. Example: reversed over an unreversed inner edge with source
			/// constraint C0, Ajtd(true, C1) gives source C1 and target C0; the SqhC stores C0 as
			/// raw source and C1 as raw target, and after cjtN(true) yjt7 returns C1 and yjtk
			/// returns C0.
			/// </summary>
			public override EqhX Ajtd(bool atSource, Jlly constraint)
			{
				Jlly sourceConstraint;
				Jlly targetConstraint;
				if (atSource)
				{
					sourceConstraint = constraint;
					targetConstraint = yjtk();
				}
				else
				{
					sourceConstraint = yjt7();
					targetConstraint = constraint;
				}
				SqhC sqhC;
				if (njtM())
				{
					sqhC = new SqhC(Yjgo(), SjtE(), targetConstraint, rjkA(), sourceConstraint, Oj7z(), Fjt2(), vjte(), Thickness, bjtB(), sjtv());
					sqhC.cjtN(true);
				}
				else
				{
					sqhC = new SqhC(Yjgo(), SjtE(), sourceConstraint, Oj7z(), targetConstraint, rjkA(), vjte(), Fjt2(), Thickness, bjtB(), sjtv());
				}
				sqhC.Ojt6(Ejt0());
				return sqhC;
			}
		}

		/// <summary>
		/// Target-end counterpart of RqR6: when its own flag is set and the inner edge is not
		/// reversed, the inner target end is reported as the source end and the target getters
		/// return null; otherwise only the target end is shown.
		/// </summary>
		internal class kqRE : lqRq
		{
			private readonly Edge ownEdge;

			private bool reversed;

			internal kqRE(Edge edge, EqhX inner)
				: base(edge, inner)
			{
				ownEdge = edge;
				// Stores the inner edge's flag through the override below rather than the throwing
				// qqhy.cjtN.
				cjtN(inner.njtM());
			}

			public override Edge Yjgo()
			{
				return ownEdge;
			}

			public override bool njtM()
			{
				return reversed;
			}

			public override void cjtN(bool reversed)
			{
				this.reversed = reversed;
			}

			public override Jlly yjtk()
			{
				return (reversed && !dqh4.njtM()) ? null : dqh4.yjtk();
			}

			public override Jlly yjt7()
			{
				return (reversed && !dqh4.njtM()) ? dqh4.yjtk() : null;
			}

			public override object vjte()
			{
				return (reversed && !dqh4.njtM()) ? dqh4.Fjt2() : null;
			}

			public override object Fjt2()
			{
				return (reversed && !dqh4.njtM()) ? null : dqh4.Fjt2();
			}

			public override ICollection<object> rjkA()
			{
				return (reversed && !dqh4.njtM()) ? null : dqh4.rjkA();
			}

			public override ICollection<object> Oj7z()
			{
				return (reversed && !dqh4.njtM()) ? dqh4.rjkA() : null;
			}

			/// <summary>
			/// Same construction as RqR6.Ajtd, with the retained constraint read from this view's
			/// getters.
			/// </summary>
			public override EqhX Ajtd(bool atSource, Jlly constraint)
			{
				Jlly sourceConstraint;
				Jlly targetConstraint;
				if (atSource)
				{
					sourceConstraint = constraint;
					targetConstraint = yjtk();
				}
				else
				{
					sourceConstraint = yjt7();
					targetConstraint = constraint;
				}
				SqhC sqhC;
				if (njtM())
				{
					sqhC = new SqhC(Yjgo(), SjtE(), targetConstraint, rjkA(), sourceConstraint, Oj7z(), Fjt2(), vjte(), Thickness, bjtB(), sjtv());
					sqhC.cjtN(true);
				}
				else
				{
					sqhC = new SqhC(Yjgo(), SjtE(), sourceConstraint, Oj7z(), targetConstraint, rjkA(), vjte(), Fjt2(), Thickness, bjtB(), sjtv());
				}
				sqhC.Ojt6(Ejt0());
				return sqhC;
			}
		}

		/// <summary>
		/// Base decorator that forwards every member to the inner edge so a subclass can override a
		/// single value. The inner reference can be replaced, so a constraint can be attached
		/// without losing the decoration.
		/// </summary>
		internal abstract class vqRb : MqhW, EqhX
		{
			private EqhX inner;

			internal vqRb(EqhX inner)
			{
				this.inner = inner;
			}

			public virtual double Thickness => inner.Thickness;

			public virtual int sjtv()
			{
				return inner.sjtv();
			}

			public virtual double bjtB()
			{
				return inner.bjtB();
			}

			public virtual ula6 SjtE()
			{
				return inner.SjtE();
			}

			public virtual EdgeDataType Vjgk()
			{
				// Like iqRp, reads the inner edge's Wjg7 member.
				return inner.Wjg7;
			}

			public virtual rAp6 ujgg()
			{
				return inner.ujgg();
			}

			public virtual Edge Yjgo()
			{
				return inner.Yjgo();
			}

			public virtual Jlly yjt7()
			{
				return inner.yjt7();
			}

			public virtual ICollection<object> Oj7z()
			{
				return inner.Oj7z();
			}

			public virtual Jlly yjtk()
			{
				return inner.yjtk();
			}

			public virtual ICollection<object> rjkA()
			{
				return inner.rjkA();
			}

			public virtual object Gjtb()
			{
				return inner.Gjtb();
			}

			public virtual object Pjti()
			{
				return inner.Pjti();
			}

			public virtual object vjte()
			{
				return inner.vjte();
			}

			public virtual object Fjt2()
			{
				return inner.Fjt2();
			}

			public virtual object Group => inner.Group;

			public virtual bool njtM()
			{
				return inner.njtM();
			}

			public virtual bool pjtc()
			{
				return inner.pjtc();
			}

			public virtual bool Ejt0()
			{
				return inner.Ejt0();
			}

			public virtual void Ojt6(bool value)
			{
				inner.Ojt6(value);
			}

			public virtual void cjtN(bool reversed)
			{
				if (inner is MqhW)
				{
					((MqhW)inner).cjtN(reversed);
				}
			}

			/// <summary>
			/// Replaces the inner edge with its Ajtd result and returns this wrapper, so the
			/// overridden value stays in force afterwards; if the inner edge is not an MqhW the
			/// constraint is dropped and this is returned unchanged.
			/// </summary>
			public virtual EqhX Ajtd(bool atSource, Jlly constraint)
			{
				if (inner is MqhW)
				{
					inner = ((MqhW)inner).Ajtd(atSource, constraint);
				}
				return this;
			}
		}

		/// <summary>
		/// Overrides only the thickness.
		/// </summary>
		internal class UqRM : vqRb
		{
			private readonly double thickness;

			internal UqRM(EqhX inner, double thickness)
				: base(inner)
			{
				this.thickness = thickness;
			}

			public override double Thickness => thickness;
		}

		/// <summary>
		/// Reports EdgeDataType.Wrapped; its constructor requires an MqhW, so cjtN and Ajtd are
		/// forwarded to the inner edge it starts with.
		/// </summary>
		internal class wqR7 : vqRb
		{
			internal wqR7(MqhW inner)
				: base(inner)
			{
			}

			public override EdgeDataType Vjgk()
			{
				return EdgeDataType.Wrapped;
			}
		}

		/// <summary>
		/// Overrides only the cost.
		/// </summary>
		internal class rqRk : vqRb
		{
			private readonly double cost;

			internal rqRk(EqhX inner, double cost)
				: base(inner)
			{
				this.cost = cost;
			}

			public override double bjtB()
			{
				return cost;
			}
		}

		/// <summary>
		/// Overrides only the priority.
		/// </summary>
		internal class vqRd : vqRb
		{
			private readonly int priority;

			internal vqRd(EqhX inner, int priority)
				: base(inner)
			{
				this.priority = priority;
			}

			public override int sjtv()
			{
				return priority;
			}
		}

		/// <summary>
		/// gqha with anchors only: no endpoints, thickness 0, cost 1 and priority 100.
		/// </summary>
		internal class XqRg : gqha
		{
			internal XqRg(ula6 owner, object sourceAnchor, object targetAnchor)
				: base(owner, sourceAnchor, targetAnchor, null, null, 0.0, 1.0, 100)
			{
			}
		}

		/// <summary>
		/// rqhM is never created; it only groups the nested types.
		/// </summary>
		private rqhM()
		{
		}
	}
}
