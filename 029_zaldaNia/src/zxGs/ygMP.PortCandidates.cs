/*
 * Part of an edge-creation input mode. It finds the item under the pointer that can own a port and
 * gathers port candidates from a Jxml provider. As candidates change, it reattaches the ends of
 * the edge being drawn (hgRn), creating free ports when needed and removing ones it created
 * earlier. tgMU builds a state machine once, linking pointer and key conditions to the handlers
 * below. Install attaches the command binding and input-mode group and Uninstall detaches them.
 * Og8c reverses direction: when set, the pointer-driven end is the edge's source port and the
 * fixed end is its target.
 */
#pragma warning disable 436
namespace zxGs
{
	/// <summary>
	/// Input mode that lets users create edges interactively.
	/// </summary>
	public partial class ygMP : qx6N
	{
		[CanBeNull()]
		protected virtual Jxml L0kS([CanBeNull()] exsO sourcePortCandidate, [Fxfb()] Lx9w targetOwner, zaldaNia.Geometry.PointD location)
		{
			// This implementation ignores the source candidate and the location and only looks up
			// a Jxml from the target owner; a null result makes b04L yield no candidates.
			return PxaH.TxaJ<Jxml>(targetOwner);
		}

		[CanBeNull()]
		protected virtual Jxml P0kE([Fxfb()] Lx9w sourceOwner)
		{
			// Used by AgMF when a node is passed as the command parameter; a null result means no
			// creation starts for that node.
			return PxaH.TxaJ<Jxml>(sourceOwner);
		}

		/// <summary>
		/// Finds the item at the given location that could own a port.
		/// </summary>
		[CanBeNull()]
		protected virtual Lx9w X0ke(zaldaNia.Geometry.PointD location)
		{
			// Without a context nothing can be hit-tested, so no owner is reported.
			ex9E context = g0lH;
			if (context == null) {
				return null;
			}
			// When GgbT is false only nodes count as owners, so a node hit tester is preferred and
			// its first hit is returned, or null, with no fallback to the other strategies.
			if (!GgbT) {
				G3Gs<zaldaNia.Graph.INode> nodeHitTester = PxaH.TxaJ<G3Gs<zaldaNia.Graph.INode>>(context);
				if (nodeHitTester != null) {
					return System.Linq.Enumerable.FirstOrDefault<zaldaNia.Graph.INode>(nodeHitTester.d0Ox(QgM9(), location));
				}
			}
			G3Gs<GxZi> itemHitTester = PxaH.TxaJ<G3Gs<GxZi>>(context);
			if (itemHitTester != null) {
				foreach (GxZi item in itemHitTester.d0Ox(QgM9(), location)) {
					Lx9w owner = item as Lx9w;
					// Items that are not Lx9w are skipped, and unless GgbT is set so are non-node
					// owners; if no item qualifies, the result is null without trying the
					// style-based fallback.
					if (owner != null && (GgbT || owner is zaldaNia.Graph.INode)) {
						return owner;
					}
				}
				return null;
			}
			// Fallback: each owner from X01t is tested with its style's hit testable; owners that
			// are neither edges nor nodes use Vxka.Yxkf. This path does not filter by GgbT.
			// Without a comparer the first hit wins; with one, every hit is collected and the
			// smallest under the comparer is returned.
			System.Collections.Generic.IComparer<Lx9w> comparer = PxaH.TxaJ<System.Collections.Generic.IComparer<Lx9w>>(context);
			System.Collections.Generic.List<Lx9w> hits = comparer != null ? new System.Collections.Generic.List<Lx9w>() : null;
			foreach (Lx9w owner in X01t()) {
				ix1k hitTestable = Vxka.Yxkf;
				if (owner is txO9) {
					txO9 edge = (txO9)owner;
					hitTestable = edge.Style.Renderer.GetHitTestable(edge, edge.Style);
				} else if (owner is zaldaNia.Graph.INode) {
					zaldaNia.Graph.INode node = (zaldaNia.Graph.INode)owner;
					hitTestable = node.Style.Renderer.GetHitTestable(node, node.Style);
				}
				if (!hitTestable.IsHit(context, location)) {
					continue;
				}
				if (comparer != null) {
					hits.Add(owner);
				} else {
					return owner;
				}
			}
			if (hits == null || hits.Count == 0) {
				return null;
			}
			// Sorting is skipped for a single hit; with three hits A, B and C where the comparer
			// ranks C lowest, hits[0] is C.
			if (hits.Count > 1) {
				hits.Sort(comparer);
			}
			return hits[0];
		}

		/// <summary>
		/// When false, o0kb treats a target candidate with the same owner as the source candidate
		/// as no candidate.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool dgGV
		{
			get
			{
				return PgKU;
			}
			set
			{
				PgKU = value;
			}
		}
		
		/// <summary>
		/// This and the following ix1k properties store the assigned value as is, with no check.
		/// </summary>
		[Fxfb()]
		public ix1k fgG0
		{
			get
			{
				return SgK2;
			}
			set
			{
				SgK2 = value;
			}
		}
		
		[Fxfb()]
		public ix1k TgGB
		{
			get
			{
				return wgKH;
			}
			set
			{
				wgKH = value;
			}
		}
		
		[Fxfb()]
		public ix1k xgGG
		{
			get
			{
				return IgKJ;
			}
			set
			{
				IgKJ = value;
			}
		}
		
		[Fxfb()]
		public ix1k GgG8
		{
			get
			{
				return ugK1;
			}
			set
			{
				ugK1 = value;
			}
		}
		
		[Fxfb()]
		public ix1k cgGd
		{
			get
			{
				return BgKk;
			}
			set
			{
				BgKk = value;
			}
		}
		
		/// <summary>
		/// When set, and Agb1 includes the Source flag, AgMt shows candidates for the current
		/// pointer location.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool ogGZ
		{
			get
			{
				return ggjO;
			}
			set
			{
				ggjO = value;
			}
		}
		
		[System.ComponentModel.DefaultValue(5d)]
		public double XgGo
		{
			get
			{
				return Fgj7;
			}
			set
			{
				Fgj7 = value;
			}
		}
		
		/// <summary>
		/// Gets the start point of the new edge.
		/// </summary>
		public zaldaNia.Geometry.PointD StartPoint
		{
			get
			{
				// qgKA is written by sgMs from the pointer location when a source is chosen.
				return cxou.Ux5E(qgKA);
			}
		}
		
		/// <summary>
		/// Gets the current end point of the new edge.
		/// </summary>
		[Fxfb()]
		public jxy3 XgG9
		{
			get
			{
				// Created lazily at (0, 0) on first read, so callers never see null; S0kM relies
				// on the stored instance being a PxrR.
				if (dgKT == null) {
					dgKT = new PxrR(0d, 0d);
				}
				return dgKT;
			}
		}
		
		/// <summary>
		/// Sets the end point of the new edge.
		/// </summary>
		protected virtual void S0kM(zaldaNia.Geometry.PointD location)
		{
			cxou.Jxoz((PxrR)XgG9, location);
			// When both WgjC and ngKo exist, WgjC follows the pointer. If ngKo sits at (10, 10)
			// and the new location is (15, 12), delta is (5, 2). That delta is added to the point
			// mxor.qxov derives from WgjC's layout, and the result is passed to Xx6i.Dx6Y.
			if (WgjC != null && ngKo != null) {
				zaldaNia.Geometry.PointD delta = location - Xx6i.yxvw(ngKo);
				Xx6i.Dx6Y(BgRh, WgjC, mxor.qxov(WgjC.Layout) + delta);
			}
		}
		
		/// <summary>
		/// Gets the port candidates at the given location.
		/// </summary>
		[Fxfb()]
		protected virtual System.Collections.Generic.IEnumerable<exsO> b04L(zaldaNia.Geometry.PointD location, bool useLocation)
		{
			// Candidates exist only once a source candidate GgRH is chosen; otherwise, or without
			// a provider or graph, an empty sequence is returned.
			if (GgRH != null) {
				Jxml provider = L0kS(GgRH, location);
				ox6I graph = Graph;
				if (provider != null && graph != null) {
					System.Collections.Generic.IEnumerable<exsO> candidates;
					// In reverse mode, I048 supplies candidates for the end being dragged instead
					// of GetTargetPortCandidates.
					if (Og8c) {
						candidates = provider.I048(QgM9(), GgRH);
					} else {
						candidates = provider.GetTargetPortCandidates(QgM9(), GgRH);
					}
					// d0kw receives either the location or null, letting callers get candidates
					// that do not depend on where the pointer is.
					if (useLocation) {
						return d0kw(candidates, location);
					} else {
						return d0kw(candidates, default(zaldaNia.Geometry.PointD?));
					}
				}
			}
			return xxDX<exsO>.YxDD;
		}
		
		protected virtual void l0kB([CanBeNull()] exsO sourcePortCandidate)
		{
			// Captured before anything changes so the port being replaced can be removed
			// afterwards if it was a free port created here.
			YxZ2 oldPort = (Og8c ? hgRn.TargetPort : hgRn.SourcePort);
			YxZ2 oldFreePort = sgK4;
			YxZ2 port;
			// No candidate falls back to the default port igK5. An existing port clears the
			// free-port marker sgK4. Otherwise a new port is created at StartPoint and remembered
			// in sgK4 so it can be removed later.
			if (sourcePortCandidate == null) {
				port = igK5;
			} else {
				port = sourcePortCandidate.O042;
				if (port != null) {
					sgK4 = null;
				} else {
					port = igM7(sourcePortCandidate, StartPoint);
					sgK4 = port;
				}
				if (port == null) {
					port = igK5;
				}
			}
			YxZ2 currentPort = (Og8c ? hgRn.TargetPort : hgRn.SourcePort);
			// Nothing changed, so the graph is not touched and no port is removed.
			if (port == currentPort) {
				return;
			}
			YxZ2 changedPort;
			if (Og8c) {
				// In reverse mode the fixed end is the target, so the new port goes in the target
				// slot while the source stays.
				BgRh.x0ln(hgRn, hgRn.SourcePort, port);
				changedPort = hgRn.TargetPort;
			} else {
				BgRh.x0ln(hgRn, port, hgRn.TargetPort);
				changedPort = hgRn.SourcePort;
			}
			// The old port is removed only if it was the free port created here, was actually
			// replaced, is not the free port held for the other end (AgK9), and is still in the
			// graph.
			if ((oldPort != changedPort) && (oldPort == oldFreePort) && (AgK9 != oldFreePort) && BgRh.BSo8(oldFreePort)) {
				BgRh.Remove(oldFreePort);
			}
		}
		
		protected virtual void o0kb([CanBeNull()] exsO targetPortCandidate)
		{
			// When dgGV is off, candidates owned by the same item as the source are rejected.
			// Such a candidate is treated as no candidate.
			if (targetPortCandidate != null && !dgGV) {
				// GgRH can be null here, in which case only candidates with a null owner are
				// rejected.
				Lx9w sourceOwner = (GgRH != null ? GgRH.Owner : null);
				if (sourceOwner == targetPortCandidate.Owner) {
					targetPortCandidate = null;
				}
			}
			YxZ2 oldPort = (Og8c ? hgRn.SourcePort : hgRn.TargetPort);
			YxZ2 oldFreePort = AgK9;
			YxZ2 port;
			// Note the two fallbacks: no candidate uses KgGw, while a candidate whose port cannot
			// be created uses ngKo.
			if (targetPortCandidate == null) {
				port = KgGw;
			} else {
				port = targetPortCandidate.O042;
				if (port != null) {
					AgK9 = null;
				} else {
					// Free target ports are created at the current end point, not at the start
					// point.
					port = igM7(targetPortCandidate, cxou.Ux5E(XgG9));
					AgK9 = port;
				}
				if (port == null) {
					port = ngKo;
				}
			}
			if (port == oldPort) {
				return;
			}
			YxZ2 changedPort;
			// Mirrors l0kB: in reverse mode the dragged end is the edge's source slot.
			if (Og8c) {
				BgRh.x0ln(hgRn, port, hgRn.TargetPort);
				changedPort = hgRn.SourcePort;
			} else {
				BgRh.x0ln(hgRn, hgRn.SourcePort, port);
				changedPort = hgRn.TargetPort;
			}
			// Same removal rule as in l0kB, with sgK4 as the free port of the other end that must
			// be kept.
			if ((oldPort != changedPort) && (oldPort == oldFreePort) && (oldFreePort != sgK4) && BgRh.BSo8(oldFreePort)) {
				BgRh.Remove(oldFreePort);
			}
		}
		
		/// <summary>
		/// Creates a free port at the owner of the given candidate.
		/// </summary>
		[Fxfb()]
		private YxZ2 igM7([Fxfb()] exsO candidate, zaldaNia.Geometry.PointD location)
		{
			// The location is turned into a port parameter by MgMy for the candidate; the new port
			// is placed at the candidate's owner. Callers handle a null result by falling back to
			// a default port.
			return BgRh.r0of(candidate.Owner, MgMy(candidate, location), null, null);
		}
		
		/// <summary>
		/// Sets up the state machine.
		/// </summary>
		private void tgMU()
		{
			// The machine and its start and end states come from kgKa. The start state doubles as
			// the reset target. States stored in fields (GgjD, bgjm, mgjn, fgjh, ngjs, FgjF) let
			// NgMN and WgMI test the current state elsewhere.
			EVfP machine = kgKa.r();
			nVfk startState = kgKa.c();
			nVfk endState = kgKa.j();
			nVfk resetState = startState;
			nVfk creatingState = machine.uVf3();
			GgjD = creatingState;
			nVfk nearSourceState = machine.uVf3();
			nVfk idleState = machine.uVf3();
			bgjm = idleState;
			nVfk noTargetState = machine.uVf3();
			mgjn = noTargetState;
			nVfk sourceSelectedState = machine.uVf3();
			nVfk confirmingState = machine.uVf3();
			fgjh = confirmingState;
			nVfk targetState = machine.uVf3();
			ngjs = targetState;
			nVfk draggingState = machine.uVf3();
			FgjF = draggingState;
			// Shared conditions reused by several transitions below: startCondition joins qgMe and
			// lgMZ through Hgm7, finishCondition joins qgbB and vgMM through BgmU.
			dVfz startCondition = Agmq.Hgm7(new dVfz(qgMe), new dVfz(lgMZ));
			dVfz finishCondition = Agmq.BgmU(qgbB, new dVfz(vgMM));
			// OVfS calls register a transition with no RVLW action, and WVf0 calls register one
			// with an action.
			machine.OVfS(startState, startState, kgKa.l());
			machine.WVf0(startState, startState, kgKa.n(), new RVLW(bgM6));
			machine.WVf0(startState, idleState, Agmq.Hgm7(kgKa.m(), new dVfz(lgMZ)), Agmq.UgmO(Agmq.UgmO(new RVLW(pgMi), new RVLW(AgMh)), new RVLW(AgMt)));
			machine.WVf0(startState, startState, kgKa.m(), new RVLW(pgMi));
			machine.WVf0(startState, sourceSelectedState, startCondition, Agmq.UgmO(new RVLW(AgMh), new RVLW(ugMJ)));
			machine.WVf0(startState, idleState, new dVfz(lgMZ), Agmq.UgmO(new RVLW(AgMh), new RVLW(AgMt)));
			machine.WVf0(startState, nearSourceState, new dVfz(n), new RVLW(AgMh));
			machine.WVf0(nearSourceState, endState, new dVfz(x), new RVLW(e));
			machine.WVf0(nearSourceState, sourceSelectedState, startCondition, new RVLW(ugMJ));
			machine.WVf0(nearSourceState, sourceSelectedState, Agmq.Hgm7(new dVfz(rgMV), new dVfz(lgMZ)), Agmq.UgmO(new RVLW(AgMt), new RVLW(sgMs)));
			machine.WVf0(nearSourceState, idleState, new dVfz(lgMZ), new RVLW(AgMt));
			machine.WVf0(nearSourceState, nearSourceState, new dVfz(n), new RVLW(AgMh));
			machine.WVf0(nearSourceState, startState, RVdn.uVdu, new RVLW(d));

			// Idle: the pointer has left any source; a new press or start condition selects a
			// source through sgMs.
			machine.WVf0(idleState, endState, new dVfz(x), new RVLW(hgBr));
			machine.WVf0(idleState, sourceSelectedState, new dVfz(rgMV), new RVLW(sgMs));
			machine.WVf0(idleState, sourceSelectedState, startCondition, new RVLW(sgMs));
			machine.WVf0(idleState, idleState, new dVfz(lgMZ), new RVLW(SgMu));
			machine.WVf0(idleState, nearSourceState, new dVfz(n), new RVLW(MgMz));
			machine.WVf0(idleState, resetState, RVdn.uVdu, new RVLW(jgBo));

			// Source selected: waits for the press to be confirmed (VgMg or vgMM) before moving to
			// confirming.
			machine.WVf0(sourceSelectedState, endState, new dVfz(x), new RVLW(i));
			machine.WVf0(sourceSelectedState, endState, new dVfz(qgMb), new RVLW(i));
			machine.WVf0(sourceSelectedState, confirmingState, new dVfz(VgMg), new RVLW(ogBe));
			machine.OVfS(sourceSelectedState, idleState, Agmq.Hgm7(new dVfz(y), new dVfz(lgMZ)));
			machine.WVf0(sourceSelectedState, nearSourceState, new dVfz(y), new RVLW(MgMz));
			machine.WVf0(sourceSelectedState, confirmingState, new dVfz(vgMM), new RVLW(ogBe));
			machine.WVf0(sourceSelectedState, startState, pVd9.pVdI, new RVLW(igB5));

			// Confirming: only AgMp, which calls the agGq condition, advances to creating; the
			// other conditions return to the start state.
			machine.WVf0(confirmingState, endState, new dVfz(x), new RVLW(i));
			machine.WVf0(confirmingState, endState, new dVfz(qgMb), new RVLW(i));
			machine.WVf0(confirmingState, creatingState, new dVfz(AgMp), new RVLW(igBE));
			machine.WVf0(confirmingState, startState, new dVfz(y), new RVLW(i));
			machine.WVf0(confirmingState, startState, new dVfz(JgM3), new RVLW(i));
			machine.WVf0(confirmingState, startState, new dVfz(sgMB), new RVLW(i));
			machine.WVf0(confirmingState, startState, new dVfz(KgM0), new RVLW(i));
			machine.OVfS(confirmingState, confirmingState, new dVfz(vgMM));
			machine.OVfS(confirmingState, confirmingState, new dVfz(VgMg));

			// Creating: bend handling (d, XgMX), toggles (i, EgMk) and moves into targetState or
			// noTargetState depending on whether a target is hit.
			machine.WVf0(creatingState, endState, new dVfz(x), new RVLW(i));
			machine.WVf0(creatingState, endState, new dVfz(qgMb), new RVLW(i));
			machine.WVf0(creatingState, creatingState, new dVfz(d), new RVLW(mgB8));
			machine.WVf0(creatingState, creatingState, new dVfz(i), new RVLW(x));
			machine.WVf0(creatingState, creatingState, new dVfz(EgMk), new RVLW(WgMA));
			machine.WVf0(creatingState, creatingState, new dVfz(XgMX), new RVLW(mgB8));
			machine.WVf0(creatingState, noTargetState, new dVfz(kgML), new RVLW(n));
			machine.WVf0(creatingState, targetState, new dVfz(xgMd), new RVLW(p));
			machine.WVf0(creatingState, creatingState, new dVfz(vgMM), new RVLW(GgBM));
			machine.WVf0(creatingState, creatingState, new dVfz(DgMS), new RVLW(GgBM));
			machine.WVf0(creatingState, endState, new dVfz(p), new RVLW(i));
			machine.OVfS(creatingState, draggingState, pVd9.pVdI);

			// Target: the pointer is over a valid target; Egju toggles through egMw and kgMx, and
			// finishCondition returns to creating after bgBW.
			machine.WVf0(targetState, endState, new dVfz(x), new RVLW(i));
			machine.WVf0(targetState, endState, new dVfz(qgMb), new RVLW(i));
			machine.WVf0(targetState, targetState, new dVfz(XgMX), new RVLW(mgB8));
			machine.OVfS(targetState, targetState, new dVfz(CgM2));
			machine.WVf0(targetState, targetState, new dVfz(egMw), new RVLW(y));
			machine.WVf0(targetState, targetState, new dVfz(kgMx), new RVLW(YgM1));
			machine.WVf0(targetState, targetState, new dVfz(d), new RVLW(mgB8));
			machine.WVf0(targetState, creatingState, new dVfz(y), new RVLW(CgBj));
			machine.WVf0(targetState, targetState, new dVfz(i), new RVLW(x));
			machine.WVf0(targetState, targetState, new dVfz(EgMk), new RVLW(WgMA));
			machine.WVf0(targetState, draggingState, new dVfz(sgMB), new RVLW(CgBj));
			machine.WVf0(targetState, draggingState, pVd9.pVdI, new RVLW(bgBW));
			machine.WVf0(targetState, noTargetState, new dVfz(ugMH), new RVLW(n));
			machine.WVf0(targetState, noTargetState, new dVfz(JgMD), new RVLW(n));
			machine.WVf0(targetState, targetState, new dVfz(UgMv), new RVLW(GgBM));
			machine.WVf0(targetState, creatingState, finishCondition, new RVLW(bgBW));

			// No target: like targetState, but JgM3 and KgM0 cancel back to the start state
			// through mgBd.
			machine.WVf0(noTargetState, endState, new dVfz(x), new RVLW(i));
			machine.WVf0(noTargetState, endState, new dVfz(qgMb), new RVLW(i));
			machine.WVf0(noTargetState, noTargetState, new dVfz(egMw), new RVLW(y));
			machine.WVf0(noTargetState, noTargetState, new dVfz(kgMx), new RVLW(YgM1));
			machine.WVf0(noTargetState, noTargetState, new dVfz(d), new RVLW(mgB8));
			machine.WVf0(noTargetState, noTargetState, new dVfz(i), new RVLW(x));
			machine.WVf0(noTargetState, noTargetState, new dVfz(EgMk), new RVLW(WgMA));
			machine.WVf0(noTargetState, resetState, new dVfz(JgM3), new RVLW(mgBd));
			machine.WVf0(noTargetState, noTargetState, new dVfz(XgMX), new RVLW(mgB8));
			machine.WVf0(noTargetState, resetState, new dVfz(KgM0), new RVLW(mgBd));
			machine.WVf0(noTargetState, draggingState, pVd9.pVdI, new RVLW(jgBP));
			machine.WVf0(noTargetState, noTargetState, new dVfz(ugMH), new RVLW(GgBM));
			machine.WVf0(noTargetState, targetState, new dVfz(UgMv), new RVLW(p));
			machine.WVf0(noTargetState, creatingState, finishCondition, new RVLW(jgBP));

			// The condition is created once and cached in the static field ygMP.f.e, so all
			// instances and later calls share one delegate.
			dVfz alwaysCondition = ygMP.f.e ?? (ygMP.f.e = new dVfz(ygMP.f.tz.a));
			machine.WVf0(draggingState, endState, new dVfz(x), new RVLW(i));
			machine.WVf0(draggingState, endState, new dVfz(qgMb), new RVLW(i));
			// Dragging loops on itself for any event the other transitions do not take first, with
			// no action.
			machine.OVfS(draggingState, draggingState, alwaysCondition);
			machine.WVf0(draggingState, noTargetState, new dVfz(kgML), new RVLW(n));
			machine.WVf0(draggingState, noTargetState, new dVfz(JgMD), new RVLW(n));
			machine.WVf0(draggingState, targetState, new dVfz(xgMd), new RVLW(p));
			machine.WVf0(draggingState, targetState, new dVfz(MgMm), new RVLW(p));
			machine.WVf0(draggingState, creatingState, finishCondition, new RVLW(GgBM));
			machine.WVf0(draggingState, draggingState, new dVfz(d), new RVLW(mgB8));
			machine.WVf0(draggingState, draggingState, new dVfz(XgMX), new RVLW(mgB8));
			machine.WVf0(draggingState, endState, new dVfz(p), new RVLW(i));
		}
		
		/// <summary>
		/// Determines if the current state equals the argument.
		/// </summary>
		/// <param name="state">The state to test.</param>
		/// <returns>true, if the current state equals the given state.</returns>
		private bool NgMN(nVfk state)
		{
			return i() == state;
		}
		
		/// <summary>
		/// Determines if the current state is one of the creation states.
		/// </summary>
		/// <returns>true, if the current state is one of the creation states.</returns>
		private bool WgMI()
		{
			nVfk current = i();
			// True only in the creating or dragging state.
			return (current == GgjD || current == FgjF);
		}
		
		/// <summary>
		/// Returns the current state.
		/// </summary>
		private nVfk i()
		{
			// The current state is read from the machine each time, not cached.
			return kgKa.r().a();
		}
		
		private void pgMi(xV8z args)
		{
			t07S();
		}
		
		private void bgM6(xV8z args)
		{
			L07g();
		}
		
		private bool UgMv(object source, System.EventArgs args)
		{
			// True when either qgbB or ngbq holds and xgMd also holds.
			if (qgbB(source, args)) {
				return xgMd(source, args);
			}
			if (ngbq(source, args)) {
				return xgMd(source, args);
			}
			return false;
		}
		
		private bool CgM2(object source, System.EventArgs args)
		{
			T3y8 typedArgs = args as T3y8;
			if ((object)typedArgs != null) {
				// Only T3y8 arguments can match; any other argument type yields false.
				return !typedArgs.x3yy.hVBP();
			}
			return false;
		}
		
		private bool ugMH(object source, System.EventArgs args)
		{
			// Same shape as UgMv, but tests kgML.
			if (qgbB(source, args)) {
				return kgML(source, args);
			}
			if (ngbq(source, args)) {
				return kgML(source, args);
			}
			return false;
		}
		
		private void ugMJ(xV8z args)
		{
			// Order matters: AgMt resets the hovered owner before sgMs records the start point.
			AgMt(args);
			sgMs(args);
		}
		
		private void YgM1(xV8z args)
		{
			// GgBM runs only when Egju actually changes, so repeated events do not call it again.
			if (Egju) {
				Egju = false;
				GgBM(args);
			}
		}
		
		private void y(xV8z args)
		{
			// Counterpart of YgM1: sets Egju and calls GgBM only on the change from false to true.
			if (!Egju) {
				Egju = true;
				GgBM(args);
			}
		}
		
		private bool i(object source, System.EventArgs args)
		{
			// The check applies only while the edge has zero or one bend.
			if (hgRn.Bends.Count < 2 && ngMG()) {
				return lgBu(source, args);
			}
			return false;
		}
		
		private bool EgMk(object source, System.EventArgs args)
		{
			return CgbP(source, args);
		}
		
		private void x(xV8z args)
		{
			// Each call flips mgKs, so two calls restore the original value.
			mgKs = !mgKs;
			e();
		}
		
		private void WgMA(xV8z args)
		{
			mgRl = !mgRl;
			e();
		}
		
		private bool ogMT(object source, System.EventArgs args)
		{
			if (dgi9.Ugiv(source, args)) {
				return true;
			}
			if (UVdE.uVdM(source, args)) {
				return true;
			}
			// With no tgKr or no bends this returns true. With exactly one bend it returns ngMG.
			// With two or more it returns false.
			if (jgbd(source, args) || sgb2(source, args)) {
				if (tgKr == null || tgKr.Bends.Count < 1) {
					return true;
				}
				if (tgKr.Bends.Count >= 2) {
					return false;
				}
				return ngMG();
			}
			return false;
		}
		
		[Fxfb()]
		public dVfz agGq
		{
			get
			{
				return xgjU;
			}
			set
			{
				xgjU = value;
			}
		}
		
		private bool AgMp(object source, System.EventArgs args)
		{
			// The delegate is called directly, so agGq must be set before the confirming state
			// receives an event.
			return agGq(source, args);
		}
		
		private bool e(object source, System.EventArgs args)
		{
			// When PgKQ is null or its owner is not a node, the result is true.
			zaldaNia.Graph.INode node = (PgKQ != null ? (PgKQ.Owner as zaldaNia.Graph.INode) : null);
			if (node != null) {
				ix1k hitTestable = node.Style.Renderer.GetHitTestable(node, node.Style);
				// Without a canvas the pointer is treated as still inside the node.
				if ((object)Canvas != null) {
					return !hitTestable.IsHit(QgM9(), kgKa.h());
				} else {
					return false;
				}
			}
			return true;
		}
		
		private bool d(object source, System.EventArgs args)
		{
			// True only when jgbd holds and tgKr has at least one bend.
			if (jgbd(source, args)) {
				if (tgKr != null) {
					return (tgKr.Bends.Count > 0);
				}
			}
			return false;
		}
		
		private bool XgMX(object source, System.EventArgs args)
		{
			if (sgb2(source, args)) {
				if (tgKr != null) {
					return (tgKr.Bends.Count > 0);
				}
			}
			return false;
		}
		
		private bool JgMD(object source, System.EventArgs args)
		{
			// e() is called for its side effect before the kgML test.
			if (pVd9.fVdN(source, args)) {
				e();
				return kgML(source, args);
			}
			return false;
		}
		
		private bool MgMm(object source, System.EventArgs args)
		{
			if (pVd9.fVdN(source, args)) {
				e();
				return xgMd(source, args);
			}
			return false;
		}
		
		private void sgMs(xV8z args)
		{
			// Egju is reset, then the pointer location is stored as the start point read by
			// StartPoint.
			Egju = false;
			cxou.Jxoz(qgKA, kgKa.h());
			// Candidate display is refreshed only when Agb1 includes the Source flag.
			if ((Agb1 & dSRE.Source) == dSRE.Source) {
				wgGO().e();
				wgGO().FVBI(j0kc(cxou.Ux5E(qgKA)));
			}
		}
		
		public virtual void Install(ex9E context, CVaG controller)
		{
			qgKf = context;
			// Command binding and input-mode group are set up only when the context provides Q0Zo.
			if (context.Q0Zo != null) {
				context.Q0Zo.CommandBindings.Add(ogjY);
				Kg8W = context.Q0Zo.InputModeGroup.AddGroup();
				if (UgKv != null) {
					UgKv.ContentGroup = Kg8W;
				}
				if (Jg8P != null) {
					Jg8P.a(Kg8W);
				}
				agK6 = false;
			}
			// The hgjN guard builds the state machine only on the first install, so reinstalling
			// does not register the transitions twice.
			if (!hgjN) {
				hgjN = true;
				tgMU();
			}
			kgKa.LV8c(context, controller);
			p();
		}
		
		/// <summary>
		/// Determines whether the command can be executed.
		/// </summary>
		private void VgMn(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
		{
			// Handled is OR-ed in, so it is set only when the command can run and never cleared.
			args.CanExecute = ((qgKf != null) && Enabled && !kgKa.yV8g() && kgKa.x());
			((System.Windows.RoutedEventArgs)args).Handled |= args.CanExecute;
		}
		
		/// <summary>
		/// Performs the command.
		/// </summary>
		private void AgMF(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
		{
			// The CanExecute checks are repeated here so that a call made without a prior
			// CanExecute cannot start creation.
			if (qgKf == null) {
				return;
			}
			if (!Enabled || kgKa.yV8g() || !kgKa.x()) {
				return;
			}
			if (args.Parameter == null) {
				return;
			}
			// The parameter is tried as a port, then a node, then a candidate. The first one found
			// in the graph starts creation and marks the event handled.
			if (args.Parameter is YxZ2) {
				YxZ2 port = args.Parameter as YxZ2;
				if (Graph.BSo8(port)) {
					N0kP(new oxFE(port), null);
					((System.Windows.RoutedEventArgs)args).Handled = true;
					return;
				}
			}
			if (args.Parameter is zaldaNia.Graph.INode) {
				zaldaNia.Graph.INode node = args.Parameter as zaldaNia.Graph.INode;
				if (Graph.BSo8(node)) {
					Jxml provider = P0kE(node);
					if (provider != null) {
						// For a node, the candidate is chosen from the provider's candidates using
						// the point mxor.qxov derives from the node's layout.
						exsO candidate = j0kc(provider.I048(QgM9()), mxor.qxov(node.Layout), false);
						if (candidate != null) {
							N0kP(candidate, null);
							((System.Windows.RoutedEventArgs)args).Handled = true;
							return;
						}
					}
				}
			}
			if (args.Parameter is exsO) {
				exsO portCandidate = (exsO)args.Parameter;
				if (Graph.BSo8(portCandidate.Owner)) {
					N0kP(portCandidate, null);
					((System.Windows.RoutedEventArgs)args).Handled = true;
				}
			}
		}
		
		public virtual void Uninstall(ex9E context)
		{
			// Teardown mirrors Install. The Jgjt handler is detached before the field is cleared,
			// and qgKf is cleared last so command handlers then exit early.
			agK6 = false;
			if (Jgjt != null) {
				Jgjt.DxqE(new System.EventHandler<QxOc>(IgBS));
			}
			Jgjt = null;
			kgKa.JV8S();
			DgBL();
			if (Kg8W != null) {
				Kg8W.Remove();
				Kg8W = null;
			}
			if (context.Q0Zo != null) {
				context.Q0Zo.CommandBindings.Remove(ogjY);
			}
			kgKa.qV8M(context);
			XgMj();
			qgKf = null;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool R0kG()
		{
			return agK6;
		}
		
		private void AgMh(xV8z args)
		{
			// Other vgRL values leave Og8c unchanged.
			switch (vgRL) {
				case bSBX.Target:
					Og8c = true;
					break;
				case bSBX.Source:
					Og8c = false;
					break;
			}
			Lx9w owner = X0ke(kgKa.h());
			// SgMu runs only when the owner under the pointer changes, not on every move over the
			// same item.
			if (JgjI != owner) {
				JgjI = owner;
				SgMu(args);
			}
		}
		
		private void pgMY(xV8z args)
		{
			// Clears the hovered owner before Jg8P.e() is called.
			JgjI = null;
			if (Jg8P != null) {
				Jg8P.e();
			}
		}
		
		private void AgMt(xV8z args)
		{
			JgjI = null;
			// After clearing the hovered owner, HgB7.JVaO is set to kgBI.
			HgB7.JVaO = kgBI;
			// Candidates for the pointer location are shown only when ogGZ is set and Agb1
			// includes the Source flag.
			if (ogGZ && ((Agb1 & dSRE.Source) == dSRE.Source)) {
				wgGO().FVBI(j0kc(kgKa.h()));
			}
		}
	}
}
#pragma warning restore 436
