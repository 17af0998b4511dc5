using System;
using System.Collections.Generic;

using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Animation
{
  /// <summary>
  /// Provides an animation that moves the bends of the given edge to their new locations.
  /// Missing bends are inserted on the current path of the edge. Surplus bends are moved onto
  /// the final path and removed when the animation is finished.
  /// </summary>
  public sealed class EdgeBendAnimation : CompositeAnimation
  {
    private readonly IGraph graph;
    private readonly IEdge edge;
    private readonly TimeSpan preferredDuration;
    private bool hasChildAnimations;
    private IPoint[] endBends;
    private int[] offsetTable;
    private List<IBend> addedBends;

    private readonly PointD endSourceLocation;
    private readonly PointD endTargetLocation;

    public EdgeBendAnimation(IGraph g, IEdge edge, IPoint[] endBends, PointD endSourceLocation, PointD endTargetLocation, TimeSpan preferredDuration)
    {
      this.graph = g;
      this.edge = edge;
      this.endBends = endBends;
      this.endSourceLocation = endSourceLocation;
      this.endTargetLocation = endTargetLocation;
      this.preferredDuration = preferredDuration;
      hasChildAnimations = false;
    }

    public override void Initialize()
    {
      // Child animations are built first so that the base initializes them together with
      // everything added here.
      CreateChildAnimations();
      base.Initialize();
    }

    public override void Update(double time)
    {
      // When every bend already sits at its final location no child exists, and updating is
      // skipped.
      if(hasChildAnimations) 
      {
        base.Update(time);
      }
    }

    public override void Finish()
    {
      // The children move the surplus bends onto the final path first; only after that are those
      // bends removed from the graph.
      base.Finish();
      if(addedBends != null) 
      {
        if(addedBends.Count > 0)
        {
          foreach(var b in addedBends)
          {
            graph.Remove(b);
          }
        }
      }
      // The children list is cleared by the base, so a later Update does nothing until Initialize
      // builds new children.
      hasChildAnimations = false;
    }
    /// <summary>
    /// For the case that initially there are more bends at the edge than in the final state.
    /// Each final bend is matched with the closest current bend. The current bends without a match
    /// are remembered for removal and get a final location on the final path of the edge.
    /// </summary>
    private void InitializeOffsetTableforCreatingBends()
    {
      // An entry of -1 marks a current bend with no matching final bend. Any other value is the
      // index of its final bend.
      this.offsetTable = new int[edge.Bends.Count];
      int j=0;
      while(j < edge.Bends.Count){
        this.offsetTable[j] = -1;
        j++;
      }
      int k = 0;
      int l = endBends.Length;
      IPoint[] newbends = new IPoint[edge.Bends.Count];
      int o = 0;
      foreach(var b in edge.Bends){
        newbends[o++] = (IPoint) b;
      }
      for(int m = 0; m < l; m++){
        // r final bends remain after this one, so the search keeps r current bends free for them.
        // Matches therefore stay in order and never share a bend.
        var r = l -m -1;
        var bend = endBends[m];
        var a = FindIndexOfClosestBend(bend, newbends, k, r);
        this.offsetTable[a] = m;
        // The next search starts after the last match, so the matched indices rise strictly.
        k =a+1;
      }
      addedBends = new List<IBend>();
      List<IPoint> bendsList = new List<IPoint>(endBends);
      int animationIndex=-1;
      for(int m = 0; m < newbends.Length; m++)
      {
        if(this.offsetTable[m] <= -1)
        {
          addedBends.Add(edge.Bends[m]);
        }
        else
        {
          // Unmatched bends between two matched ones get targets on the segment joining those
          // matches' final positions.
          CreateNextFlowBendSegment(bendsList, animationIndex, m);
          animationIndex = m;
        }
      }
      // This covers the unmatched bends after the last match, which lead toward the final target
      // location.
      CreateNextFlowBendSegment(bendsList, animationIndex, newbends.Length);
      // endBends now has one entry per current bend, so AnimateBends can index it by bend index.
      endBends = new IPoint[bendsList.Count];
      int n = 0;
      foreach(var p in bendsList)
      {
        endBends[n++] = p;
      }
    }

    /// <summary>
    /// For the case that initially there are fewer bends at the edge than in the final state.
    /// Each current bend is matched with the closest final bend. For the final bends without a match
    /// new bends are inserted on the current path of the edge.
    /// </summary>
    private void CreateSecureOffsetTable()
    {
      // Here the table is indexed by final bend; each entry holds the matched current bend index,
      // or -1.
      this.offsetTable = new int[endBends.Length];
      int j=0;
      while(j < endBends.Length){
        this.offsetTable[j] = -1;
        j++;
      }

      int c = 0;
      int m = 0;
      int i = edge.Bends.Count;
      while(m < i){
        // r current bends remain after this one, so that many final bends are kept free for them.
        var r = i -m -1;
        var bend = edge.Bends[m].Location;
        var a = FindIndexOfClosestBend(bend, endBends, c, r);
        this.offsetTable[a] = m;
        c =a+1;
        m++;
      }
      int previous = -1;
      for(int k = 0; k < endBends.Length; k++)
      {
        if(this.offsetTable[k] <= -1)
        {
          continue;
        }
        AdjustOffsetTable(previous, k);
        previous = k;
      }
      // This covers the unmatched final bends after the last match, toward the target port.
      AdjustOffsetTable(previous, endBends.Length);
    }

    private void AdjustOffsetTable(int start, int end)
    {
      // No index lies strictly between start and end, so nothing is to be inserted.
      if(start >= end - 1)
      {
        return;
      }
      IPoint source = start == -1 ? edge.SourcePort.Location : edge.Bends[this.offsetTable[start]].Location;
      IPoint target = end == endBends.Length ? edge.TargetPort.Location : edge.Bends[this.offsetTable[end]].Location;
      // Bends are inserted before the bend matched at end, or appended at the end of the edge when
      // end lies past the last final bend.
      int index = edge.Bends.Count == 0 || end == endBends.Length ? edge.Bends.Count : this.offsetTable[end];
      int added = 0;
      // Going backwards while inserting at one fixed index leaves the new bends in forward order.
      // The count check stops once the edge has as many bends as endBends.
      for(var o = end - 1; o > start && edge.Bends.Count < endBends.Length; o--)
      {
        var newBend = endBends[o].ToPointD().ClosestPointOnSegment(source.ToPointD(), target.ToPointD());
        graph.AddBend(edge, index, newBend);
        added++;
      }
      if(added > 0)
      {
        for(var i = 0; i < this.offsetTable.Length; i++)
        {
          // Matched current bends at or after the insertion point moved back by the number of
          // inserted bends.
          if(this.offsetTable[i] >= index)
          {
            this.offsetTable[i] += added;
          }
        }
      }
    }

    private void CreateNextFlowBendSegment(List<IPoint> bends, int start, int end)
    {
      if(start < end - 1)
      {
        IPoint leftB = start == -1 ? endSourceLocation : endBends[this.offsetTable[start]];
        IPoint rightB = end == edge.Bends.Count ? endTargetLocation : endBends[this.offsetTable[end]];
        // Final bends not yet placed still follow in bends, so their index is shifted by
        // bends.Count - endBends.Length.
        int index = endBends.Length == 0 || end == edge.Bends.Count
          ? bends.Count
          : this.offsetTable[end] + bends.Count - endBends.Length;
        for(var o = end - 1; o > start; o--)
        {
          var bend = edge.Bends[o].Location;
          var newBend = bend.ToPointD().ClosestPointOnSegment(leftB.ToPointD(), rightB.ToPointD());
          bends.Insert(index, newBend);
        }
      }
    }

    /// <summary>
    /// Finds the point that is closest to the given location.
    /// </summary>
    /// <param name="location">The position of the bend that is searched</param>
    /// <param name="bends">the list of the/a route</param>
    /// <param name="l">offset to the start of the bends</param>
    /// <param name="n">number of points that have to remain after the result</param>
    /// <returns>the index of the closest point, or -1</returns>
    private int FindIndexOfClosestBend(IPoint location, IPoint[] bends, int l, int n)
    {
      var minDistance = double.MaxValue;
      var closestIndex = -1;
      // The loop stops n elements before the end of the array. If the range is empty, -1 is
      // returned.
      for(var i = l; i + n < bends.Length; i++)
      {
        var bend = bends[i];
        var distance = location.DistanceTo(bend.ToPointD());
        if(minDistance > distance)
        {
          closestIndex = i;
          minDistance = distance;
        }
      }
      return closestIndex;
    }

    /// <summary>
    /// This method creates new animations, that move the bends from their old to the new location.
    /// </summary>
    private void CreateChildAnimations()
    {
      int ends = edge.Bends.Count;
      int sizeOfFinalBends = endBends.Length;
      // new bends have to be inserted
      if(ends < sizeOfFinalBends)
      {
        // With equal counts no table is built, and bends map one to one by index.
        CreateSecureOffsetTable();
      }
      else
      {
        // surplus bends have to be merged into the final path
        if(ends > sizeOfFinalBends)
        {
          InitializeOffsetTableforCreatingBends();
        }
      }
      AnimateBends();
    }

    /// <summary>
    /// This method creates an animation for each bend that is not at its final location.
    /// </summary>
    private void AnimateBends()
    {
      int count = edge.Bends.Count;
      for(int i =0; i < count; i++)
      {
        var b = edge.Bends[i];
        // The start location is copied now, because the bend keeps moving while the animation
        // runs.
        var p = Point.Create(b.Location);
        var m = endBends[i];
        // Bends already at their final location get no child animation.
        if(!b.Equals(m))
        {
          this.AddChild(new BendAnimation(this.graph, this.edge, i, p, m, this.preferredDuration));
          hasChildAnimations = true;
        }
      }
    }

    private sealed class BendAnimation : IAnimation
    {
      readonly IGraph graph;
      private readonly IEdge edge;
      private readonly int bendIndex;
      private IPoint source;
      private readonly IPoint endTarget;
      private readonly TimeSpan preferredDuration;

      public BendAnimation(IGraph graph, IEdge edge, int bendIndex, IPoint source, IPoint endTarget, TimeSpan preferredDuration)
      {
        this.graph = graph;
        this.edge = edge;
        this.bendIndex = bendIndex;
        this.source = source;
        this.endTarget = endTarget;
        this.preferredDuration = preferredDuration;
      }

      public void Initialize()
      {
        if(this.source == null && edge.Bends.Count > this.bendIndex)
        {
          this.source = Point.Create(edge.Bends[this.bendIndex].Location);
        }
      }

      public void Update(double time)
      {
        // The bend index may no longer exist once bends were removed, so the update is skipped.
        if(edge.Bends.Count <= this.bendIndex) return;
        if(time < 1.0)
        {
          var r = 1.0 - time;
          var x = Lerp(time, r, this.source.X, this.endTarget.X);
          var y = Lerp(time, r, this.source.Y, this.endTarget.Y);
          this.graph.MoveBend(edge.Bends[this.bendIndex], new PointD(x, y));
        }
        else
        {
          // At the end the bend is placed exactly at the target, without rounding left over from
          // interpolation.
          this.graph.MoveBend(edge.Bends[this.bendIndex], this.endTarget.ToPointD());
        }
      }

      private static double Lerp(double time, double inverse, double from, double to)
      {
        // Equal endpoints return the value unchanged, so no floating-point drift creeps in.
        if(from != to)
        {
          return from * inverse + to * time;
        }
        return from;
      }

      public void Finish()
      {
        //do nothing 
      }

      public TimeSpan PreferredDuration2
      {
        get {
          return this.preferredDuration;
        }
      }

      TimeSpan IAnimation.PreferredDuration
      {
        get {
          return PreferredDuration2;
        }
      }
    }
  }
}
