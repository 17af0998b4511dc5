/*
 * Mirrors the target-side router for the source end of each edge, measuring from the layout's d()
 * value and adding offsets instead of subtracting them. The constructor seeds two running offsets
 * that AjME reads and advances on each call, so edge order within one instance decides which level
 * each edge receives. BjMM and hjMN anchor their turns at end rather than at start.
 */
namespace qAP9
{
  using System.Collections.Generic;

  using zaldaNia.Algorithms;
  
  
  internal class RAvL : AAvN
  {
    private readonly System.Collections.Generic.IList<object> edges;
    
    private readonly DAEp groupLayout;
    
    private readonly GABk configuration;
    
    /// <summary>
    /// Offset for edges running toward smaller x. It starts at zero and grows by l() each time it
    /// is used.
    /// </summary>
    internal double NAvD;
    
    /// <summary>
    /// Offset for edges running toward larger x. It starts at the constructor's LA6U.a value and
    /// shrinks by l() each time it is used.
    /// </summary>
    internal double lAv8;
    
    public RAvL(System.Collections.Generic.IList<object> edgeList, DAEp layout, GABk config) : 
        base()
    {
      edges = edgeList;
      groupLayout = layout;
      configuration = config;
      // Rounded bends take two radii off the start value of the larger-x offset.
      if (config.u())
      {
        NAvD = 0d;
        lAv8 = (LA6U.a(edgeList, config.b(), true, config, layout) - (2d * config.s()));
      }
      else
      {
        NAvD = 0d;
        lAv8 = LA6U.a(edgeList, config.b(), true, config, layout);
      }
    }
    
    /// <summary>
    /// Returns first.Y unchanged when f() holds for the source. Otherwise it starts at
    /// groupLayout.d() plus the larger of label space and k(), and also plus the radius when bends
    /// are rounded.
    /// </summary>
    public virtual double AjME(fhpl first, fhpl second, zaldaNia.Algorithms.Edge edge)
    {
      if (configuration.f(edge.Source))
      {
        return first.Y;
      }
      double step = configuration.l();
      double spacing = configuration.k();
      double radius = System.Math.Min(configuration.s(), (System.Math.Abs((first.rhp3 - second.rhp3)) * 0.5d));
      double labelSpace = LA6U.b(edges, configuration);
      double top = (groupLayout.d() + System.Math.Max(labelSpace, spacing));
      double bend;
      if (configuration.u())
      {
        bend = radius;
      }
      else
      {
        bend = 0d;
      }
      double y = (top + bend);
      if (configuration.e(edge.Source))
      {
        // With l() 5 and a start value of 20, rightward edges get 20, 15, 10 in call order and
        // leftward ones get 0, 5, 10. Edges with equal X get no offset.
        if ((second.X > first.X))
        {
          y = (y + lAv8);
          lAv8 = (lAv8 - step);
        }
        else
        {
          if ((second.X < first.X))
          {
            y = (y + NAvD);
            NAvD = (NAvD + step);
          }
        }
      }
      return y;
    }
    
    public virtual IList<object> ujMe()
    {
      return edges;
    }
    
    public virtual rAp6 XjM2(zaldaNia.Algorithms.Edge edge)
    {
      return edge.Source;
    }
    
    public virtual fhpl kjMb(LqyC graph, DAEp.UAEg segment)
    {
      return graph.ajbS(segment.a());
    }
    
    public virtual fhpl fjMi(LqyC graph, DAEp.UAEg segment)
    {
      return segment.d();
    }
    
    /// <summary>
    /// Builds the turn out of a level at end. With rounded bends it adds one point a radius back
    /// from end on the level and one a radius past the level; otherwise it adds a single point at
    /// end.
    /// </summary>
    public virtual IList<object> BjMM(double start, double end, double level)
    {
      Lqf3 points = new Lqf3();
      if (configuration.u())
      {
        DAEp.oAE7 box = groupLayout.r();
        // Distance is measured from end to box side b() when start is less than end, else to a().
        // The radius is then capped the same way as on the target side.
        double distance = System.Math.Abs((end - (start < end? box.b(): box.a())));
        double spacing = System.Math.Max(LA6U.b(edges, configuration), configuration.k());
        double radius = System.Math.Min(configuration.s(), (distance - ((spacing < distance)? spacing: 0d)));
        points.Add(new fhpl((end + (start < end? (-radius): radius)), level));
        points.Add(new fhpl(end, (level + radius)));
      }
      else
      {
        points.Add(new fhpl(end, level));
      }
      return points;
    }
    
    public virtual IList<object> hjMN(double start, double end, double level, EdgeLayoutDescriptor edgeInfo)
    {
      Lqf3 points = new Lqf3();
      DAEp.oAE7 box = groupLayout.r();
      double center = box.e();
      double right = box.b();
      double left = box.a();
      if ((0 == configuration.q()))
      {
        double distance = edgeInfo.ljNy();
        double spacing = configuration.k();
        double top = groupLayout.d();
        // The left side is taken only when start differs from end and end lies before the center
        // e(). The column sits ljNy() outside that side.
        if ((start != end) && (end < center))
        {
          points.Add(new fhpl((left - distance), level));
          points.Add(new fhpl((left - distance), (top + spacing)));
        }
        else
        {
          points.Add(new fhpl((right + distance), level));
          points.Add(new fhpl((right + distance), (top + spacing)));
        }
        points.Add(new fhpl(end, (top + spacing)));
      }
      else
      {
        double radius = configuration.s();
        double top = (groupLayout.d() + configuration.k());
        if ((start != end) && (end < center))
        {
          double x = (left - edgeInfo.ljNy());
          points.Add(new fhpl(x, level));
          points.Add(new fhpl((x - radius), (level + radius)));
          // Both arcs fit when the gap between the column's arc and end exceeds two radii: x 20,
          // radius 10 and end 100 give 90, which is more than 20. Otherwise a single point
          // replaces them.
          if ((System.Math.Abs(((x - radius) - end)) > (radius * 2d)))
          {
            points.Add(new fhpl((x - radius), top));
            points.Add(new fhpl(x, (top + radius)));
            points.Add(new fhpl((end - radius), (top + radius)));
          }
          else
          {
            points.Add(new fhpl((x - radius), ((top + (2d * radius)) - System.Math.Abs(((x - radius) - end)))));
          }
        }
        else
        {
          double x = (right + edgeInfo.ljNy());
          points.Add(new fhpl(x, level));
          points.Add(new fhpl((x + radius), (level + radius)));
          if ((System.Math.Abs(((x + radius) - end)) > (radius * 2d)))
          {
            points.Add(new fhpl((x + radius), top));
            points.Add(new fhpl(x, (top + radius)));
            points.Add(new fhpl((end + radius), (top + radius)));
          }
          else
          {
            points.Add(new fhpl((x + radius), ((top + (2d * radius)) - System.Math.Abs(((x + radius) - end)))));
          }
        }
        // Every rounded route finishes at end, two radii past the top level.
        points.Add(new fhpl(end, (top + (2d * radius))));
      }
      return points;
    }
    
    /// <summary>
    /// Returns false for spans of 0.01 or less. Otherwise it returns true when end lies strictly
    /// inside the box, or when end is nearer than ljNy() plus the radius to the right side (if end
    /// is greater) or the left side (if not).
    /// </summary>
    public virtual bool JjM7(double start, double end, EdgeLayoutDescriptor edgeInfo)
    {
      double distance = edgeInfo.ljNy();
      double radius = (configuration.u()? configuration.s(): 0d);
      DAEp.oAE7 box = groupLayout.r();
      double left = box.a();
      double right = box.b();
      if ((System.Math.Abs((end - start)) > 0.01d))
      {
        if (((left < end) 
                    && (right > end)))
        {
          return true;
        }
        return (System.Math.Abs((end - (end > start? right: left))) < (distance + radius));
      }
      return false;
    }
    
    public virtual IList<object> OjMk(zaldaNia.Algorithms.Edge edge, double start, double end)
    {
      Lqf3 points = new Lqf3();
      double labelSpace = LA6U.a(edges, true, configuration);
      double distance = configuration.b(edge).ljNy();
      // Spans of 0.01 or less yield an empty list. Unlike the target side, the label space shifts
      // the end point rather than the start point.
      if ((System.Math.Abs((end - start)) > 0.01d))
      {
        double top = groupLayout.d();
        if (configuration.f(XjM2(edge)))
        {
          points.Add(new fhpl(end, (top + System.Math.Max(labelSpace, distance))));
        }
        else
        {
          points.Add(new fhpl(start, (top + distance)));
          points.Add(new fhpl(end, ((top + distance) + labelSpace)));
        }
      }
      return points;
    }
  }
}
