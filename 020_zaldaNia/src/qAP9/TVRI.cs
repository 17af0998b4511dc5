/*
 * Configures and runs a graph layout that places a PVms core inside orientation layouts. Validated
 * setters store options such as grid spacing, a time limit and substructure styles for trees,
 * chains and cycles. Yji9 reads these options to decide which handlers to create and what to pass
 * to the core. For the run, Yji9 swaps its own per-edge descriptor, directed-edge and group-info
 * maps into the graph and puts the caller's maps back afterwards, including on the early return
 * when the tree handler finishes the layout. When source groups win over target groups, all edges
 * are reversed before the core runs and reversed back after it, with label parameters mirrored and
 * then restored around that.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using zaldaNia.Algorithms;

using System.Runtime.CompilerServices;

namespace qAP9 {
	internal class TVRI :
		bAT6 {
		/// <summary>
		/// Key under which Yji9 reads the caller's per-edge Tlcn descriptors and temporarily
		/// installs its own map in their place.
		/// </summary>
		public static readonly phhg<Tlcn> XVRf = YldG.VldY;

		public static readonly phhg<double> pVRw = YldG.Cld3;

		public static readonly phhg<double> XVRZ = YldG.QldO;

		public static readonly phhg<double> PVRy = YldG.Pld1;

		/// <summary>
		/// Key for per-edge directed flags, read by AssignGroupInfos and AssignEdgeGroups and
		/// temporarily replaced when a degree-one handler exists.
		/// </summary>
		public static readonly phhg<bool> NVGu = YldG.Dldu;

		/// <summary>
		/// When true, Yji9 creates no degree-one, chain, tree or cycle handler and also hands the
		/// flag to the core through core.e.
		/// </summary>
		private bool fromSketchMode;

		private bool integratedEdgeLabeling;

		private bool considerNodeLabels;

		/// <summary>
		/// Created in the constructor and installed as mji6 by e(bool) whenever edge or node
		/// labeling is switched on.
		/// </summary>
		private mqZr labelLayoutTranslator;

		/// <summary>
		/// Filled by d(LqyC) with each label's descriptor from before mirroring, so
		/// RestoreLabelParameters can write it back.
		/// </summary>
		private IDictionary<object, object> originalLabelParameters;

		/// <summary>
		/// Defaults to 20; d(int) rejects values below 1. ApplyLayout hands it to zjiN, and Yji9
		/// hands it to the core and the tree handler.
		/// </summary>
		private int gridSpacing = 20;

		/// <summary>
		/// Kept true, it makes Yji9 call core.e(2); false gives core.e(3). A time limit can switch
		/// it off for one run without changing the field.
		/// </summary>
		private bool edgeLengthReduction = true;

		/// <summary>
		/// Read through j(); with it on and sketch mode off, Yji9 creates a jVb7 handler.
		/// </summary>
		private bool alignDegreeOneNodes = true;

		/// <summary>
		/// Holds a Qlc8 value narrowed to sbyte; c() casts it back.
		/// </summary>
		private sbyte treeStyle;

		private int minimumTreeSize = 3;

		/// <summary>
		/// Holds an alcZ value narrowed to sbyte; CreateTreeHandler compares e() with
		/// alcZ.AutoDetect to choose where the subtree orientation comes from.
		/// </summary>
		private sbyte treeOrientation = 4;

		private sbyte chainStyle;

		private int chainSize = 4;

		private sbyte cycleStyle;

		private int cycleSize = 4;

		private bool perceivedBendsOptimization;

		/// <summary>
		/// Shared fallback descriptor for edges that have no descriptor of their own; it is created
		/// on first use by l().
		/// </summary>
		private Tlcn edgeLayoutDescriptor;

		private bool uniformPortAssignment;

		/// <summary>
		/// long.MaxValue means no limit. Zero and small limits on large graphs switch off edge
		/// length reduction and bend optimization in Yji9.
		/// </summary>
		private long maximumDuration = long.MaxValue;

		/// <summary>
		/// Calls VjMA(false) and QjiD(false), and adjusts the core layouter only when it is an
		/// xlQW. It installs a zAM9 as DjiW, which Yji9 later casts back to zAM9.
		/// </summary>
		public TVRI() {
			labelLayoutTranslator = new FlA5();
			VjMA(false);
			QjiD(false);
			mqZr coreLayouter = djig;
			if (coreLayouter is xlQW) {
				((xlQW)coreLayouter).eYFA(false);
				((xlQW)coreLayouter).HYUQ(true);
			}
			zAM9 orientationLayout = new zAM9();
			orientationLayout.sjMO(false);
			DjiW = orientationLayout;
		}

        [System.Runtime.CompilerServices.SpecialName]
        public virtual long a() {
			return maximumDuration;
		}

        [System.Runtime.CompilerServices.SpecialName]
		public virtual void a(long value) {
			// Zero is accepted and has its own meaning in Yji9.
			if (value < 0) {
				throw new System.ArgumentException("Negative maximum duration");
			}
			maximumDuration = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool b() {
			return uniformPortAssignment;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(bool value) {
			uniformPortAssignment = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual Qlc8 c() {
			return (Qlc8) treeStyle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(Qlc8 value) {
			// Only the five named Qlc8 values pass. Any other integer cast to Qlc8 throws before
			// the field changes.
			switch (value) {
				case Qlc8.None:
				case Qlc8.Default:
				case Qlc8.Integrated:
				case Qlc8.Compact:
				case Qlc8.AspectRatio:
					break;
				default:
					throw new System.ArgumentException("Unknown tree style specified");
			}
			treeStyle = ((sbyte) value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int d() {
			return minimumTreeSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int value) {
			// Sizes 1 and 2 are rejected, so 3 is the smallest accepted subtree size.
			if (value < 3) {
				throw new System.ArgumentException("Minimum subtree size must be at least 3");
			}
			minimumTreeSize = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual alcZ e() {
			return (alcZ) treeOrientation;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(alcZ value) {
			// Only the five named alcZ values pass, AutoDetect among them.
			switch (value) {
				case alcZ.TopToBottom:
				case alcZ.LeftToRight:
				case alcZ.BottomToTop:
				case alcZ.RightToLeft:
				case alcZ.AutoDetect:
					break;
				default:
					throw new System.ArgumentException("Illegal tree layout orientation.");
			}
			treeOrientation = ((sbyte) value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual ChainSubstructureStyle f() {
			return (ChainSubstructureStyle) chainStyle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(ChainSubstructureStyle value) {
			switch (value) {
				case ChainSubstructureStyle.None:
				case ChainSubstructureStyle.Straight:
				case ChainSubstructureStyle.WrappedWithNodesAtTurns:
				case ChainSubstructureStyle.WrappedWithBendsAtTurns:
					break;
				default:
					throw new System.ArgumentException("Unknown chain style");
			}
			chainStyle = ((sbyte) value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int g() {
			return chainSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(int value) {
			// A chain needs at least two nodes, so 2 is the smallest accepted value.
			if (value < 2) {
				throw new System.ArgumentException("Chain size (number of nodes) must at least be 2");
			}
			chainSize = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual CycleSubstructureStyle h() {
			return (CycleSubstructureStyle) cycleStyle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(CycleSubstructureStyle value) {
			switch (value) {
				case CycleSubstructureStyle.None:
				case CycleSubstructureStyle.CircularWithNodesAtCorners:
				case CycleSubstructureStyle.CircularWithBendsAtCorners:
					break;
				default:
					throw new System.ArgumentException("Unknown cycle style specified");
			}
			cycleStyle = ((sbyte) value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int i() {
			return cycleSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(int value) {
			// Values below 4 throw; 4 is also the default.
			if (value < 4) {
				throw new System.ArgumentException("Minimum cycle size must be at least 4");
			}
			cycleSize = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool j() {
			return alignDegreeOneNodes;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(bool value) {
			alignDegreeOneNodes = value;
		}

		/// <summary>
		/// Factory that l() calls when no default descriptor exists yet; a subclass can override it
		/// to supply a different Tlcn.
		/// </summary>
		protected virtual Tlcn k() {
			return new Tlcn();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual Tlcn l() {
			// Because of this lazy check, k() runs only until a descriptor exists. After that,
			// only b(Tlcn) can replace the descriptor, and b(Tlcn) refuses null.
			if (edgeLayoutDescriptor == null) {
				edgeLayoutDescriptor = k();
			}
			return edgeLayoutDescriptor;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(Tlcn value) {
			if (value == null) {
				throw new System.ArgumentException();
			}
			edgeLayoutDescriptor = value;
		}

		/// <summary>
		/// Reads the node-label setting from the installed FlA5 translator, not from the
		/// considerNodeLabels field. It returns false when qjiI() is false. If a translator of
		/// another type is installed while considerNodeLabels is set, it throws.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool m() {
			if (qjiI()) {
				mqZr translator = mji6;
				if (translator is FlA5) {
					return ((FlA5) translator).mj8K();
				}
				if (considerNodeLabels) {
					throw new System.InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Calls e(bool) again with the current edge flag, so the translator settings and Jjif
		/// reflect both flags together.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(bool value) {
			considerNodeLabels = value;
			e(integratedEdgeLabeling);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool n() {
			return perceivedBendsOptimization;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(bool value) {
			perceivedBendsOptimization = value;
		}

		/// <summary>
		/// Works like m(), but with a FlA5 it returns dj8N() only when Rj8t() is true, and false
		/// otherwise.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool o() {
			if (qjiI()) {
				mqZr translator = mji6;
				if (translator is FlA5) {
					if (((FlA5) translator).Rj8t()) {
						return ((FlA5) translator).dj8N();
					}
					return false;
				}
				if (integratedEdgeLabeling) {
					throw new System.InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// If either labeling flag is on, this installs labelLayoutTranslator as mji6. When that
		/// translator is a FlA5, the edge flag goes to two of its settings and the node flag to a
		/// third, then Jjif(true) is called. With both flags off only Jjif(false) is called, and
		/// mji6 is left unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void e(bool value) {
			integratedEdgeLabeling = value;
			if (integratedEdgeLabeling || considerNodeLabels) {
				mji6 = labelLayoutTranslator;
				mqZr translator = mji6;
				if (translator is FlA5) {
					((FlA5) translator).Xj8L(integratedEdgeLabeling);
					((FlA5) translator).Wj87(integratedEdgeLabeling);
					((FlA5) translator).Ij8C(considerNodeLabels);
				}
				Jjif(true);
			}
			else {
				Jjif(false);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int p() {
			return gridSpacing;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(int value) {
			// Zero or negative spacing throws, with the rejected value in the message.
			if (value < 1) {
				throw new System.ArgumentException("Illegal value for grid size: " + value);
			}
			gridSpacing = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool q() {
			return fromSketchMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void f(bool value) {
			fromSketchMode = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool r() {
			return edgeLengthReduction;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void g(bool value) {
			edgeLengthReduction = value;
		}

        [System.Runtime.CompilerServices.SpecialName]
		public override void RjiQ(bool value) {
			base.RjiQ(value);
		}

        [System.Runtime.CompilerServices.SpecialName]
		public override void sjiy(bool value) {
			base.sjiy(value);
		}

		/// <summary>
		/// Pushes the current grid spacing into zjiN before the base layout runs; zjiN has to be a
		/// KVln or the cast throws.
		/// </summary>
		public override void ApplyLayout([NotNull]
		LqyC graph) {
			((KVln) zjiN).djg3(p());
			base.ApplyLayout(graph);
		}

		/// <summary>
		/// Returns the edge's own descriptor from the provider. It falls back to the shared default
		/// from l() when the provider is null or has no entry for the edge.
		/// </summary>
		private Tlcn GetEdgeLayoutDescriptor(IDataProvider descriptors, Edge edge) {
			if (descriptors != null) {
				Tlcn descriptor = (Tlcn) descriptors.Get(edge);
				if (descriptor != null) {
					return descriptor;
				}
			}
			return l();
		}

		public override void Yji9(LqyC graph) {
			bool reduceEdgeLengths = edgeLengthReduction;
			bool optimizeBends = perceivedBendsOptimization;
			// Worked cases: a limit of 0 turns both refinements off. A limit of 5000 with a vAmy()
			// count of 1500 also turns them off, while 5000 with 800, or 20000 with 1500, keeps
			// them. long.MaxValue skips the check entirely.
			if (maximumDuration < long.MaxValue) {
				if (maximumDuration == 0) {
					reduceEdgeLengths = false;
					optimizeBends = false;
				}
				else if (graph.vAmy() > 1000 && maximumDuration < 10000) {
					reduceEdgeLengths = false;
					optimizeBends = false;
				}
			}
			// Saved so the caller's descriptors can be reinstalled on every exit path.
			IDataProvider originalDescriptors = graph.ijb7(XVRf);
			// Preferring target groups puts the group layout BottomToTop and leaves edges as they
			// are; otherwise the layout is TopToBottom and the edges are reversed later on.
			bool preferTargetGroups = PrefersTargetGroups(graph);
			YqQ4 groupOrientation;
			if (preferTargetGroups) {
				groupOrientation = YqQ4.BottomToTop;
			}
			else {
				groupOrientation = YqQ4.TopToBottom;
			}
			zAM9 groupOrientationLayout = new zAM9(groupOrientation);
			groupOrientationLayout.sjMO(false);
			zAM9 orientationLayout = (zAM9) DjiW;
			// The user's orientation layout from DjiW is folded into the group orientation, so the
			// tree handler sees one combined rotation and mirror.
			zAM9 combinedOrientation = CombineOrientations(groupOrientationLayout, orientationLayout);
			PVms core = new PVms(combinedOrientation);
			core.a(maximumDuration);
			// A fresh map holds the YjbH() result of each edge's own or default descriptor and
			// replaces the XVRf provider for the run. ReverseEdges and the handlers read
			// descriptors from this map.
			XqXT descriptors = uhOT.ahOd();
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				descriptors.Set(edge, GetEdgeLayoutDescriptor(originalDescriptors, edge).YjbH());
			}
			graph.ujeh(XVRf, descriptors);
			IDataProvider originalDirectedEdges = graph.ijb7(NVGu);
			jVb7 degreeOneHandler = null;
			if (!fromSketchMode && j()) {
				degreeOneHandler = new jVb7();
			}
			if (degreeOneHandler != null) {
				degreeOneHandler.a(true);
				degreeOneHandler.a(descriptors);
				degreeOneHandler.a(graph);
				// The caller's directed flags are copied into a new map, and every edge listed by
				// degreeOneHandler.d() is then marked undirected there. The caller's provider
				// itself is left untouched.
				if (originalDirectedEdges != null) {
					XqXT directedEdges = uhOT.ahOd();
					graph.ujeh(NVGu, directedEdges);
					for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
						Edge edge = ec.SjnK;
						directedEdges.SetBool(edge, originalDirectedEdges.GetBool(edge));
					}
					for (fqJR ec = degreeOneHandler.d().thhs(); ec.vj5N(); ec.fj57()) {
						directedEdges.SetBool(ec.SjnK, false);
					}
				}
			}
			core.a(degreeOneHandler);
			IVeO chainHandler = null;
			if (!fromSketchMode && f() != ChainSubstructureStyle.None) {
				chainHandler = new IVeO(f(), g());
				chainHandler.a(descriptors);
				chainHandler.a(h());
				chainHandler.a(i());
			}
			CVEw treeHandler = null;
			// Before the tree handler is tried, degreeOneHandler.c(graph) is called. If RjoK does
			// not finish the layout, degreeOneHandler.a(graph) is called again below.
			if (!fromSketchMode && c() != Qlc8.None) {
				if (degreeOneHandler != null) {
					degreeOneHandler.c(graph);
				}
				treeHandler = CreateTreeHandler(!preferTargetGroups, combinedOrientation, groupOrientationLayout, chainHandler);
				treeHandler.b(false);
				treeHandler.a(descriptors);
				// A true result means the tree handler laid out the whole graph. Labels are placed
				// when integrated labeling is on, wjon runs, the caller's maps are restored, and
				// the core never runs.
				if (treeHandler.RjoK(graph)) {
					if (integratedEdgeLabeling) {
						PlaceEdgeLabels(graph);
					}
					treeHandler.wjon(graph);
					if (originalDescriptors != null) {
						graph.ujeh(XVRf, originalDescriptors);
					}
					else {
						graph.Ijbk(XVRf);
					}
					if (originalDirectedEdges != null) {
						graph.ujeh(NVGu, originalDirectedEdges);
					}
					// This path skips slR2 and degreeOneHandler.e(graph), which the normal path
					// runs at the end.
					return;
				}
				if (degreeOneHandler != null) {
					degreeOneHandler.a(graph);
				}
			}
			if (chainHandler != null) {
				chainHandler.b(graph);
			}
			OVeX cycleHandler = null;
			if (!fromSketchMode && h() != CycleSubstructureStyle.None) {
				cycleHandler = new OVeX(h(), i());
				cycleHandler.a(graph);
			}
			// Two per-edge maps of iVpx infos are taken from Cjb0. They are registered under iVpx
			// keys for the core, then unregistered and handed back through Fjbv after the run.
			XqXT sourceInfos = graph.Cjb0();
			XqXT targetInfos = graph.Cjb0();
			Phhn reversedEdges = null;
			// Source-group path: label descriptors are mirrored in d(graph), and every edge is
			// reversed together with its bends, group maps and descriptor values. Calls to
			// chainHandler.e and chainHandler.f bracket this step, and each degree-one edge info
			// gets Sj52.
			if (!preferTargetGroups) {
				if (chainHandler != null) {
					chainHandler.e(graph);
				}
				d(graph);
				ReverseEdges(graph, graph.Cjbp());
				// Taken after reversal, so it lists every edge that must be reversed back once the
				// layout is done.
				reversedEdges = new Phhn(graph.Cjbp());
				if (degreeOneHandler != null) {
					for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
						vVbm edgeInfo = degreeOneHandler.b(ec.SjnK);
						if (edgeInfo != null) {
							edgeInfo.Sj52();
						}
					}
				}
				if (chainHandler != null) {
					chainHandler.f(graph);
				}
			}
			// Infos are assigned first, then a(...) and b(...) replace some of them. That order
			// matters, because both of those methods call h() or d() on every edge's info without
			// a null check.
			AssignGroupInfos(graph, sourceInfos, targetInfos, chainHandler);
			a(graph, sourceInfos, targetInfos);
			b(graph, sourceInfos, targetInfos);
			graph.ujeh(iVpx.nVpg, sourceInfos);
			graph.ujeh(iVpx.AVp5, targetInfos);
			core.a(l());
			core.c(b());
			core.b(graph.ijb7(DlAc.dlAx) != null);
			core.a(graph.ijb7(DlAc.flAd) != null);
			core.d((short) 0);
			// Without edge length reduction the core gets 3, with it 2.
			if (!reduceEdgeLengths) {
				core.e((short) 3);
			}
			else {
				core.e((short) 2);
			}
			core.d(optimizeBends);
			core.f(true);
			core.e(q());
			core.a(p());
			core.a(treeHandler);
			core.a(chainHandler);
			core.a(cycleHandler);
			// These calls follow handing the handlers to the core; each handler present gets its
			// own call.
			if (cycleHandler != null) {
				cycleHandler.c();
			}
			if (chainHandler != null) {
				chainHandler.e();
			}
			if (treeHandler != null) {
				treeHandler.p();
			}
			// The core runs inside the group orientation layout, so the group orientation is
			// applied around it.
			groupOrientationLayout.fjMc = core;
			groupOrientationLayout.ApplyLayout(graph);
			graph.Ijbk(iVpx.nVpg);
			graph.Fjbv(sourceInfos);
			graph.Ijbk(iVpx.AVp5);
			graph.Fjbv(targetInfos);
			// Labels are restored before the edges are reversed back, matching the order in which
			// d(graph) ran before the first reversal.
			if (!preferTargetGroups) {
				if (originalLabelParameters != null) {
					RestoreLabelParameters(graph);
				}
				ReverseEdges(graph, reversedEdges.thhs());
			}
			if (originalDirectedEdges != null) {
				graph.ujeh(NVGu, originalDirectedEdges);
			}
			if (originalDescriptors == null) {
				graph.Ijbk(XVRf);
			}
			else {
				graph.ujeh(XVRf, originalDescriptors);
			}
			// slR2 runs only after the caller's descriptor and direction maps are back in place.
			new slR2().ApplyLayout(graph);
			if (degreeOneHandler != null) {
				degreeOneHandler.e(graph);
			}
		}

		/// <summary>
		/// Derives the subtree orientation from ojiL() and the tree orientation setting, using
		/// ojiL() for both under AutoDetect. It then builds an rV2D for the Integrated style and a
		/// UV2P otherwise, and copies the tree, chain, label and descriptor settings onto the
		/// result.
		/// </summary>
		private CVEw CreateTreeHandler(bool reversed, zAM9 combinedOrientation, zAM9 groupOrientationLayout, IVeO chainHandler) {
			sbyte orientation;
			if (e() != alcZ.AutoDetect) {
				orientation = GetTreeOrientation((sbyte) ojiL(), (sbyte) e(), reversed);
			}
			else {
				orientation = GetTreeOrientation((sbyte) ojiL(), (sbyte) ojiL(), reversed);
			}
			CVEw handler;
			if (c() == Qlc8.Integrated) {
				sbyte rootOrientation = orientation;
				if (orientation == 4) {
					rootOrientation = 0;
				}
				rV2D integratedHandler = new rV2D(rootOrientation, chainHandler);
				if (chainHandler != null) {
					chainHandler.a(integratedHandler);
				}
				handler = integratedHandler;
			}
			else {
				// UV2P learns whether the combined orientation is mirrored in its own direction.
				bool mirrored = combinedOrientation.MjNR(combinedOrientation.JjMQ);
				handler = new UV2P(m(), o(), gridSpacing, (sbyte) ojiL(), mirrored, groupOrientationLayout, chainHandler, reversed);
			}
			handler.b(orientation);
			handler.a(c());
			handler.a(d());
			handler.a(f());
			handler.b(g());
			if (mji6 is FlA5) {
				handler.c(((FlA5) mji6).Bjaw());
			}
			handler.a(l());
			return handler;
		}

		/// <summary>
		/// Rotations add modulo 4 through RotateOrientation, and mirroring combines by XOR, so two
		/// mirrors cancel. Example: inner 1 with outer 2 gives 3. If only the inner one is
		/// mirrored, the result is mirrored and GetMirrorMask(3, true) yields 2.
		/// </summary>
		private zAM9 CombineOrientations(zAM9 inner, zAM9 outer) {
			sbyte innerOrientation = (sbyte) inner.JjMQ;
			sbyte outerOrientation = (sbyte) outer.JjMQ;
			sbyte combined = RotateOrientation(innerOrientation, outerOrientation);
			bool innerMirrored = inner.MjNR((YqQ4) innerOrientation);
			bool outerMirrored = outer.MjNR((YqQ4) outerOrientation);
			bool mirrored = IsMirrored(innerMirrored, outerMirrored);
			int mirrorMask = GetMirrorMask(combined, mirrored);
			zAM9 result = new zAM9((YqQ4) combined);
			result.HjNq((Wqzp) mirrorMask);
			result.sjMO(false);
			return result;
		}

		/// <summary>
		/// Unmirrored layouts always get 0. Mirrored ones need an orientation from 0 to 3; any
		/// other orientation throws, with the value as the message.
		/// </summary>
		private int GetMirrorMask(sbyte orientation, bool mirrored) {
			if (!mirrored) {
				return 0;
			}
			switch (orientation) {
				case 0:
					return 1;
				case 1:
					return 8;
				case 2:
					return 4;
				case 3:
					return 2;
				default:
					throw new System.ArgumentException(System.Convert.ToString(orientation));
			}
		}

		/// <summary>
		/// XOR: exactly one mirrored input yields a mirrored result; two mirrors undo each other.
		/// </summary>
		private bool IsMirrored(bool first, bool second) {
			return first ^ second;
		}

		/// <summary>
		/// For inputs from 0 to 3 the table equals (first + second) mod 4; for example 3 and 2 give
		/// 1, and 1 and 3 give 0. Any other input throws.
		/// </summary>
		private sbyte RotateOrientation(sbyte first, sbyte second) {
			switch (first) {
				case 0:
					switch (second) {
						case 0:
							return 0;
						case 1:
							return 1;
						case 2:
							return 2;
						case 3:
							return 3;
						default:
							throw new System.ArgumentException(System.Convert.ToString(second));
					}
				case 1:
					switch (second) {
						case 0:
							return 1;
						case 1:
							return 2;
						case 2:
							return 3;
						case 3:
							return 0;
						default:
							throw new System.ArgumentException(System.Convert.ToString(second));
					}
				case 2:
					switch (second) {
						case 0:
							return 2;
						case 1:
							return 3;
						case 2:
							return 0;
						case 3:
							return 1;
						default:
							throw new System.ArgumentException(System.Convert.ToString(second));
					}
				case 3:
					switch (second) {
						case 0:
							return 3;
						case 1:
							return 0;
						case 2:
							return 1;
						case 3:
							return 2;
						default:
							throw new System.ArgumentException(System.Convert.ToString(second));
					}
				default:
					throw new System.ArgumentException(System.Convert.ToString(first));
			}
		}

		/// <summary>
		/// Always returns a value from 0 to 3. For layout 0 or 2, subtree 1 stays 1 and 3 or any
		/// other value gives 3, while subtree 0 or 2 flips with reversed. Example: layout 0,
		/// subtree 0 gives 2, or 0 when reversed. For layout 1 the mapping is 0→3 and 2→1, and
		/// other layouts use 0→1 and 2→3.
		/// </summary>
		private static sbyte GetTreeOrientation(sbyte layoutOrientation, sbyte subtreeOrientation, bool reversed) {
			if (layoutOrientation == 0) {
				if (subtreeOrientation == 0) {
					if (reversed) {
						return 0;
					}
					return 2;
				}
				if (subtreeOrientation == 2) {
					if (reversed) {
						return 2;
					}
					return 0;
				}
				if (subtreeOrientation == 1) {
					return 1;
				}
				return 3;
			}
			if (layoutOrientation == 2) {
				if (subtreeOrientation == 0) {
					if (reversed) {
						return 2;
					}
					return 0;
				}
				if (subtreeOrientation == 2) {
					if (reversed) {
						return 0;
					}
					return 2;
				}
				if (subtreeOrientation == 1) {
					return 1;
				}
				return 3;
			}
			if (layoutOrientation == 1) {
				if (subtreeOrientation == 0) {
					return 3;
				}
				if (subtreeOrientation == 2) {
					return 1;
				}
				if (subtreeOrientation == 1) {
					if (reversed) {
						return 0;
					}
					return 2;
				}
				if (reversed) {
					return 2;
				}
				return 0;
			}
			if (subtreeOrientation == 0) {
				return 1;
			}
			if (subtreeOrientation == 2) {
				return 3;
			}
			if (subtreeOrientation == 1) {
				if (reversed) {
					return 2;
				}
				return 0;
			}
			if (reversed) {
				return 0;
			}
			return 2;
		}

		/// <summary>
		/// A new map is created on every call, so only labels from this run can be restored. Edges
		/// without a label array, or a graph without a label provider, leave the map empty.
		/// </summary>
		internal virtual void d(LqyC graph) {
			IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
			originalLabelParameters = new Bqwq();
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				if (edgeLabels == null) {
					continue;
				}
				YlAN[] labels = (YlAN[]) edgeLabels.Get(edge);
				if (labels == null) {
					continue;
				}
				for (int index = 0; index < labels.Length; index++) {
					YlAN label = labels[index];
					YlRY original = label.mj2H;
					originalLabelParameters[label] = original;
					YlRY mirrored = CreateMirroredDescriptor(original);
					YlRY adjusted = new YlRY(mirrored);
					label.mj2H = adjusted;
					// For relative-to-flow labels on a source-port mirror, the label moves to the
					// target port, Clockwise, with no pqzC. Otherwise, when Gjf5 holds, it moves
					// to the source port and its angle is negated under ajft and increased by π
					// under ljfa. Example: 0.5 with both becomes about 2.64.
					if (mirrored.Jjf8()) {
						if (mirrored.Ujfc()) {
							adjusted.qjfG(DqQL.AtTargetPort);
							adjusted.pjfp(vqzX.Clockwise);
							adjusted.njfF(pqzC.None);
						}
						else if (mirrored.Gjf5()) {
							adjusted.qjfG(DqQL.AtSourcePort);
							double angle = mirrored.hjay;
							if (mirrored.ajft()) {
								angle = -angle;
							}
							if (mirrored.ljfa()) {
								angle += 3.141592653589793;
							}
							adjusted.hjay = angle;
						}
					}
					// This π is added on top of any earlier change, so an angle can end up turned
					// by a full 2π.
					if (mirrored.LjfJ()) {
						adjusted.hjay = adjusted.hjay + 3.141592653589793;
					}
					if (mirrored.KjfB()) {
						adjusted.pjfl(DqQL.LeftOfEdge);
					}
					else if (mirrored.Sjfb()) {
						adjusted.pjfl(DqQL.OnEdge);
					}
				}
			}
		}

		/// <summary>
		/// Used only on the tree handler's early-finish path. One NAB6 handles every label, and
		/// nothing happens without a label provider.
		/// </summary>
		private void PlaceEdgeLabels(LqyC graph) {
			IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
			if (edgeLabels != null) {
				NAB6 labelPlacer = new NAB6();
				for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
					Edge edge = ec.SjnK;
					YlAN[] labels = (YlAN[]) edgeLabels.Get(edge);
					if (labels == null) {
						continue;
					}
					for (int index = 0; index < labels.Length; index++) {
						YlAN label = labels[index];
						labelPlacer.QjMX(graph, label);
					}
				}
			}
		}

		/// <summary>
		/// Labels missing from the map keep their current descriptor. The map is cleared afterwards
		/// so stale entries cannot be reapplied.
		/// </summary>
		private void RestoreLabelParameters(LqyC graph) {
			IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				if (edgeLabels == null) {
					continue;
				}
				YlAN[] labels = (YlAN[]) edgeLabels.Get(edge);
				if (labels == null) {
					continue;
				}
				for (int index = 0; index < labels.Length; index++) {
					YlAN label = labels[index];
					if (!originalLabelParameters.ContainsKey(label)) {
						continue;
					}
					YlRY original = (YlRY) originalLabelParameters[label];
					label.mj2H = original;
				}
			}
			originalLabelParameters.Clear();
		}

		/// <summary>
		/// Each edge's path from njav is reversed with the edge, passed through LqOx, and written
		/// back with HjaB. The source and target group providers then swap places, and a side whose
		/// counterpart was absent is removed. Running this twice restores the group maps and
		/// descriptor values. The XVRf provider must be set, as Yji9 ensures.
		/// </summary>
		private void ReverseEdges(LqyC graph, fqJR edges) {
			for (; edges.vj5N(); edges.fj57()) {
				Edge edge = edges.SjnK;
				qqOh path = graph.njav(edge);
				graph.ReverseEdge(edge);
				path.LqOx();
				graph.HjaB(edge, path);
			}
			IDataProvider sourceGroups = graph.ijb7(Ulh1.ylh9);
			IDataProvider targetGroups = graph.ijb7(Ulh1.qlhU);
			if (targetGroups != null) {
				graph.ujeh(Ulh1.ylh9, targetGroups);
			}
			else {
				graph.Ijbk(Ulh1.ylh9);
			}
			if (sourceGroups != null) {
				graph.ujeh(Ulh1.qlhU, sourceGroups);
			}
			else {
				graph.Ijbk(Ulh1.qlhU);
			}
			// The first loop used up the cursor, so it is reset before the descriptor pass over
			// the same edges.
			edges.nj5c();
			IDataProvider descriptors = graph.ijb7(XVRf);
			for (; edges.vj5N(); edges.fj57()) {
				Tlcn descriptor = (Tlcn) descriptors.Get(edges.SjnK);
				if (descriptor != null) {
					SwapSourceAndTargetValues(descriptor);
				}
			}
		}

		/// <summary>
		/// The temporary keeps the value of ljNy so it survives the first setter.
		/// </summary>
		private static void SwapSourceAndTargetValues(Tlcn descriptor) {
			double value = descriptor.ljNy();
			descriptor.OjNS(descriptor.ajN4());
			descriptor.IjNQ(value);
		}

		/// <summary>
		/// Edges whose two infos both fail h() are passed to the chOO, and khjP.Rhju computes a
		/// node order. Each info that passes h() on a strictly forward edge is replaced by a new
		/// iVpx from its a() and b() with 1, false, 1. Edges that share an info share its single
		/// replacement. xY6i is called on the chOO at the end.
		/// </summary>
		internal virtual void a(LqyC graph, XqXT sourceInfos, XqXT targetInfos) {
			chOO hider = new chOO(graph);
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				iVpx sourceInfo = (iVpx) sourceInfos.Get(ec.SjnK);
				iVpx targetInfo = (iVpx) targetInfos.Get(ec.SjnK);
				if (sourceInfo.h()) {
					continue;
				}
				if (targetInfo.h()) {
					continue;
				}
				hider.xjbP(ec.SjnK);
			}
			int[] order = new int[graph.qAm8()];
			khjP.Rhju(graph, order);
			IDictionary<object, object> replacements = new Bqwq();
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				// Forward means strictly increasing order: 2 to 5 proceeds, while 5 to 2 or 3 to 3
				// is skipped.
				if (order[edge.Source.mApJ()] >= order[edge.Target.mApJ()]) {
					continue;
				}
				iVpx sourceInfo = (iVpx) sourceInfos.Get(ec.SjnK);
				iVpx replacement = (iVpx) replacements[sourceInfo];
				if (replacement == null && sourceInfo.h()) {
					replacement = new iVpx(sourceInfo.a(), sourceInfo.b(), 1, false, 1);
					replacements[sourceInfo] = replacement;
				}
				iVpx targetInfo = (iVpx) targetInfos.Get(ec.SjnK);
				replacement = (iVpx) replacements[targetInfo];
				if (replacement != null) {
					continue;
				}
				if (!targetInfo.h()) {
					continue;
				}
				replacement = new iVpx(targetInfo.a(), targetInfo.b(), 1, false, 1);
				replacements[targetInfo] = replacement;
			}
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				iVpx sourceInfo = (iVpx) sourceInfos.Get(edge);
				if (sourceInfo != null && replacements.ContainsKey(sourceInfo)) {
					iVpx replacement = (iVpx) replacements[sourceInfo];
					sourceInfos.Set(edge, replacement);
				}
				iVpx targetInfo = (iVpx) targetInfos.Get(edge);
				if (targetInfo == null) {
					continue;
				}
				if (!replacements.ContainsKey(targetInfo)) {
					continue;
				}
				iVpx targetReplacement = (iVpx) replacements[targetInfo];
				targetInfos.Set(edge, targetReplacement);
			}
			hider.xY6i();
		}

		/// <summary>
		/// Uses the same share-one-replacement scheme as a(...), keyed on d(). It skips the first
		/// incoming edge of each target in iteration order, and the replacement keeps c() instead
		/// of forcing 1.
		/// </summary>
		internal virtual void b(LqyC graph, XqXT sourceInfos, XqXT targetInfos) {
			chOO hider = new chOO(graph);
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				iVpx sourceInfo = (iVpx) sourceInfos.Get(ec.SjnK);
				iVpx targetInfo = (iVpx) targetInfos.Get(ec.SjnK);
				if (sourceInfo.d()) {
					continue;
				}
				if (targetInfo.d()) {
					continue;
				}
				hider.xjbP(ec.SjnK);
			}
			// One flag array is sized per edge by vAmy() and one per node by yAmf(). Example: with
			// edges e1 and e2 both entering t in that order, only e1 is marked, so only e2 becomes
			// a candidate.
			XqXT firstIncomingEdges = uhOT.BhOM(new bool[graph.vAmy()]);
			NqCc reachedTargets = uhOT.EhOE(new bool[graph.yAmf()]);
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				if (reachedTargets.GetBool(edge.Target)) {
					continue;
				}
				firstIncomingEdges.SetBool(edge, true);
				reachedTargets.SetBool(edge.Target, true);
			}
			IDictionary<object, object> replacements = new Bqwq();
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				if (firstIncomingEdges.GetBool(edge)) {
					continue;
				}
				iVpx sourceInfo = (iVpx) sourceInfos.Get(ec.SjnK);
				iVpx replacement = (iVpx) replacements[sourceInfo];
				if (replacement == null && sourceInfo.d()) {
					replacement = new iVpx(sourceInfo.a(), sourceInfo.b(), sourceInfo.c(), false, 1);
					replacements[sourceInfo] = replacement;
				}
				iVpx targetInfo = (iVpx) targetInfos.Get(ec.SjnK);
				replacement = (iVpx) replacements[targetInfo];
				if (replacement != null) {
					continue;
				}
				if (!targetInfo.d()) {
					continue;
				}
				replacement = new iVpx(targetInfo.a(), targetInfo.b(), targetInfo.c(), false, 1);
				replacements[targetInfo] = replacement;
			}
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				iVpx sourceInfo = (iVpx) sourceInfos.Get(edge);
				if (sourceInfo != null && replacements.ContainsKey(sourceInfo)) {
					iVpx replacement = (iVpx) replacements[sourceInfo];
					sourceInfos.Set(edge, replacement);
				}
				iVpx targetInfo = (iVpx) targetInfos.Get(edge);
				if (targetInfo == null) {
					continue;
				}
				if (!replacements.ContainsKey(targetInfo)) {
					continue;
				}
				iVpx targetReplacement = (iVpx) replacements[targetInfo];
				targetInfos.Set(edge, targetReplacement);
			}
			hider.xY6i();
		}

		/// <summary>
		/// Every edge first gets one iVpx shared by its source and target maps: (1,2,2) if
		/// directed, (0,2,1) otherwise. Group ids then override these per side.
		/// </summary>
		private void AssignGroupInfos(LqyC graph, XqXT sourceInfos, XqXT targetInfos, IVeO chainHandler) {
			IDataProvider directedEdges = graph.ijb7(NVGu);
			IDataProvider sourceGroups = graph.ijb7(Ulh1.ylh9);
			IDataProvider targetGroups = graph.ijb7(Ulh1.qlhU);
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				if (directedEdges != null && directedEdges.GetBool(edge)) {
					iVpx info = new iVpx(1, 2, 2, false, 1);
					sourceInfos.Set(edge, info);
					targetInfos.Set(edge, info);
				}
				else {
					iVpx info = new iVpx(0, 2, 1, false, 1);
					sourceInfos.Set(edge, info);
					targetInfos.Set(edge, info);
				}
			}
			AssignEdgeGroups(graph, sourceGroups, true, directedEdges, sourceInfos, chainHandler);
			AssignEdgeGroups(graph, targetGroups, false, directedEdges, targetInfos, chainHandler);
		}

		/// <summary>
		/// A missing source provider yields true even if the target provider is missing too. A
		/// missing target provider yields false. Otherwise ties favour target groups: 3 and 3 gives
		/// true, while 4 source and 3 target gives false.
		/// </summary>
		private bool PrefersTargetGroups(LqyC graph) {
			IDataProvider sourceGroups = graph.ijb7(Ulh1.ylh9);
			IDataProvider targetGroups = graph.ijb7(Ulh1.qlhU);
			if (sourceGroups == null) {
				return true;
			}
			if (targetGroups == null) {
				return false;
			}
			int targetGroupCount = 0;
			int sourceGroupCount = 0;
			for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
				Edge edge = ec.SjnK;
				if (sourceGroups.Get(edge) != null) {
					++sourceGroupCount;
				}
				if (targetGroups.Get(edge) != null) {
					++targetGroupCount;
				}
			}
			return targetGroupCount >= sourceGroupCount;
		}

		/// <summary>
		/// Buckets edges by a Cons of group id and end node, skipping edges without an id and those
		/// chainHandler.c accepts. Only buckets with two or more edges get a shared new iVpx. Its
		/// kind and size are 1 and 2 if any member is directed, else 0 and 1, and its fourth
		/// argument is true for the target side. Single edges keep their earlier info.
		/// </summary>
		private void AssignEdgeGroups(Graph graph, IDataProvider groupIds, bool atSource, IDataProvider directedEdges, XqXT infos, IVeO chainHandler) {
			if (groupIds != null) {
				qqOh groups = new qqOh();
				IDictionary<object, object> groupsByKey = new Bqwq();
				for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57()) {
					Edge edge = ec.SjnK;
					if (groupIds.Get(edge) == null) {
						continue;
					}
					if (chainHandler != null && chainHandler.c(edge)) {
						continue;
					}
					object groupId = groupIds.Get(edge);
					rAp6 node = atSource ? edge.Source : edge.Target;
					object key = new Cons(groupId, node);
					Phhn group = (Phhn) groupsByKey[key];
					if (group != null) {
						group.Add(edge);
					}
					else {
						group = new Phhn(edge);
						groupsByKey[key] = group;
						groups.Add(group);
					}
				}
				for (WVYw gc = groups.Cursor(); gc.vj5N(); gc.fj57()) {
					Phhn group = (Phhn) gc.sj55;
					if (group.Count <= 1) {
						continue;
					}
					bool containsDirected = false;
					for (fqJR ec = group.thhs(); ec.vj5N(); ec.fj57()) {
						if (directedEdges != null && directedEdges.GetBool(ec.SjnK)) {
							containsDirected = true;
							break;
						}
					}
					short kind = containsDirected ? ((short) 1) : ((short) 0);
					short side = 1;
					short size = containsDirected ? ((short) 2) : ((short) 1);
					iVpx info = new iVpx(kind, side, size, !atSource, 1);
					for (fqJR ec = group.thhs(); ec.vj5N(); ec.fj57()) {
						infos.Set(ec.SjnK, info);
					}
				}
			}
		}

		/// <summary>
		/// Starts from a copy, but each of the six if-chains ends in a default branch. As a result,
		/// side, position, rotation reference, angle reference, rotation direction and the pqzC
		/// setting are all rewritten from the original's predicates instead of being kept.
		/// </summary>
		private YlRY CreateMirroredDescriptor(YlRY descriptor) {
			YlRY result = new YlRY(descriptor);
			if (descriptor.sjfe()) {
				result.pjfl(DqQL.RightOfEdge);
			}
			else if (descriptor.KjfB() || descriptor.AjfM()) {
				result.pjfl(DqQL.OnEdge);
			}
			else {
				result.pjfl(DqQL.LeftOfEdge);
			}
			if (descriptor.Ljfx()) {
				result.qjfG(DqQL.AtCenter);
			}
			else if (descriptor.Ujfc()) {
				result.qjfG(DqQL.AtSourcePort);
			}
			else {
				result.qjfG(DqQL.AtTargetPort);
			}
			if (descriptor.Jjf8()) {
				result.rjfY(Aqzd.RelativeToEdgeFlow);
			}
			else if (descriptor.Ejff()) {
				result.rjfY(Aqzd.AbsoluteWithLeftInNorth);
			}
			else {
				result.rjfY(Aqzd.AbsoluteWithRightInNorth);
			}
			if (descriptor.LjfJ()) {
				result.SetAngleReference(AngleReference.RelativeToEdgeFlow);
			}
			else {
				result.SetAngleReference(AngleReference.Absolute);
			}
			if (descriptor.vjfC()) {
				result.pjfp(vqzX.Clockwise);
			}
			else {
				result.pjfp(vqzX.CounterClockwise);
			}
			if (descriptor.Bjfn()) {
				result.njfF(pqzC.None);
			}
			else {
				result.njfF(pqzC.SemiCircle);
			}
			return result;
		}
	}
}
