/*
 * Configures and runs an orthogonal graph layout. Validated getters and setters hold the options,
 * and the entry point Yji9 uses them in one of three ways. If nodes carry descriptors, a separate
 * NVGF layout runs. If edges carry individual bend costs or label candidates, a TVRI layout runs.
 * Otherwise a UVi2 core is built with substructure, placement, orthogonalization, compaction and
 * style stages, then run, and every temporary data map is removed afterwards. ApplyLayout swaps
 * label and layout translators around the base call and restores them. The label-related setters
 * keep the FlA5 translator in step with the two label flags.
 */
using System;
using System.Linq;

namespace qAP9
{
  /// <summary>
  /// An orthogonal layout algorithm that routes the edges of a graph in an orthogonal manner.
  /// </summary>
  public class YldG : bAT6 {
    /// <summary>
    /// Holds an Ildl value as an int. Only Tjwu writes it, after checking that the value is one of
    /// the six named members.
    /// </summary>
    private int layoutStyle;
    private bool fromSketchMode;
    private bool uniformPortAssignment;
    private bool faceMaximization;
    /// <summary>
    /// Stored as sbyte and cast back to Qlc8 by MYR8; yYRI rejects values outside the five listed
    /// members.
    /// </summary>
    private sbyte treeStyle;
    private sbyte chainStyle;
    private sbyte cycleStyle;
    private bool considerNodeLabels;
    private bool integratedEdgeLabeling;
    /// <summary>
    /// Created as an FlA5 in the constructor. wjkB installs it into mji6 whenever node-label
    /// consideration or integrated edge labeling is switched on.
    /// </summary>
    private mqZr labelTranslator;
    /// <summary>
    /// Stays null until the RjtC getter first reads it, which then fills it through PYGO.
    /// </summary>
    private Tlcn defaultEdgeLayoutDescriptor;
    private bool alignDegreeOneNodes;
    private int gridSize = 25;
    private bool randomization = true;
    private bool crossingReduction = true;
    private bool edgeLengthReduction = true;
    private bool preferParallelRoutes = true;
    private int minimumTreeSize = 3;
    /// <summary>
    /// While this stays AutoDetect, CreateTreeStage passes it through unchanged instead of
    /// combining it with the layout orientation.
    /// </summary>
    private sbyte treeOrientation = (sbyte) alcZ.AutoDetect;
    private int minimumChainSize = 4;
    private int minimumCycleSize = 4;
    private bool optimizePerceivedBends = true;
    /// <summary>
    /// long.MaxValue means no limit; Yji9 only considers turning off optional optimizations when
    /// the value is below this.
    /// </summary>
    private long maximumDuration = long.MaxValue;

    public virtual long WjkU() { return maximumDuration; }

    /// <summary>
    /// Zero is accepted. Yji9 treats zero as a request to skip randomization, edge-length
    /// reduction, crossing reduction and perceived-bend optimization.
    /// </summary>
    public virtual void wjkF(long value) {
      if (value < 0) {
        throw new ArgumentException("Negative maximum duration");
      }
      maximumDuration = value;
    }

    public virtual bool sYRs() { return faceMaximization; }

    public virtual void gYRa(bool value) { faceMaximization = value; }

    public virtual Qlc8 MYR8() {
      return (Qlc8) treeStyle;
    }

    public virtual void yYRI(Qlc8 value) {
      // Each allowed member is compared explicitly, because C# lets any integer be cast to an enum
      // type.
      if (value != Qlc8.None && value != Qlc8.Default && value != Qlc8.Integrated && value != Qlc8.Compact && value != Qlc8.AspectRatio) {
        throw new ArgumentException("Unknown tree style specified");
      }
      treeStyle = (sbyte) value;
    }

    public virtual int wYRw() { return minimumTreeSize; }

    /// <summary>
    /// For example, 2 is rejected and 3 is accepted; chains accept 2 and cycles require 4.
    /// </summary>
    public virtual void zYRZ(int value) {
      if (value < 3)
      {
        throw new ArgumentException("Minimum subtree size must be at least 3");
      }
      minimumTreeSize = value;
    }

    public virtual alcZ aYRS() { return (alcZ) treeOrientation; }

    public virtual void QYR4(alcZ value)
    {
      if (value != alcZ.TopToBottom && value != alcZ.BottomToTop && value != alcZ.LeftToRight && value != alcZ.RightToLeft && value != alcZ.AutoDetect)
      {
          throw new ArgumentException("Illegal tree layout orientation.");
      }
      treeOrientation = (sbyte) value;
    }

    public virtual ChainSubstructureStyle sYRz() {
      return (ChainSubstructureStyle) chainStyle;
    }

    public virtual void lYGH(ChainSubstructureStyle value) {
      if (value != ChainSubstructureStyle.Straight && value != ChainSubstructureStyle.WrappedWithNodesAtTurns && value != ChainSubstructureStyle.WrappedWithBendsInBetween && value != ChainSubstructureStyle.None) {
        throw new ArgumentException("Unknown chain style");
      }
      chainStyle = (sbyte) value;
    }

    public virtual int wYGV() { return minimumChainSize; }

    public virtual void TYGq(int value)
    {
      if (value < 2)
      {
        throw new ArgumentException("Chain size (number of nodes) must at least be 2");
      }
      minimumChainSize = value;
    }

    public virtual CycleSubstructureStyle XYGh() { return (CycleSubstructureStyle) cycleStyle; }

    public virtual void PYGR(CycleSubstructureStyle value) {
      if (value != CycleSubstructureStyle.None && value != CycleSubstructureStyle.CircularWithBendsAtCorners && value != CycleSubstructureStyle.CircularWithNodesAtCorners)
      {
        throw new ArgumentException("Unknown cycle style specified");
      }
      cycleStyle = (sbyte) value;
    }

    public virtual int cYGP() { return minimumCycleSize; }

    public virtual void BYGj(int value)
    {
      if (value < 4)
      {
        throw new ArgumentException("Minimum cycle size must be at least 4");
      }
      minimumCycleSize = value;
    }

    public virtual bool eYGu() { return preferParallelRoutes; }

    public virtual void HYG3(bool value) { preferParallelRoutes = value; }

    [NotNull]
    protected virtual Tlcn PYGO() {
      return new Tlcn();
    }

    [NotNull]
    public virtual Tlcn RjtC {
      // The first read creates and caches the default, so later reads return the same instance
      // until the setter replaces it.
      get {
        if (defaultEdgeLayoutDescriptor == null) {
          defaultEdgeLayoutDescriptor = PYGO();
        }
        return defaultEdgeLayoutDescriptor;
      }
      set {
        if (value == null) {
          throw new ArgumentException("Default edge layout descriptor of orthogonal layout must not be null!");
        }
        defaultEdgeLayoutDescriptor = value;
      }
    }

    /// <summary>
    /// Returns false whenever qjiI() is false, whatever integratedEdgeLabeling says. Otherwise it
    /// reports the mj8K flag of the FlA5 in mji6. It throws only if another translator is installed
    /// while integratedEdgeLabeling is set.
    /// </summary>
    public virtual bool CjMj() {
      if (!qjiI()) {
        return false;
      }
      mqZr translator = mji6;
      if (translator is FlA5) {
        return ((FlA5) translator).mj8K();
      }
      if (integratedEdgeLabeling) {
        throw new InvalidOperationException("No LabelLayoutTranslator registered");
      }
      return false;
    }

    public virtual void HjMY(bool value) {
      integratedEdgeLabeling = value;
      // Re-running wjkB with the current node-label flag recomputes the translator setup, which
      // depends on both flags together.
      wjkB(considerNodeLabels);
    }

    /// <summary>
    /// With an FlA5 installed, the result is true only when both Rj8t() and dj8N() are true.
    /// Without one, a set considerNodeLabels flag makes this throw instead of returning false.
    /// </summary>
    public virtual bool Ejkv() {
      if (!qjiI()) {
        return false;
      }
      mqZr translator = mji6;
      if (translator is FlA5) {
        if (!((FlA5) translator).Rj8t()) {
          return false;
        }
        return ((FlA5) translator).dj8N();
      }
      if (considerNodeLabels) {
        throw new InvalidOperationException("No LabelLayoutTranslator registered");
      }
      return false;
    }

    public virtual void wjkB(bool value) {
      considerNodeLabels = value;
      // If either label option is on, labelTranslator replaces mji6 and receives both flags, and
      // Jjif(true) is called. If both are off, only Jjif(false) runs, and mji6 keeps whatever
      // translator it held.
      if (considerNodeLabels || integratedEdgeLabeling) {
        mji6 = labelTranslator;
        mqZr translator = mji6;
        if (!(translator is FlA5)) {
          throw new InvalidOperationException("No LabelLayoutTranslator registered");
        }
        FlA5 freeNodeLabelPlacementAlgorithm = (FlA5) translator;
        freeNodeLabelPlacementAlgorithm.Xj8L(considerNodeLabels);
        freeNodeLabelPlacementAlgorithm.Wj87(considerNodeLabels);
        freeNodeLabelPlacementAlgorithm.Ij8C(integratedEdgeLabeling);
        Jjif(true);
        return;
      }
      Jjif(false);
    }

    /// <summary>
    /// Sets up label handling and base options. It turns off three base options, and if djig is an
    /// xlQW it configures two of its flags. It then installs a zAM9 with sjMO(false) as DjiW, which
    /// CreateTreeStage later inspects.
    /// </summary>
    public YldG() : base() {
      this.labelTranslator = new FlA5();
      sjiy(false);
      VjMA(false);
      QjiD(false);
      mqZr t = this.djig;
      if (t is xlQW) {
        ((xlQW) t).eYFA(false);
        ((xlQW) t).HYUQ(true);
      }
      zAM9 bpType = new zAM9();
      bpType.sjMO(false);
      this.DjiW = bpType;
    }

    public virtual bool PYGp() { return edgeLengthReduction; }

    public virtual void SYG9(bool value) { edgeLengthReduction = value; }

    public virtual bool sYGF() { return alignDegreeOneNodes; }

    public virtual void yYGT(bool value) { alignDegreeOneNodes = value; }

    public virtual bool GYG6() { return uniformPortAssignment; }

    public virtual void jYGv(bool value) { uniformPortAssignment = value; }

    public virtual bool TYGE() { return crossingReduction; }

    public virtual void OYGe(bool value) { crossingReduction = value; }

    public virtual bool UYGb() { return optimizePerceivedBends; }

    public virtual void BYGi(bool value) { optimizePerceivedBends = value; }

    public virtual int Xjgu() { return gridSize; }

    public virtual void djg3(int value) {
      if (value < 1) {
        throw new ArgumentException("Illegal value for grid size: " + value);
      }
      gridSize = value;
    }

    public virtual Ildl rjwY() {
      return (Ildl) layoutStyle;
    }

    public virtual void Tjwu(Ildl value) {
      if (value != Ildl.Normal && value != Ildl.Uniform && value != Ildl.Box && value != Ildl.Mixed && value != Ildl.FixedMixed && value != Ildl.FixedBox) {
        throw new ArgumentException("Illegal value for layout style: " + (int) value);
      }
      layoutStyle = (int) value;
    }

    public virtual bool GYGN() { return randomization; }

    public virtual void CYG7(bool value) { randomization = value; }

    public virtual bool VjKC() { return fromSketchMode; }

    public virtual void ojKr(bool value) { fromSketchMode = value; }

    /// <summary>
    /// These three overrides only forward to the base class.
    /// </summary>
    public override void RjiQ(bool value) {
      base.RjiQ(value);
    }

    public override void sjiy(bool value) {
      base.sjiy(value);
    }

    public override void hjir(bool value) {
      base.hjir(value);
    }

    /// <inheritdoc />
    public override void Yji9([NotNull] LqyC graph)
    {
      IDataProvider bendCosts = graph.ijb7(TVRI.NVGu);
      // True only when the TVRI.NVGu map exists and at least one element of rApY is flagged true
      // in it.
      bool edgesHaveIndividualBendCosts = bendCosts != null && (from k in graph.rApY
                                                           where bendCosts.GetBool(k)
                                                           select k).Any();
      IDataProvider nodeDescriptors = graph.ijb7(LlQv.KlQe);
      bool nodesHaveDescriptor = nodeDescriptors != null && (from n in graph.qApP
                                                       where nodeDescriptors.GetBool(n)
                                                       select n).Any() && graph.yAmf() > 1;
      if (nodesHaveDescriptor)
      {
        NVGF descriptorLayout = new NVGF();
        descriptorLayout.a(sYGF());
        descriptorLayout.d(CjMj());
        descriptorLayout.b(GYGN());
        descriptorLayout.a(Xjgu());
        descriptorLayout.e(Ejkv());
        descriptorLayout.a(RjtC);
        descriptorLayout.c(UYGb());
        // Crossing reduction is passed on as a weight: 1.0 when enabled, 0.4 when disabled.
        descriptorLayout.a(TYGE() ? 1.0 : 0.4);
        descriptorLayout.f(eYGu());
        descriptorLayout.a(WjkU());
        descriptorLayout.Yji9(graph);
        return;
      }
      // Second path: individual bend costs or label candidates hand the whole layout to TVRI with
      // the full option set, including tree, chain and cycle settings and sketch mode.
      if (edgesHaveIndividualBendCosts || this.HasLabelCandidates(graph))
      {
        TVRI costLayout = new TVRI();
        costLayout.a(sYGF());
        costLayout.c(CjMj());
        costLayout.g(GYGN());
        costLayout.d(Xjgu());
        costLayout.e(Ejkv());
        costLayout.f(VjKC());
        costLayout.b(RjtC);
        costLayout.d(UYGb());
        costLayout.a(MYR8());
        costLayout.a(aYRS());
        costLayout.a(wYRw());
        costLayout.a(sYRz());
        costLayout.b(wYGV());
        costLayout.a(XYGh());
        costLayout.c(cYGP());
        costLayout.b(eYGu());
        costLayout.a(WjkU());
        costLayout.Yji9(graph);
        return;
      }

      // Any caller-supplied VldY map is copied edge by edge into a fresh map registered under the
      // same key. The stages then work on the copy, and the caller's map is put back at the end.
      IDataProvider originalDescriptors = graph.ijb7(VldY);
      XqXT descriptors = graph.Cjb0();
      graph.ujeh(VldY, descriptors);
      if (originalDescriptors != null) {
        fqJR edges = graph.Cjbp();
        while (edges.vj5N()) {
          descriptors.Set(edges.SjnK, originalDescriptors.Get(edges.SjnK));
          edges.fj57();
        }
      }

      // Normal and Uniform styles are the only ones that get substructure stages, the post stage,
      // the zV6O compaction and face maximization.
      bool normalOrUniform = rjwY() == Ildl.Normal || rjwY() == Ildl.Uniform;
      UVi2 core = new UVi2();
      core.a(gridSize);
      core.a(maximumDuration);
      core.b(sYGF());
      core.a(RjtC);
      // Face maximization reaches the core only for Normal or Uniform styles outside sketch mode.
      core.a(normalOrUniform && faceMaximization && !fromSketchMode);

      XqXT sketchEdges = null;
      NqCc sketchNodes = null;
      xVYl placementStage = null;
      rVPE orthogonalizationStage = null;
      eVGC compactionStage = null;
      qVPl styleStage = null;
      bool useRandomization = randomization;
      bool useEdgeLengthReduction = edgeLengthReduction;
      bool useCrossingReduction = crossingReduction;
      bool usePerceivedBendOptimization = optimizePerceivedBends;
      if (maximumDuration < long.MaxValue) {
        // && binds tighter than ||. With maximumDuration 5000 and vAmy() 1500, all four
        // optimizations are disabled; with 5000 and 800 they stay as configured; with 0 they are
        // always disabled.
        if (maximumDuration == 0 || graph.vAmy() > 1000 && maximumDuration < 10000) {
          useRandomization = false;
          useEdgeLengthReduction = false;
          useCrossingReduction = false;
          usePerceivedBendOptimization = false;
        }
      }

      // The chain stage is handed to the core before the tree stage is built, and it also receives
      // the cycle settings and the descriptor copy.
      if (normalOrUniform && !fromSketchMode && sYRz() != ChainSubstructureStyle.None) {
        IVeO chainStage = new IVeO(sYRz(), wYGV());
        chainStage.a(descriptors);
        chainStage.a(XYGh());
        chainStage.a(cYGP());
        core.a(chainStage);
      } else {
        core.a((IVeO) null);
      }

      if (normalOrUniform && !fromSketchMode && MYR8() != Qlc8.None) {
        // The tree stage is built from the current DjiW and the core's p() result.
        CVEw treeStage = this.CreateTreeStage(DjiW, core.p());
        treeStage.a(descriptors);
        core.a(treeStage);
      } else {
        core.a((CVEw) null);
      }

      if (normalOrUniform && !fromSketchMode && XYGh() != CycleSubstructureStyle.None) {
        core.a(new OVeX(XYGh(), cYGP()));
      } else {
        core.a((OVeX) null);
      }

      jVb7 substructureStage = null;
      // When created, substructureStage is shared with the post stage, the orthogonalization, the
      // compaction and the cleanup calls after the layout.
      if (normalOrUniform && !fromSketchMode && eYGu()) {
        substructureStage = new jVb7();
        substructureStage.a(descriptors);
        substructureStage.a(graph);
        core.a(substructureStage);
      }

      if (normalOrUniform) {
        IV6Z postStage = new IV6Z();
        if (substructureStage != null) {
          postStage.a(substructureStage.a());
        }
        core.a((BV6y) postStage);
      }

      // Sketch mode fills two temporary maps with incremental hints for the placement. They are
      // freed after the core has run.
      if (fromSketchMode) {
        sketchEdges = graph.Cjb0();
        sketchNodes = graph.IjbT();
        this.CopyIncrementalHints(graph, sketchNodes, sketchEdges);
        JVYj sketchPlacement = new JVYj();
        sketchPlacement.a(sketchEdges);
        sketchPlacement.a(sketchNodes);
        placementStage = sketchPlacement;
        sketchPlacement.a(normalOrUniform);
      } else {
        WVjw placement = new WVjw();
        placement.a(-1);
        // Uniform port assignment sets b to false and c to true on the placement; otherwise b is
        // true and c is false.
        placement.b(!uniformPortAssignment);
        placement.d(useEdgeLengthReduction);
        placement.a(useCrossingReduction);
        placement.c(uniformPortAssignment);
        placementStage = placement;
      }

      if (normalOrUniform) {
        if (fromSketchMode) {
          bV03 sketchOrthogonalization = new bV03();
          sketchOrthogonalization.b(sketchEdges);
          orthogonalizationStage = sketchOrthogonalization;
        } else {
          xVTt orthogonalization = new xVTt();
          orthogonalization.a(substructureStage);
          orthogonalization.b(faceMaximization);
          orthogonalization.d(usePerceivedBendOptimization);
          orthogonalization.gs(useRandomization);
          orthogonalizationStage = orthogonalization;
        }
      } else {
        mVP1 orthogonalization = new mVP1();
        orthogonalization.a(usePerceivedBendOptimization);
        orthogonalizationStage = orthogonalization;
      }

      if (normalOrUniform) {
        zV6O compaction = new zV6O();
        compaction.a(faceMaximization);
        // Stores the constant 5 under zV6O.RV61 for the whole graph; this key is removed again
        // after the core runs.
        graph.ujeh(zV6O.RV61, Jh3E.oh3x((object) 5));
        // Only Normal and Uniform reach this switch, so exactly one of the two cases always
        // applies.
        switch (rjwY()) {
          case Ildl.Normal:
            compaction.a((short) 0);
            break;
          case Ildl.Uniform:
            compaction.a((short) 1);
            break;
        }
        compaction.a(substructureStage);
        compaction.b((short) 2);
        compaction.c(useEdgeLengthReduction);
        // Every compaction variant takes 2 when randomization is in effect and 3 otherwise, so a
        // short time limit also changes this choice.
        if (useRandomization) {
          compaction.a(2);
        } else {
          compaction.a(3);
        }
        compactionStage = compaction;
      } else if (rjwY() == Ildl.Box || rjwY() == Ildl.Mixed) {
        nVPM compaction = new nVPM();
        compaction.b((short) 0);
        if (useRandomization) {
          compaction.a(2);
        } else {
          compaction.a(3);
        }
        compaction.a((short) 0);
        compactionStage = compaction;
      } else if (rjwY() == Ildl.FixedBox || rjwY() == Ildl.FixedMixed) {
        jVGk compaction = new jVGk();
        compaction.a((short) 0);
        if (useRandomization) {
          compaction.a(2);
        } else {
          compaction.a(3);
        }
        compactionStage = compaction;
      }

      // The style stage is chosen by layout style: SVj3 gets 0 for Box and 1 for Mixed, SVGr gets
      // 3 for FixedBox and 2 for FixedMixed. Normal and Uniform get no style stage.
      if (rjwY() == Ildl.Box || rjwY() == Ildl.Mixed) {
        SVj3 boxStyle = new SVj3();
        if (rjwY() == Ildl.Mixed) {
          boxStyle.a((short) 1);
        } else {
          boxStyle.a((short) 0);
        }
        styleStage = boxStyle;
      } else if (rjwY() == Ildl.FixedBox || rjwY() == Ildl.FixedMixed) {
        SVGr fixedStyle = new SVGr();
        if (rjwY() == Ildl.FixedMixed) {
          fixedStyle.a((short) 2);
        } else {
          fixedStyle.a((short) 3);
        }
        styleStage = fixedStyle;
      }

      core.a(placementStage);
      core.a(orthogonalizationStage);
      core.a(compactionStage);
      core.a(styleStage);
      // c(false) is applied only to the four styles other than Normal and Uniform.
      if (!normalOrUniform) {
        core.c(false);
      }
      // d needs a Normal or Uniform style plus a DlAc.flAd map; e needs a DlAc.dlAx map and the
      // Normal style specifically.
      core.d(normalOrUniform && graph.ijb7(DlAc.flAd) != null);
      core.e(graph.ijb7(DlAc.dlAx) != null && rjwY() == Ildl.Normal);
      // qjMh runs after all stages are assigned and before the core is applied.
      core.qjMh();
      core.ApplyLayout(graph);

      // Temporary maps are freed in the reverse order of creation: the sketch maps first, then the
      // RV61 key, and finally the descriptor copy.
      if (fromSketchMode) {
        graph.Fjbv(sketchEdges);
        graph.Djb6(sketchNodes);
      }
      if (normalOrUniform) {
        graph.Ijbk(zV6O.RV61);
      }
      // slR2 runs on every graph that reaches this point, whatever the style.
      new slR2().ApplyLayout(graph);
      if (substructureStage != null) {
        substructureStage.b(graph);
        substructureStage.e(graph);
      }
      // The caller's VldY map is registered again if there was one; otherwise the key is removed
      // so that no trace of the copy remains.
      if (originalDescriptors != null) {
        graph.ujeh(VldY, originalDescriptors);
      } else {
        graph.Ijbk(VldY);
      }
      graph.Fjbv(descriptors);
    }

    /// <summary>
    /// When any node has a descriptor, this turns QjiD on and replaces gjiE with an hVG9 built from
    /// Ejkv() and zjiN with an XlQL. The previous values are restored after base.ApplyLayout. A
    /// KVln in zjiN gets the grid size and 0 before the base call.
    /// </summary>
    public override void ApplyLayout([NotNull] LqyC graph)
    {
      IDataProvider nodeDescriptors = graph.ijb7(LlQv.KlQe);
      bool nodesHaveDescriptor = nodeDescriptors != null && graph.qApP.Any(node => nodeDescriptors.GetBool(node));
      bool oldConsiderSetting = Tjia();

      mqZr oldLabelLayoutTranslator = gjiE;
      mqZr oldLayoutTranslator = zjiN;

      if (nodesHaveDescriptor)
      {
          QjiD(true);
          gjiE = new hVG9(Ejkv());
          zjiN = new XlQL(null);
      }
      if (zjiN is KVln)
      {
          KVln integratedEdgeLabeler = (KVln) zjiN;
          integratedEdgeLabeler.djg3(Xjgu());
          integratedEdgeLabeler.Kjgm(0d);
      }
      base.ApplyLayout(graph);
      if (nodesHaveDescriptor)
      {
          zjiN = oldLayoutTranslator;
          QjiD(oldConsiderSetting);
          gjiE = oldLabelLayoutTranslator;
      }
    }

    /// <summary>
    /// Builds the tree stage for Yji9. The Integrated style gets an rV2D, which is also linked back
    /// into the chain stage; every other style gets a UV2P. Both are then given the orientation,
    /// the tree and chain settings and the default descriptor.
    /// </summary>
    private CVEw CreateTreeStage(mqZr stage, IVeO chainStage) {
      CVEw treeStage;
      sbyte orientation = (sbyte) aYRS();
      if (aYRS() != alcZ.AutoDetect) {
        orientation = CombineOrientation((sbyte) ojiL(), (sbyte) aYRS());
      }
      if (MYR8() == Qlc8.Integrated) {
        // An AutoDetect orientation becomes 0 for the integrated stage; explicit orientations pass
        // through after being combined.
        sbyte integratedOrientation = orientation == (sbyte) alcZ.AutoDetect ? (sbyte) 0 : orientation;
        rV2D integratedTreeStage = new rV2D(integratedOrientation, chainStage);
        if (chainStage != null) {
          chainStage.a(integratedTreeStage);
        }
        treeStage = integratedTreeStage;
      } else {
        bool usesOptimization = false;
        if (stage is zAM9) {
          zAM9 portStage = (zAM9) stage;
          // The optimization flag comes from asking the zAM9 in DjiW about its own JjMQ value; any
          // other stage type leaves it false.
          usesOptimization = portStage.MjNR(portStage.JjMQ);
        }
        // UV2P receives the raw ojiL() orientation, while b() afterwards receives the combined
        // one.
        treeStage = new UV2P(CjMj(), Ejkv(), gridSize, (sbyte) ojiL(), usesOptimization, null, chainStage, true);
      }
      treeStage.b(orientation);
      treeStage.a(MYR8());
      treeStage.a(wYRw());
      treeStage.a(sYRz());
      treeStage.b(wYGV());
      // The FlA5's Bjaw() value is passed on only when mji6 holds an FlA5.
      if (mji6 is FlA5) {
        treeStage.c(((FlA5) mji6).Bjaw());
      }
      treeStage.a(RjtC);
      return treeStage;
    }

    /// <summary>
    /// Maps a pair of orientation codes to one code by table lookup. For example, layout 2 with
    /// subtree 0 gives 2, layout 2 with subtree 2 gives 0, and layout 1 with subtree 1 gives 0. A
    /// layout code other than 0, 2 or 1 uses the last block, and any other subtree code gives each
    /// block's final return.
    /// </summary>
    private static sbyte CombineOrientation(sbyte layoutOrientation, sbyte subtreeOrientation) {
      if (layoutOrientation == 0) {
        if (subtreeOrientation == 0) {
          return 0;
        }
        if (subtreeOrientation == 2) {
          return 2;
        }
        if (subtreeOrientation == 1) {
          return 1;
        }
        return 3;
      }
      if (layoutOrientation == 2) {
        if (subtreeOrientation == 0) {
          return 2;
        }
        if (subtreeOrientation == 2) {
          return 0;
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
          return 0;
        }
        return 2;
      }
      if (subtreeOrientation == 0) {
        return 1;
      }
      if (subtreeOrientation == 2) {
        return 3;
      }
      if (subtreeOrientation == 1) {
        return 2;
      }
      return 0;
    }

    /// <summary>
    /// Copies per-edge and per-node booleans from the two incremental keys into the supplied maps.
    /// A missing edge map skips only the edge loop, and a missing node map ends the method early.
    /// Elements are never skipped, so unflagged ones get the source's value for them.
    /// </summary>
    private void CopyIncrementalHints(LqyC graph, NqCc nodeHints, XqXT edgeHints) {
      IDataProvider edgeHintMap = graph.ijb7(IncrementalEdgeDpKey);
      if (edgeHintMap != null) {
        fqJR edges = graph.Cjbp();
        while (edges.vj5N()) {
          zaldaNia.Algorithms.Edge edge = edges.SjnK;
          edgeHints.SetBool(edge, edgeHintMap.GetBool(edge));
          edges.fj57();
        }
      }
      IDataProvider nodeHintMap = graph.ijb7(IncrementalNodesDpKey);
      if (nodeHintMap == null) {
        return;
      }
      gqJh nodes = graph.Vjbm();
      while (nodes.vj5N()) {
        rAp6 node = nodes.qjnJ;
        nodeHints.SetBool(node, nodeHintMap.GetBool(node));
        nodes.fj57();
      }
    }

    /// <summary>
    /// True if any element of rApY has a non-null value in either candidate map; the first map is
    /// checked before the second, and absent maps count as having no candidates.
    /// </summary>
    private bool HasLabelCandidates(LqyC graph) {
      IDataProvider firstCandidates = graph.ijb7(Ulh1.ylh9);
      if (firstCandidates != null && (from k in graph.rApY
                              where firstCandidates.Get(k) != null
                              select k).Any()) {
        return true;
      }
      IDataProvider secondCandidates = graph.ijb7(Ulh1.qlhU);
      if (secondCandidates == null) {
        return false;
      }
      return (from el in graph.rApY
              where secondCandidates.Get(el) != null
              select el).Any();
    }

    /// <summary>
    /// The two private keys are read only by CopyIncrementalHints, and VldY is the key Yji9
    /// temporarily replaces with its working copy.
    /// </summary>
    [NotNull]
    private static readonly ThhK<object> IncrementalNodesDpKey = new ThhK<object>(typeof(YldG), "OrthogonalLayout", "IncrementalNodesDpKey");
    [NotNull]
    private static readonly phhg<object> IncrementalEdgeDpKey = new phhg<object>(typeof(YldG), "OrthogonalLayout", "IncrementalEdgeDpKey");
    [NotNull]
    public static readonly phhg<Tlcn> VldY = new phhg<Tlcn>(typeof(YldG), "OrthogonalLayout", "EdgeLayoutDescriptorDpKey");
    [NotNull]
    public static readonly phhg<bool> Dldu = new phhg<bool>(typeof(YldG), "OrthogonalLayout", "DirectedEdgeDpKey");
    [NotNull]
    public static readonly phhg<double> Cld3 = new phhg<double>(typeof(YldG), "OrthogonalLayout", "EdgeDirectednessDpKey");
    [NotNull]
    public static readonly phhg<double> QldO = new phhg<double>(typeof(YldG), "OrthogonalLayout", "EdgeCrossingCostDpKey");
    [NotNull]
    public static readonly phhg<double> Pld1 = new phhg<double>(typeof(YldG), "OrthogonalLayout", "EdgeBendCostDpKey");
  }
}
