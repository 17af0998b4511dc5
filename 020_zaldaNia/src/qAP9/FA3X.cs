/*
 * Binds an abstract item to one node of a graph and derives its geometry from that graph. k and p2
 * read per-node values from graph data providers and fall back to fixed defaults. a(graph, node,
 * ...) starts from Wlql.hlqG and widens that box to take in child label boxes, and b turns the box
 * into insets measured from a node-sized rectangle centred on the JjK9 position. The side
 * accessors read Xj2k, and the parent and child links live in mA3b.
 */
using System;

namespace qAP9 {
  internal abstract class FA3X : mA3b {
    #region Fields
    protected internal rAp6 yA3J;
    /// <summary>
    /// kj27 resets this to null.
    /// </summary>
    protected vAxE iA3K;
    private readonly bool itemFlag;
    protected LqyC jA3r;
    /// <summary>
    /// Xj2k returns this by default, so Dj2b, Uj2i, aj2M and Xj2N all read zero unless this field
    /// or Xj2k is replaced.
    /// </summary>
    protected Insets YA3t = new Insets(0,0,0,0);
    #endregion

    #region OVERRIDABLE interface
    [System.Runtime.CompilerServices.SpecialName]
    public abstract bool @as();
    [System.Runtime.CompilerServices.SpecialName]
    public abstract bool at();
    public abstract override vAxE Hj2B();
    public abstract override void ej2E(vAxE bounds);
    #endregion

    protected FA3X(LqyC graph, rAp6 node, bool flag) : base(node) {
      yA3J = node;
      itemFlag = flag;
      jA3r = graph;
    }

    [System.Runtime.CompilerServices.SpecialName] public virtual rAp6 i() { return yA3J; }
    [System.Runtime.CompilerServices.SpecialName] public virtual LqyC j() { return jA3r; }
    /// <summary>
    /// Returns Wlql.Alqj in two cases: when the graph has no provider under Wlql.LlqP, and when the
    /// provider holds no value for this node.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] public virtual Wlql k() {
      IDataProvider node = jA3r.ijb7(Wlql.LlqP);
      if (node != null) {
        Wlql demarcator = (Wlql)node.Get(yA3J);
        if (demarcator != null) return demarcator;
      }
      return Wlql.Alqj;
    }

    /// <summary>
    /// A provider value is used first. Otherwise the four sides of ajMF are copied into a new
    /// Insets, so ajMF itself is never handed out.
    /// </summary>
    public override Insets p2() {
      IDataProvider bCorrect = jA3r.ijb7(LlQv.TlQ2);
      DAvm corrector = new DAvm(LlQv.TlQ2, null);
      Insets result = bCorrect == null ? null : (Insets)bCorrect.Get(yA3J);
      if (result == null) {
        Insets correct = corrector.ajMF;
        return new Insets(correct.Top, correct.Left, correct.Bottom, correct.Right);
      }
      return result;
    }

    /// <summary>
    /// Each side is how far the box reaches past a nodeSize rectangle centred at (rhp3, LhpO). For
    /// example, centre (50,20), size 40x10 and a box at (25,10) sized 50x20 give 5 on every side. A
    /// box lying inside the rectangle gives negative sides.
    /// </summary>
    internal static Insets b(LqyC graph, rAp6 node, bool includeChildLabels) {
      fhpl labelLayout = graph.JjK9(node);
      Bhm5 nodeSize = graph.Hja9(node);
      vAxE itemLabelBox = a(graph, node, includeChildLabels);
      double boxX = itemLabelBox.BAxN;
      double boxY = itemLabelBox.cAx7;
      double boxHeight = itemLabelBox.rhmJ;
      double boxWidth = itemLabelBox.EhmX;
      return new Insets(labelLayout.LhpO - nodeSize.rhmJ / 2.0 - boxY, labelLayout.rhp3 - nodeSize.EhmX / 2.0 - boxX, boxY + boxHeight - (labelLayout.LhpO + nodeSize.rhmJ / 2.0), boxX + boxWidth - (labelLayout.rhp3 + nodeSize.EhmX / 2.0));
    }

    public static vAxE a(LqyC graph, rAp6 node, bool includeChildLabels) {
      vAxE _boundsResult = Wlql.hlqG(graph, node);
      if (includeChildLabels) {
        gAYd[] cc = graph.Ej2R(node);
        for (int i = 0; i < cc.Length; i++) {
          gAYd c = cc[i];
          vAxE d = c.hjez.HjEM(c.CjeS.lj5o, graph.yj2l(node), c.djeQ).Oje4;
          // Boxes with zero, negative or NaN extents are skipped, so they cannot pull the union
          // toward their origin.
          if (!(d.rhmJ > 0)) continue;
          if (!(d.EhmX > 0)) continue;
          _boundsResult = a(_boundsResult, d);
        }
      }
      return _boundsResult;
    }

    protected virtual Insets a(bool includeChildLabels) { return b(jA3r, this.yA3J, includeChildLabels); }
    protected virtual vAxE b(bool includeChildLabels) { return a(jA3r, this.yA3J, includeChildLabels); }

    /// <summary>
    /// Returns the smallest box that holds both inputs. For example, (0,0,10,10) and (5,5,10,10)
    /// give (0,0,15,15).
    /// </summary>
    private static vAxE a(vAxE first, vAxE second) {
      double min_x = Math.Min(first.BAxN, second.BAxN);
      double max_x = Math.Max(first.BAxN + first.EhmX, second.BAxN + second.EhmX);
      double min_y = Math.Min(first.cAx7, second.cAx7);
      double max_y = Math.Max(first.cAx7 + first.rhmJ, second.cAx7 + second.rhmJ);
      return new vAxE(min_x, min_y, max_x - min_x, max_y - min_y);
    }

    [System.Runtime.CompilerServices.SpecialName] public override bool ap() { return false; }
    [System.Runtime.CompilerServices.SpecialName] public virtual bool l() { return !mA3M.d(); }
    [System.Runtime.CompilerServices.SpecialName] public override bool ar() { return itemFlag; }
    [System.Runtime.CompilerServices.SpecialName] public override int p3() { return yA3J.mApJ(); }
    public override void kj27() { iA3K = null; }
    public override double Dj2b() { return Xj2k().Right; }
    public override double Uj2i() { return Xj2k().Left; }
    public override double aj2M() { return Xj2k().Bottom; }
    public override double Xj2N() { return Xj2k().Top; }
    public virtual Insets Xj2k() { return YA3t; }
  }
}
