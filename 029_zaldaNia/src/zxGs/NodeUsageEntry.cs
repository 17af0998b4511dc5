/*
 * Tracks how one graph node is in use, keeping an explicit counter, a usage count and a nesting
 * count of activations. The first j3L7 call asks PxaH.TxaJ for a yxs2 of the node unless the
 * explicit counter is above zero, registers this entry with it and records base bounds; y3LU then
 * reports new bounds to it only when they change, and the last W3LI or O3Li call unregisters the
 * entry. Lookup and the context members forward to the context stored by j3L7.
 */
namespace zxGs {
  using System;
  using zaldaNia.Controls;
  using zaldaNia.Geometry;
  using zaldaNia.Graph;


  internal sealed class NodeUsageEntry : ex9E, zxGs.rxOl, zxGs.VxaX {
    private readonly INode node;
    private readonly H3Mb host;
    private int activeCount;
    private yxs2 boundsOwner;
    private RectD lastBounds;
    private RectD baseBounds;
    private ex9E parentContext;
    private bool explicitlyUsed;
    private int explicitCounter;
    private int usageCount;

    public int b() {
      return this.explicitCounter;
    }

    /// <summary>
    /// Raising the counter marks the entry as explicitly used; lowering it does not clear the mark,
    /// so 0 then 2 then 1 leaves explicitlyUsed true.
    /// </summary>
    public void a(int value) {
      if (value > this.explicitCounter) {
        this.explicitlyUsed = true;
      }

      this.explicitCounter = value;
    }

    public double j0yN() {
      return this.parentContext.B0Zl;
    }

    public double a0yi() {
      return this.parentContext.R0Zr;
    }

    public CanvasControl P0yI() {
      return this.parentContext.Q0Zo;
    }

    qx6N ex9E.C0yJ {
      get {
        return this.parentContext.C0yJ;
      }
    }

    object VxaX.Lookup(Type type) {
      if (type == typeof(NodeUsageEntry)) {
        return this;
      }

      return this.parentContext.Lookup(type);
    }

    public NodeUsageEntry([Fxfb] INode node, [Fxfb] H3Mb host) : base() {
      this.node = node;
      this.host = host;
    }

    public int d() {
      return this.usageCount;
    }

    public void b(int value) {
      this.usageCount = value;
    }

    public INode e() {
      return this.node;
    }

    public void j3L7(ex9E context) {
      // Only the first of nested calls does the setup; later calls just raise the count.
      if (this.activeCount++ == 0) {
        this.explicitlyUsed = this.b() > 0;
        this.boundsOwner = (!this.explicitlyUsed) ? PxaH.TxaJ<yxs2>(this.node) : null;
        if (this.boundsOwner != null) {
          this.parentContext = context;
          this.boundsOwner.L041(this);
          this.baseBounds = mxor.cxoI(this.boundsOwner.QSDl);
          this.lastBounds = this.baseBounds;
        } else {
          this.parentContext = null;
        }
      }
    }

    public void y3LU() {
      if (this.boundsOwner != null) {
        if (!this.explicitlyUsed) {
          RectD bounds = this.ComputeBounds();
          // Equal bounds mean nothing to report, which skips the call to l04k.
          if (bounds == this.lastBounds) {
            return;
          }

          this.boundsOwner.l04k(this, this.baseBounds, this.lastBounds = bounds);
        }
      }
    }

    private RectD ComputeBounds() {
      return zxzq.yxzO(this.host.a()).bxzy(this.node) + this.baseBounds;
    }

    public void W3LI() {
      // Only the call that brings the count back to zero releases the yxs2.
      if (--this.activeCount == 0) {
        if (this.boundsOwner != null) {
          this.boundsOwner.N04A(this, this.baseBounds);
          this.boundsOwner = null;
        }
      }
    }

    public void O3Li(bool value) {
      if (--this.activeCount == 0) {
        if (this.boundsOwner != null) {
          this.boundsOwner.M04T(this, this.baseBounds, this.lastBounds);
          this.boundsOwner = null;
        }
      }
    }

    public override string ToString() {
      return string.Format("ExplicitlyUsed: {0}, ExplicitCounter: {1}, UsageCount: {2}, Node: {3}", new object[] {this.explicitlyUsed, this.b(), this.d(), this.node});
    }
  }
}
