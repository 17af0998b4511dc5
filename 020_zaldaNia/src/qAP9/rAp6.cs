/*
 * Represents a graph node that keeps its incident edges in two intrusive doubly linked lists.
 * Out-edges run from rApw to RApZ, linked forward by rAyJ and back by qAyC, and are counted by
 * eApS. In-edges run from kApf to nApy, linked by kAyK and kAyr, and are counted by sAp4. The
 * internal insert, remove, clear and sort methods rewrite those links and counts directly, and the
 * cursors (shGD, dhGw, ShGS and their node-yielding subclasses) walk the same link fields step by
 * step, with wraparound. The IEnumerable classes give foreach access and map edges to nodes
 * through lAyt, JAyL or jAye, and edge lookup between two nodes scans whichever relevant list is
 * shorter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace qAP9
{
	public class rAp6 : MhhC
	{
		/// <summary>
		/// Owning graph, assigned by both a(graph...) overloads; Graph may report it as null, and
		/// ToString checks that before calling mApJ, which dereferences it.
		/// </summary>
		internal zaldaNia.Algorithms.Graph GApI;
		/// <summary>
		/// Head of the in-edge list, linked forward through kAyK and back through kAyr; nApy is its
		/// tail.
		/// </summary>
		internal zaldaNia.Algorithms.Edge kApf;
		/// <summary>
		/// Head of the out-edge list, linked forward through rAyJ and back through qAyC; RApZ is
		/// its tail.
		/// </summary>
		internal zaldaNia.Algorithms.Edge rApw;
		internal zaldaNia.Algorithms.Edge RApZ;
		internal zaldaNia.Algorithms.Edge nApy;
		/// <summary>
		/// Out-edge count, raised by c, d and a(edge, reference, mode), lowered by GApc and zeroed
		/// by b(); sorting leaves it unchanged.
		/// </summary>
		internal int eApS;
		/// <summary>
		/// In-edge count, raised by e, f and b(edge, reference, mode), lowered by wApd and zeroed
		/// by b().
		/// </summary>
		internal int sAp4;
		internal int rApQ;
		/// <summary>
		/// Registers the new node with g through jAmD; this constructor assigns no field itself.
		/// </summary>
		protected internal rAp6([NotNull] zaldaNia.Algorithms.Graph g)
		{
			g.jAmD(this);
		}
		[NotNull]
		public virtual rAp6 YjbH([NotNull] zaldaNia.Algorithms.Graph g)
		{
			return g.tjbA();
		}
		[System.Runtime.CompilerServices.SpecialName]
		public int EApx()
		{
			return eApS + sAp4;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public int YAp5()
		{
			return sAp4;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public int XApW()
		{
			return eApS;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public int mApJ()
		{
			if (GApI.eApO)
			{
				GApI.BAma();
			}
			return rApQ;
		}
		[CanBeNull]
		public zaldaNia.Algorithms.Graph Graph
		{
			get
			{
				return GApI;
			}
		}
		[CanBeNull]
		public zaldaNia.Algorithms.Edge GApt
		{
			get
			{
				return rApw;
			}
		}
		[CanBeNull]
		public zaldaNia.Algorithms.Edge CApn
		{
			get
			{
				return kApf;
			}
		}
		[CanBeNull]
		public zaldaNia.Algorithms.Edge LApa
		{
			get
			{
				return RApZ;
			}
		}
		[CanBeNull]
		public zaldaNia.Algorithms.Edge LAp8
		{
			get
			{
				return nApy;
			}
		}
		[NotNull]
		public fqJR QApv()
		{
			return new rAp6.shGD(this);
		}
		[NotNull]
		public fqJR mApB([CanBeNull] zaldaNia.Algorithms.Edge startEdge = null)
		{
			if (startEdge != null)
			{
				return new rAp6.ShGS(this, startEdge);
			}
			return new rAp6.ShGS(this);
		}
		[NotNull]
		public fqJR BApE([CanBeNull] zaldaNia.Algorithms.Edge startEdge = null)
		{
			if (startEdge != null)
			{
				return new rAp6.dhGw(this, startEdge);
			}
			return new rAp6.dhGw(this);
		}
		[NotNull]
		public gqJh HApe()
		{
			return new rAp6.EhGz(this);
		}
		[NotNull]
		public gqJh cAp2()
		{
			return new rAp6.fhPA(this);
		}
		[NotNull]
		public gqJh LApb()
		{
			return new rAp6.JhPq(this);
		}
		[CanBeNull]
		public zaldaNia.Algorithms.Edge aApi([NotNull] rAp6 target)
		{
			if (target.sAp4 >= eApS)
			{
				zaldaNia.Algorithms.Edge edge;
				for (edge = rApw; edge != null; edge = edge.rAyJ)
				{
					if ((object)edge.JAyL == (object)target)
					{
						return edge;
					}
				}
				return null;
			}
			return target.EApM(this);
		}
		[CanBeNull]
		public zaldaNia.Algorithms.Edge EApM([NotNull] rAp6 source)
		{
			if (source.eApS >= sAp4)
			{
				zaldaNia.Algorithms.Edge edge;
				for (edge = kApf; edge != null; edge = edge.kAyK)
				{
					if ((object)edge.lAyt == (object)source)
					{
						return edge;
					}
				}
				return null;
			}
			return source.aApi(this);
		}
		[CanBeNull]
		public zaldaNia.Algorithms.Edge MApN([NotNull] rAp6 opposite)
		{
			zaldaNia.Algorithms.Edge edge;
			edge = aApi(opposite);
			if (edge == null)
			{
				edge = EApM(opposite);
			}
			return edge;
		}
		public void sAp7([CanBeNull] IComparer<object> c)
		{
			if (sAp4 > 1)
			{
				if (sAp4 <= 2 && c != null)
				{
					b(c, (zaldaNia.Algorithms.Edge[])null);
				}
				else
				{
					b(c, new zaldaNia.Algorithms.Edge[sAp4]);
				}
			}
		}
		public void RApk([CanBeNull] IComparer<object> c)
		{
			if (eApS > 1)
			{
				if (eApS <= 2 && c != null)
				{
					a(c, (zaldaNia.Algorithms.Edge[])null);
				}
				else
				{
					a(c, new zaldaNia.Algorithms.Edge[eApS]);
				}
			}
		}
		[NotNull]
		public override string ToString()
		{
			// Without a graph the fixed text is returned, so mApJ is never reached with a null
			// GApI.
			if (Graph != null)
			{
				return "node index:" + mApJ().ToString();
			}
			return "node without a graph";
		}
		internal rAp6(zaldaNia.Algorithms.Graph graph, int index)
		{
			a(graph, index);
		}
		internal void a(zaldaNia.Algorithms.Graph graph, int index)
		{
			b(index);
			GApI = graph;
		}
		internal void a(zaldaNia.Algorithms.Graph graph)
		{
			GApI = graph;
		}
		internal rAp6 a(zaldaNia.Algorithms.Edge edge)
		{
			return edge.lAyt;
		}
		internal rAp6 b(zaldaNia.Algorithms.Edge edge)
		{
			return edge.JAyL;
		}
		internal void c(zaldaNia.Algorithms.Edge edge)
		{
			edge.qAyC = RApZ;
			edge.rAyJ = null;
			if (RApZ != null)
			{
				RApZ.rAyJ = edge;
			}
			else
			{
				rApw = edge;
			}
			RApZ = edge;
			eApS++;
		}
		internal void d(zaldaNia.Algorithms.Edge edge)
		{
			edge.rAyJ = rApw;
			edge.qAyC = null;
			if (rApw != null)
			{
				rApw.qAyC = edge;
			}
			else
			{
				RApZ = edge;
			}
			rApw = edge;
			eApS++;
		}
		internal void a(zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Edge reference, int mode)
		{
			if (mode != 0)
			{
				if (reference == null)
				{
					c(edge);
					return;
				}
				if ((object)reference == (object)rApw)
				{
					d(edge);
					return;
				}
				// A non-null tail means the list has edges; reference is taken to be one of them
				// and not the head, so its qAyC predecessor is non-null and edge is spliced
				// between the two.
				if (RApZ != null)
				{
					zaldaNia.Algorithms.Edge previous;
					previous = reference.qAyC;
					reference.qAyC = edge;
					edge.qAyC = previous;
					previous.rAyJ = edge;
					edge.rAyJ = reference;
				}
				else
				{
					// Empty list with a non-null reference: the reference is ignored and edge
					// becomes the only element.
					edge.qAyC = null;
					edge.rAyJ = null;
					rApw = edge;
					RApZ = edge;
				}
			}
			else
			{
				if (reference == null || (object)reference == (object)RApZ)
				{
					c(edge);
					return;
				}
				if (RApZ != null)
				{
					// Reference is not the tail here, so its rAyJ successor is non-null and edge
					// is spliced between reference and that successor.
					zaldaNia.Algorithms.Edge next;
					next = reference.rAyJ;
					reference.rAyJ = edge;
					edge.rAyJ = next;
					next.qAyC = edge;
					edge.qAyC = reference;
				}
				else
				{
					edge.qAyC = null;
					edge.rAyJ = null;
					rApw = edge;
					RApZ = edge;
				}
			}
			// Only the splice and empty-list paths reach this line; the c and d paths return early
			// because they count the edge themselves.
			eApS++;
		}
		internal void e(zaldaNia.Algorithms.Edge edge)
		{
			edge.kAyr = nApy;
			edge.kAyK = null;
			if (nApy != null)
			{
				nApy.kAyK = edge;
			}
			else
			{
				kApf = edge;
			}
			nApy = edge;
			sAp4++;
		}
		internal void f(zaldaNia.Algorithms.Edge edge)
		{
			edge.kAyK = kApf;
			edge.kAyr = null;
			if (kApf != null)
			{
				kApf.kAyr = edge;
			}
			else
			{
				nApy = edge;
			}
			kApf = edge;
			sAp4++;
		}
		internal void b(zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Edge reference, int mode)
		{
			if (mode != 0)
			{
				if (reference == null)
				{
					e(edge);
					return;
				}
				if ((object)reference == (object)kApf)
				{
					f(edge);
					return;
				}
				if (nApy != null)
				{
					zaldaNia.Algorithms.Edge previous;
					previous = reference.kAyr;
					reference.kAyr = edge;
					edge.kAyr = previous;
					previous.kAyK = edge;
					edge.kAyK = reference;
				}
				else
				{
					edge.kAyr = null;
					edge.kAyK = null;
					kApf = edge;
					nApy = edge;
				}
			}
			else
			{
				if (reference == null || (object)reference == (object)nApy)
				{
					e(edge);
					return;
				}
				if (nApy != null)
				{
					zaldaNia.Algorithms.Edge next;
					next = reference.kAyK;
					reference.kAyK = edge;
					edge.kAyK = next;
					next.kAyr = edge;
					edge.kAyr = reference;
				}
				else
				{
					edge.kAyr = null;
					edge.kAyK = null;
					kApf = edge;
					nApy = edge;
				}
			}
			sAp4++;
		}
		internal void GApc(zaldaNia.Algorithms.Edge edge)
		{
			if ((object)edge == (object)rApw)
			{
				rApw = edge.rAyJ;
			}
			else
			{
				edge.qAyC.rAyJ = edge.rAyJ;
			}
			if ((object)edge == (object)RApZ)
			{
				RApZ = edge.qAyC;
			}
			else
			{
				edge.rAyJ.qAyC = edge.qAyC;
			}
			eApS--;
		}
		internal void wApd(zaldaNia.Algorithms.Edge edge)
		{
			if ((object)edge == (object)kApf)
			{
				kApf = edge.kAyK;
			}
			else
			{
				edge.kAyr.kAyK = edge.kAyK;
			}
			if ((object)edge == (object)nApy)
			{
				nApy = edge.kAyr;
			}
			else
			{
				edge.kAyK.kAyr = edge.kAyr;
			}
			sAp4--;
		}
		internal void b()
		{
			kApf = (rApw = (nApy = (RApZ = null)));
			eApS = (sAp4 = 0);
		}
		internal void a(IComparer<object> comparer, zaldaNia.Algorithms.Edge[] buffer)
		{
			if (eApS < 2)
			{
				return;
			}
			if (eApS == 2 && comparer != null)
			{
				if (comparer.Compare(rApw, RApZ) > 0)
				{
					// For the list A,B with Compare(A,B) > 0, RApZ becomes A and rApw becomes
					// A.rAyJ, which is B. The code then sets A.qAyC = B and B.rAyJ = A and nulls
					// the outer ends, leaving B,A.
					RApZ = rApw;
					rApw = RApZ.rAyJ;
					RApZ.qAyC = rApw;
					rApw.rAyJ = RApZ;
					zaldaNia.Algorithms.Edge l = RApZ;
					zaldaNia.Algorithms.Edge m = rApw;
					zaldaNia.Algorithms.Edge k = null;
					m.qAyC = null;
					l.rAyJ = k;
				}
				return;
			}
			// General path: copy the edges into buffer in list order, pass the first count slots
			// and the comparer to Mqfm.b, then relink the list in the buffer's resulting order.
			int count = eApS;
			int i = 0;
			zaldaNia.Algorithms.Edge edge;
			for (edge = rApw; edge != null; edge = edge.rAyJ)
			{
				buffer[i] = edge;
				i++;
			}
			Mqfm.b((Array)buffer, 0, count, comparer);
			// Rebuilds the prev and next links pairwise from buffer[0] onward.
			zaldaNia.Algorithms.Edge previous = rApw = buffer[0];
			previous.qAyC = null;
			for (i = 1; i < count; i++)
			{
				edge = buffer[i];
				edge.qAyC = previous;
				previous.rAyJ = edge;
				previous = edge;
			}
			// Count is at least 2 here, so the loop ran and edge is buffer[count - 1], the new
			// tail.
			RApZ = edge;
			edge.rAyJ = null;
		}
		internal void b(IComparer<object> comparer, zaldaNia.Algorithms.Edge[] buffer)
		{
			if (sAp4 < 2)
			{
				return;
			}
			if (sAp4 == 2 && comparer != null)
			{
				if (comparer.Compare(kApf, nApy) > 0)
				{
					nApy = kApf;
					kApf = nApy.kAyK;
					nApy.kAyr = kApf;
					kApf.kAyK = nApy;
					zaldaNia.Algorithms.Edge l = nApy;
					zaldaNia.Algorithms.Edge m = kApf;
					zaldaNia.Algorithms.Edge k = null;
					m.kAyr = null;
					l.kAyK = k;
				}
				return;
			}
			int count = sAp4;
			int i = 0;
			zaldaNia.Algorithms.Edge edge;
			for (edge = kApf; edge != null; edge = edge.kAyK)
			{
				buffer[i] = edge;
				i++;
			}
			Mqfm.b((Array)buffer, 0, count, comparer);
			zaldaNia.Algorithms.Edge previous = kApf = buffer[0];
			previous.kAyr = null;
			for (i = 1; i < count; i++)
			{
				edge = buffer[i];
				edge.kAyr = previous;
				previous.kAyK = edge;
				previous = edge;
			}
			nApy = edge;
			edge.kAyK = null;
		}
		[NotNull]
		public virtual IEnumerable<zaldaNia.Algorithms.Edge> Njbg
		{
			get
			{
				return new rAp6.chPB(this);
			}
		}
		[NotNull]
		public virtual IEnumerable<zaldaNia.Algorithms.Edge> Ejbo
		{
			get
			{
				return new rAp6.OhPM(this);
			}
		}
		[NotNull]
		public virtual IEnumerable<zaldaNia.Algorithms.Edge> cjbX
		{
			get
			{
				return new rAp6.qhPU(this);
			}
		}
		[NotNull]
		public virtual IEnumerable<rAp6> LjbK
		{
			get
			{
				return new rAp6.RhP1(this);
			}
		}
		[NotNull]
		public virtual IEnumerable<rAp6> rjbr
		{
			get
			{
				return new rAp6.uhPh(this);
			}
		}
		[NotNull]
		public virtual IEnumerable<rAp6> PjbL
		{
			get
			{
				return new rAp6.lhPj(this);
			}
		}
		/// <summary>
		/// Cursor across both lists. inEdges tells which list edge belongs to, and a null edge
		/// means the cursor has stepped off either end.
		/// </summary>
		internal class shGD : fqJR, WVYw
		{
			internal bool inEdges;
			internal zaldaNia.Algorithms.Edge edge;
			private readonly rAp6 node;
			internal shGD(rAp6 node)
			{
				this.node = node;
				nj5c();
			}
			public void fj57()
			{
				if (inEdges)
				{
					edge = edge.kAyK;
				}
				else
				{
					edge = edge.rAyJ;
					if (edge == null)
					{
						inEdges = true;
						edge = node.kApf;
					}
				}
			}
			public void pj5k()
			{
				if (inEdges)
				{
					edge = edge.kAyr;
					if (edge == null)
					{
						inEdges = false;
						edge = node.RApZ;
					}
				}
				else
				{
					edge = edge.qAyC;
				}
			}
			public void nj5c()
			{
				edge = node.rApw;
				if (edge == null)
				{
					inEdges = true;
					edge = node.kApf;
				}
				else
				{
					inEdges = false;
				}
			}
			public void wj5d()
			{
				edge = node.nApy;
				if (edge == null)
				{
					inEdges = false;
					edge = node.RApZ;
				}
				else
				{
					inEdges = true;
				}
			}
			[System.Runtime.CompilerServices.SpecialName]
			public bool vj5N()
			{
				return edge != null;
			}
			public void qjnW()
			{
				fj57();
				if (!vj5N())
				{
					nj5c();
				}
			}
			public void RjnX()
			{
				pj5k();
				if (!vj5N())
				{
					wj5d();
				}
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual object Mj5x()
			{
				return edge;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public zaldaNia.Algorithms.Edge Sjno()
			{
				return edge;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public int Qjek()
			{
				return node.EApx();
			}
		}
		/// <summary>
		/// Out-list cursor; unlike shGD it never crosses into the in-list.
		/// </summary>
		internal class dhGw : fqJR, WVYw
		{
			internal zaldaNia.Algorithms.Edge edge;
			private readonly rAp6 node;
			internal dhGw(rAp6 node)
			{
				this.node = node;
				edge = this.node.rApw;
			}
			internal dhGw(rAp6 node, zaldaNia.Algorithms.Edge startEdge)
			{
				this.node = node;
				edge = startEdge;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public bool vj5N()
			{
				return edge != null;
			}
			public void fj57()
			{
				edge = edge.rAyJ;
			}
			public void pj5k()
			{
				edge = edge.qAyC;
			}
			public void qjnW()
			{
				fj57();
				if (edge == null)
				{
					nj5c();
				}
			}
			public void RjnX()
			{
				pj5k();
				if (edge == null)
				{
					wj5d();
				}
			}
			public void nj5c()
			{
				edge = node.rApw;
			}
			public void wj5d()
			{
				edge = node.RApZ;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public int Qjek()
			{
				return node.eApS;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual object Mj5x()
			{
				return edge;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public zaldaNia.Algorithms.Edge Sjno()
			{
				return edge;
			}
		}
		internal class ShGS : fqJR, WVYw
		{
			internal zaldaNia.Algorithms.Edge edge;
			private readonly rAp6 node;
			internal ShGS(rAp6 node)
			{
				this.node = node;
				edge = this.node.kApf;
			}
			internal ShGS(rAp6 node, zaldaNia.Algorithms.Edge startEdge)
			{
				this.node = node;
				edge = startEdge;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public bool vj5N()
			{
				return edge != null;
			}
			public void fj57()
			{
				edge = edge.kAyK;
			}
			public void pj5k()
			{
				edge = edge.kAyr;
			}
			public void qjnW()
			{
				fj57();
				if (edge == null)
				{
					nj5c();
				}
			}
			public void RjnX()
			{
				pj5k();
				if (edge == null)
				{
					wj5d();
				}
			}
			public void nj5c()
			{
				edge = node.kApf;
			}
			public void wj5d()
			{
				edge = node.nApy;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public int Qjek()
			{
				return node.sAp4;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual object Mj5x()
			{
				return edge;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public zaldaNia.Algorithms.Edge Sjno()
			{
				return edge;
			}
		}
		internal class EhGz : rAp6.shGD, gqJh, WVYw
		{
			private readonly rAp6 ownerNode;
			[System.Runtime.CompilerServices.SpecialName]
			public override object Mj5x()
			{
				return edge.jAye(ownerNode);
			}
			[System.Runtime.CompilerServices.SpecialName]
			public rAp6 ejn5()
			{
				return edge.jAye(ownerNode);
			}
			internal EhGz(rAp6 node)
				: base(node)
			{
				ownerNode = node;
			}
		}
		internal class fhPA : rAp6.ShGS, gqJh, WVYw
		{
			private readonly rAp6 ownerNode;
			[System.Runtime.CompilerServices.SpecialName]
			public override object Mj5x()
			{
				return edge.lAyt;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public rAp6 ejn5()
			{
				return edge.lAyt;
			}
			internal fhPA(rAp6 node)
				: base(node)
			{
				ownerNode = node;
			}
		}
		internal class JhPq : rAp6.dhGw, gqJh, WVYw
		{
			private readonly rAp6 ownerNode;
			[System.Runtime.CompilerServices.SpecialName]
			public override object Mj5x()
			{
				return edge.JAyL;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public rAp6 ejn5()
			{
				return edge.JAyL;
			}
			internal JhPq(rAp6 node)
				: base(node)
			{
				ownerNode = node;
			}
		}
		internal sealed class uhPh : IEnumerable<rAp6>, IEnumerable
		{
			private readonly rAp6 node;
			public uhPh(rAp6 node)
			{
				this.node = node;
			}
			public IEnumerator<rAp6> GetEnumerator()
			{
				return new rAp6.uhPh.HhPG(new rAp6.OhPM.zhP7(node));
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return new rAp6.uhPh.HhPG(new rAp6.OhPM.zhP7(node));
			}
			internal sealed class HhPG : IEnumerator<rAp6>, IEnumerator, IDisposable
			{
				private readonly rAp6.OhPM.zhP7 inner;
				public HhPG(rAp6.OhPM.zhP7 inner)
				{
					this.inner = inner;
				}
				public void Dispose()
				{
					inner.Dispose();
				}
				public bool MoveNext()
				{
					return inner.MoveNext();
				}
				public void Reset()
				{
					inner.Reset();
				}
				public rAp6 Current
				{
					get
					{
						// Valid only after MoveNext returns true; before that the inner Current is
						// null and reading lAyt throws.
						return inner.Current.lAyt;
					}
				}
				object IEnumerator.Current
				{
					get
					{
						return inner.Current.lAyt;
					}
				}
			}
		}
		internal sealed class lhPj : IEnumerable<rAp6>, IEnumerable
		{
			private readonly rAp6 node;
			public lhPj(rAp6 node)
			{
				this.node = node;
			}
			public IEnumerator<rAp6> GetEnumerator()
			{
				return new rAp6.lhPj.WhPu(new rAp6.qhPU.FhPT(node), node);
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return new rAp6.lhPj.WhPu(new rAp6.qhPU.FhPT(node), node);
			}
			internal sealed class WhPu : IEnumerator<rAp6>, IEnumerator, IDisposable
			{
				private readonly rAp6.qhPU.FhPT inner;
				private readonly rAp6 node;
				public WhPu(rAp6.qhPU.FhPT inner, rAp6 node)
				{
					this.inner = inner;
					this.node = node;
				}
				public void Dispose()
				{
					inner.Dispose();
				}
				public bool MoveNext()
				{
					return inner.MoveNext();
				}
				public void Reset()
				{
					inner.Reset();
				}
				public rAp6 Current
				{
					get
					{
						return inner.Current.jAye(node);
					}
				}
				object IEnumerator.Current
				{
					get
					{
						return inner.Current.jAye(node);
					}
				}
			}
		}
		internal sealed class RhP1 : IEnumerable<rAp6>, IEnumerable
		{
			private readonly rAp6 node;
			public RhP1(rAp6 node)
			{
				this.node = node;
			}
			public IEnumerator<rAp6> GetEnumerator()
			{
				return new rAp6.RhP1.OhPp(new rAp6.chPB.QhPe(node));
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return new rAp6.RhP1.OhPp(new rAp6.chPB.QhPe(node));
			}
			internal sealed class OhPp : IEnumerator<rAp6>, IEnumerator, IDisposable
			{
				private readonly rAp6.chPB.QhPe inner;
				public OhPp(rAp6.chPB.QhPe inner)
				{
					this.inner = inner;
				}
				public void Dispose()
				{
					inner.Dispose();
				}
				public bool MoveNext()
				{
					return inner.MoveNext();
				}
				public void Reset()
				{
					inner.Reset();
				}
				public rAp6 Current
				{
					get
					{
						return inner.Current.JAyL;
					}
				}
				object IEnumerator.Current
				{
					get
					{
						return inner.Current.JAyL;
					}
				}
			}
		}
		internal sealed class qhPU : IEnumerable<zaldaNia.Algorithms.Edge>, IEnumerable
		{
			private readonly rAp6 node;
			public qhPU(rAp6 node)
			{
				this.node = node;
			}
			public IEnumerator<zaldaNia.Algorithms.Edge> GetEnumerator()
			{
				return new rAp6.qhPU.FhPT(node);
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return new rAp6.qhPU.FhPT(node);
			}
			internal sealed class FhPT : IEnumerator<zaldaNia.Algorithms.Edge>, IEnumerator, IDisposable
			{
				private readonly rAp6 node;
				private IEnumerator<zaldaNia.Algorithms.Edge> inner;
				private bool firstPass;
				public FhPT(rAp6 node)
				{
					firstPass = true;
					this.node = node;
				}
				public void Dispose()
				{
					if (inner != null)
					{
						inner.Dispose();
						inner = null;
					}
				}
				public bool MoveNext()
				{
					if (inner == null)
					{
						if (!firstPass)
						{
							return false;
						}
						inner = new rAp6.OhPM.zhP7(node);
					}
					if (inner.MoveNext())
					{
						return true;
					}
					if (firstPass)
					{
						firstPass = false;
						inner = new rAp6.chPB.QhPe(node);
						return inner.MoveNext();
					}
					return false;
				}
				public void Reset()
				{
					if (inner != null)
					{
						inner.Dispose();
						inner = null;
					}
					firstPass = true;
				}
				public zaldaNia.Algorithms.Edge Current
				{
					get
					{
						return inner.Current;
					}
				}
				object IEnumerator.Current
				{
					get
					{
						return inner.Current;
					}
				}
			}
		}
		internal sealed class chPB : IEnumerable<zaldaNia.Algorithms.Edge>, IEnumerable
		{
			private readonly rAp6 node;
			public chPB(rAp6 node)
			{
				this.node = node;
			}
			public IEnumerator<zaldaNia.Algorithms.Edge> GetEnumerator()
			{
				return new rAp6.chPB.QhPe(node);
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
			internal sealed class QhPe : IEnumerator<zaldaNia.Algorithms.Edge>, IEnumerator, IDisposable
			{
				private readonly rAp6 node;
				private zaldaNia.Algorithms.Edge edge;
				private bool started;
				public QhPe(rAp6 node)
				{
					this.node = node;
				}
				public void Dispose()
				{
					edge = null;
				}
				public bool MoveNext()
				{
					if (started)
					{
						edge = ((edge != null) ? edge.gAyd : null);
					}
					else
					{
						started = true;
						edge = node.rApw;
					}
					return edge != null;
				}
				public void Reset()
				{
					started = false;
					edge = null;
				}
				public zaldaNia.Algorithms.Edge Current
				{
					get
					{
						return edge;
					}
				}
				object IEnumerator.Current
				{
					get
					{
						return edge;
					}
				}
			}
		}
		internal sealed class OhPM : IEnumerable<zaldaNia.Algorithms.Edge>, IEnumerable
		{
			private readonly rAp6 node;
			public OhPM(rAp6 node)
			{
				this.node = node;
			}
			public IEnumerator<zaldaNia.Algorithms.Edge> GetEnumerator()
			{
				return new rAp6.OhPM.zhP7(node);
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
			internal sealed class zhP7 : IEnumerator<zaldaNia.Algorithms.Edge>, IEnumerator, IDisposable
			{
				private readonly rAp6 node;
				private zaldaNia.Algorithms.Edge edge;
				private bool started;
				public zhP7(rAp6 node)
				{
					this.node = node;
				}
				public void Dispose()
				{
					edge = null;
				}
				public bool MoveNext()
				{
					if (started)
					{
						edge = ((edge != null) ? edge.cAyg : null);
					}
					else
					{
						started = true;
						edge = node.kApf;
					}
					return edge != null;
				}
				public void Reset()
				{
					started = false;
					edge = null;
				}
				public zaldaNia.Algorithms.Edge Current
				{
					get
					{
						return edge;
					}
				}
				object IEnumerator.Current
				{
					get
					{
						return edge;
					}
				}
			}
		}
	}
}
