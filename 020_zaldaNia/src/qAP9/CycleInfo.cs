/*
 * Holds the state of one cycle for a layout: its left and right sides (rAp6), its back edges, its
 * contained edges, numeric measures and progress flags. setupBackEdgeInterval is the only member
 * with real logic. It reads Tlcn intervals from a layer-assignment provider for the back edge and
 * each contained edge, merges them by maximum, and writes the merged interval back under the back
 * edge. All other members are plain accessors, except reverse, which swaps the two sides.
 */
using System;

namespace qAP9
{
	internal class CycleInfo
	{
	    private rAp6 cycleLeft;
	    private rAp6 cycleRight;
	    private Phhn backEdge;
	    private Phhn containedEdges;

	    private double weight;
	    private double thickness;
	    private double hspanLeft = 0.0;
	    private double hspanRight = 0.0;
	    private bool layoutDone;
	    private bool copied;
	    private zaldaNia.Algorithms.Edge feedbackArc;
	    private zaldaNia.Algorithms.Edge splitNodeEdge;
	    private zaldaNia.Algorithms.Edge linkedEdge;
	    private bool subLayoutCalculated;
	    private bool rotated;
	    private int copiedIndex;

	    /// <summary>
	    /// The given back edge is wrapped in a new Phhn; addBackEdge appends more back edges to it
	    /// later.
	    /// </summary>
	    internal CycleInfo(rAp6 cycleLeft, rAp6 cycleRight, zaldaNia.Algorithms.Edge backEdge, Phhn edges)
	    {
	        this.cycleLeft = cycleLeft;
	        this.cycleRight = cycleRight;
	        this.containedEdges = edges;
	        this.backEdge = new Phhn(backEdge);
	    }

	    public virtual zaldaNia.Algorithms.Edge FeedbackArc
	    {
	        get => feedbackArc;
	        set => feedbackArc = value;
	    }

	    public virtual zaldaNia.Algorithms.Edge SplitNodeEdge
	    {
	        get => splitNodeEdge;
	        set => splitNodeEdge = value;
	    }

	    public virtual int CopiedIndex
	    {
	        get => copiedIndex;
	        set => copiedIndex = value;
	    }

	    public virtual bool SubLayoutCalculated
	    {
	        get => subLayoutCalculated;
	        set => subLayoutCalculated = value;
	    }

	    public virtual rAp6 CycleLeft => cycleLeft;
	    public virtual rAp6 CycleRight => cycleRight;
	    public virtual Phhn ContainedEdges => containedEdges;
	    public virtual Phhn BackEdge => backEdge;

	    /// <summary>
	    /// Returns defaultValue when there is no provider or no entry for e, so a null defaultValue
	    /// can yield null.
	    /// </summary>
	    private static Tlcn getInterval(zaldaNia.Algorithms.Edge e, IDataProvider cyclyLayerAssignment,
	        Tlcn defaultValue)
	    {
	        if (cyclyLayerAssignment == null) return defaultValue;
	        if (cyclyLayerAssignment.Get(e) == null) return defaultValue;
	        return (Tlcn) cyclyLayerAssignment.Get(e);
	    }

	    internal virtual void setupBackEdgeInterval(XqXT cyclyLayerAssignment,
	        Tlcn defaultValue)
	    {
	        // With no assignment, the existing intervals are left unchanged.
	        if (cyclyLayerAssignment == null)
	        {
	            return;
	        }
	        zaldaNia.Algorithms.Edge be = backEdge.Vhha();
	        Tlcn e = getInterval(be, (IDataProvider) cyclyLayerAssignment, defaultValue);
	        // The bounds start from the back edge's own interval, or from 0 when it has none.
	        double min = e == null ? 0 : e.ljNy();
	        double max = e == null ? 0 : e.ajN4();
	        double pos = e == null ? 0 : e.xYRt();
	        fqJR it = containedEdges.thhs();
	        while (it.vj5N())
	        {
	            zaldaNia.Algorithms.Edge edge = it.SjnK;
	            Tlcn x = getInterval(edge, (IDataProvider) cyclyLayerAssignment, defaultValue);

	            if (x != null)
	            {
	                // A contained edge whose source differs from the back edge's source counts as
	                // reversed, so its ends are swapped before merging. For example, x with ljNy 2
	                // and ajN4 5 on a reversed edge offers 5 as min and 2 as max.
	                bool inv = !(edge.Source == be.Source);
	                // Both bounds take the maximum, so each one only rises as edges are merged.
	                min = Math.Max(min, (inv ? x.ajN4() : x.ljNy()));
	                max = Math.Max(max, (inv ? x.ljNy() : x.ajN4()));
	                pos = Math.Max(pos, x.xYRt());
	            }
	            it.fj57();
	        }
	        Tlcn intv = new Tlcn();
	        intv.OjNS(min);
	        intv.IjNQ(max);
	        intv.vYRL(pos);
	        // The merged interval is stored under the edge from backEdge.Vhha(), not under the
	        // contained edges.
	        cyclyLayerAssignment.Set(be, intv);
	    }

	    internal virtual void addBackEdge(zaldaNia.Algorithms.Edge edge)
	    {
	        backEdge.Add(edge);
	    }

	    public virtual int Count()
	    {
	        return containedEdges.Count;
	    }

	    /// <summary>
	    /// The position shift is kept in the weight field.
	    /// </summary>
	    public virtual double getPositionShift() => weight;

	    public virtual void setPositionShift(double sl) => weight = sl;

	    public virtual double getHSpanLeft() => hspanLeft;

	    public virtual void setHSpanLeft(double slm) => hspanLeft = slm;

	    public virtual double getHSpanRight() => hspanRight;

	    public virtual void setHSpanRight(double sl) => hspanRight = sl;

	    public virtual double getThickness() => thickness;

	    public virtual void setThickness(double th) => thickness = th;

	    public virtual void setLayoutDone()
	    {
	        layoutDone = true;
	    }

	    /// <summary>
	    /// This sets the flag that isRotated reports.
	    /// </summary>
	    public virtual void setOptimized()
	    {
	        rotated = true;
	    }

	    public virtual void setCopied()
	    {
	        copied = true;
	    }

	    public virtual bool isRotated()
	    {
	        return rotated;
	    }

	    public virtual bool isCopied()
	    {
	        return copied;
	    }

	    public virtual bool isLayoutDone()
	    {
	        return layoutDone;
	    }

	    /// <summary>
	    /// Only the sides are swapped; the edge sets and stored intervals stay as they are.
	    /// </summary>
	    public virtual void reverse()
	    {
	        rAp6 tmp = cycleRight;
	        cycleRight = cycleLeft;
	        cycleLeft = tmp;
	    }

	    public virtual zaldaNia.Algorithms.Edge LinkedEdge
	    {
	        get => linkedEdge;
	        set => linkedEdge = value;
	    }
	}
}
