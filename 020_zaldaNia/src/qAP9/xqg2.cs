/*
 * Places the nodes of a graph along a span of a 360-degree range so that each edge's target lands
 * near a preferred angle stored per edge in gqgN. This happens only when a(rAp6) reports that
 * those preferences are set. pjLK drives the search: it saves every node's radius and finds a
 * starting radius by doubling. It then repeatedly calls MeasureSpan and checks the worst angle
 * deviation, and on failure it grows all radii, widens the span or loosens the tolerance.
 * MeasureSpan writes each node's leading gap into JlPr, which the deviation check in pjLK reads
 * back. vjLJ sorts by pqg7, largest first, unless ordering is skipped.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
  internal class xqg2 : oqgx
  {
    internal NqCc LqgM;
    /// <summary>
    /// Preferred angle per edge, read by MeasureSpan and by the deviation check in pjLK.
    /// </summary>
    internal XqXT gqgN;
    internal XqXT pqg7;
    /// <summary>
    /// Becomes true only through a(XqXT, NqCc), so a(rAp6) returns false until that call.
    /// </summary>
    internal bool Mqgk;
    private bool skipOrdering;
    /// <summary>
    /// Largest accepted gap in degrees between an edge's placed and preferred angle; pjLK starts
    /// from it and raises it in steps of 10.
    /// </summary>
    internal double jqgc = 90.0;

        [System.Runtime.CompilerServices.SpecialName]
        public virtual XqXT a()
    {
      return this.pqg7;
    }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(XqXT A_0)
    {
      this.pqg7 = A_0;
    }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool b()
    {
      return this.skipOrdering;
    }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(bool A_0)
    {
      this.skipOrdering = A_0;
    }

        protected override void vjLJ(rAp6 g)
    {
      if (this.skipOrdering)
        return;
      if (this.VjKC())
      {
        // Larger pqg7 values come first, and equal values compare as 0.
        g.RApk(new DescendingComparer(this));
        return;
      }
      base.vjLJ(g);
    }

        internal virtual void a(double A_0)
    {
      this.jqgc = A_0;
    }

        internal virtual double c()
    {
      return this.jqgc;
    }

        internal virtual void a(XqXT A_0, NqCc A_1)
    {
      this.LqgM = A_1;
      this.gqgN = A_0;
      this.Mqgk = true;
    }

        private int FindStartRadius(rAp6 A_0, Phhn A_1)
    {
      double span = this.WjLC(A_0);
      // Upper end of a span centred in 360 degrees; for a span of 180 this is 90 + 180 = 270.
      double bound = (360.0 - span) / 2.0 + span;
      // Starts at UjnV()*1000 but never below 10000, and each failed try doubles it, for at most
      // 32 tries.
      int radius = Math.Max(10000, this.UjnV() * 1000);
      for (int index = 0; index < 32; ++index)
      {
        for (gqJh cursor = A_0.LApb(); cursor.vj5N(); cursor.fj57())
        {
          this.cjnp(cursor.qjnJ).slPt = (double) radius;
        }
        if (this.MeasureSpan(A_0, A_1, span) < bound)
          return radius;
        radius *= 2;
      }
      return radius;
    }

        protected override void pjLK(rAp6 g)
    {
      if (!this.a(g))
      {
        base.pjLK(g);
        return;
      }
      Phhn order = new Phhn(g.BApE(null));
      double growth = this.njJt();
      // FindStartRadius overwrites every slPt, so the radii are saved first and restored right
      // after it and on each relaxation.
      NqCc savedRadii = this.uhOT.chOk();
      for (gqJh cursor = g.LApb(); cursor.vj5N(); cursor.fj57())
      {
        Node node = cursor.qjnJ;
        savedRadii.SetDouble(node, this.cjnp(node).slPt);
      }
      int startRadius = this.FindStartRadius(g, order);
      for (gqJh cursor = g.LApb(); cursor.vj5N(); cursor.fj57())
      {
        Node node = cursor.qjnJ;
        this.cjnp(node).slPt = savedRadii.GetDouble(node);
      }
      double best = double.MaxValue;
      double maxDeviation = this.jqgc;
      double span = this.WjLC(g);
      double limit = this.UjnV();
      // Each pass either accepts the layout, grows the radii or relaxes the span or tolerance, and
      // the loop stops once maxDeviation passes 360.
      while (maxDeviation <= 360.0)
      {
        double bound = (360.0 - span) / 2.0 + span;
        double extent = this.MeasureSpan(g, order, span);
        if (extent <= bound)
        {
          double deviation = 0.0;
          // Replays MeasureSpan's placement: a target's angle is the running start plus its gap
          // JlPr plus XlPC.
          extent = (360.0 - span) / 2.0;
          for (fqJR edges = g.BApE(null); edges.vj5N(); edges.fj57())
          {
            zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) edges.SjnK;
            Node target = edge.Target;
            double preferred = this.gqgN.GetDouble((object) edge);
            oqgx.LlPX info = this.cjnp(target);
            double actual = extent + info.JlPr + info.XlPC;
            if (deviation < Math.Abs(actual - preferred))
              deviation = Math.Abs(actual - preferred);
            extent += info.ajZ0();
          }
          if (deviation <= maxDeviation)
            return;
          // A pass that does not improve on the last one stops further radius growth, which forces
          // a relaxation next.
          if (deviation >= best)
            limit = double.MaxValue;
          best = deviation;
        }
        // startRadius caps growth; with njJt() at 0.1, a radius of 100 becomes 110, and limit
        // tracks the largest new radius.
        if (limit <= (double) startRadius)
        {
          for (gqJh cursor = g.LApb(); cursor.vj5N(); cursor.fj57())
          {
            Node node = cursor.qjnJ;
            double scaled = this.cjnp(node).slPt * (1.0 + growth);
            limit = Math.Max(limit, scaled);
            this.cjnp(node).slPt = scaled;
          }
          continue;
        }
        limit = this.UjnV();
        for (gqJh cursor = g.LApb(); cursor.vj5N(); cursor.fj57())
        {
          Node node = cursor.qjnJ;
          this.cjnp(node).slPt = savedRadii.GetDouble(node);
        }
        // After an accepted-fit pass, extent holds the replayed end position here rather than the
        // MeasureSpan result.
        if (extent > bound && span < 360.0)
          span += 10.0;
        else
          maxDeviation += 10.0;
        best = double.MaxValue;
      }
    }

        private double MeasureSpan(rAp6 A_0, Phhn A_1, double A_2)
    {
      // The span is centred, so with A_2 = 180, placement runs from 90 up to 270.
      double offset = (360.0 - A_2) / 2.0;
      double upper = offset + A_2;
      double position = offset;
      this.xjnU(A_0, 1.0);
      HhGx lastShifted = null;
      oqgx.LlPX lastInfo = null;
      HhGx current = A_1.kqOD;
      while (current != null)
      {
        zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) current.AhGX;
        Node target = edge.Target;
        oqgx.LlPX info = this.cjnp(target);
        double preferred = this.gqgN.GetDouble((object) edge);
        // The gap that would put the node's centre exactly on its preferred angle.
        double shift = preferred - (position + info.XlPC);
        // A node that would overrun upper is pushed flush to upper if it fits, otherwise it gets a
        // negative shift of twice its overrun.
        if (shift >= 0.0 && preferred + info.tlPK >= upper)
        {
          if (position + info.ajZ0() <= upper)
            shift = upper - position - info.ajZ0();
          else
            shift = 2.0 * (upper - (preferred + info.tlPK));
        }
        info.JlPr = 0.0;
        if (shift >= 0.0)
        {
          info.JlPr = shift;
          lastShifted = current;
          lastInfo = info;
        }
        else
        {
          // The backward move is halved and capped at half the node's extent: shift -20 with
          // tlPK+XlPC 30 moves back 10, and shift -40 moves back 15.
          if (-shift > info.tlPK + info.XlPC)
            shift = (info.tlPK + info.XlPC) / 2.0;
          else
            shift /= -2.0;
          position -= shift;
          // If the node still straddles upper after moving back, it is pulled back just enough to
          // end at upper.
          if (position <= upper && position + info.ajZ0() > upper)
          {
            position += shift;
            shift = position + info.ajZ0() - upper;
            position -= shift;
          }
          // Earlier shifted nodes' gaps, newest first, absorb the backward move, and any part no
          // gap can take is undone by moving position forward.
          while (lastShifted != null && shift > lastInfo.JlPr)
          {
            shift -= lastInfo.JlPr;
            lastInfo.JlPr = 0.0;
            lastShifted = lastShifted.dhG5();
            if (lastShifted == null)
            {
              lastInfo = null;
              break;
            }
            lastInfo = this.cjnp(((zaldaNia.Algorithms.Edge) lastShifted.AhGX).Target);
          }
          if (lastShifted == null)
            position += shift;
          else
            lastInfo.JlPr -= shift;
        }
        position += info.ajZ0();
        current = current.ShGg();
      }
      // End of the last placed node, which callers compare against the span's upper bound.
      return position;
    }

        protected override double WjLC(rAp6 g)
    {
      // Outside preference mode the base span is used; otherwise a zero YAp5() selects AjLS() over
      // wjLw().
      if (!this.a(g))
        return base.WjLC(g);
      if (g.YAp5() == 0)
        return this.AjLS();
      return this.wjLw();
    }

        internal virtual bool a(rAp6 A_0)
    {
      if (!this.Mqgk)
        return false;
      if (A_0.XApW() == 0)
        return false;
      // Needs a prior a(XqXT, NqCc), a nonzero XApW() and a gqgN entry for GApt.
      return this.gqgN.Get(A_0.GApt) != null;
    }

    private sealed class DescendingComparer : IComparer<object>
    {
      private readonly xqg2 owner;

      public DescendingComparer(xqg2 g)
      {
        this.owner = g;
      }

      public int Compare(object g, object h)
      {
        double num1 = this.owner.pqg7.GetDouble(g);
        double num2 = this.owner.pqg7.GetDouble(h);
        if (num1 > num2)
          return -1;
        return num1 < num2 ? 1 : 0;
      }
    }
  }
}
