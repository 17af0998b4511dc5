/*
 * Computes levels and bend points that route a group's edges around a group layout near its b()
 * side, keyed on each edge's target. The constructor seeds two running offsets. AjME reads one of
 * them and advances it on every call, so successive edges land on staggered levels, and the
 * results depend on call order within one instance. The other methods build point lists from the
 * same configuration, layout box and edge list.
 */
namespace qAP9
{
  using System.Collections.Generic;

  using zaldaNia.Algorithms;

  internal class AAvc : AAvN
  {
    private readonly System.Collections.Generic.IList<object> edges;
    
    private readonly DAEp groupLayout;
    
    private readonly GABk configuration;
    
    /// <summary>
    /// Offset for edges running toward smaller x. It starts at the constructor's LA6U.a value and
    /// shrinks by l() each time it is used.
    /// </summary>
    internal double dAv5;
    
    /// <summary>
    /// Offset for edges running toward larger x. It starts at zero and grows by l() each time it is
    /// used.
    /// </summary>
    internal double XAvo;
    
    public AAvc(System.Collections.Generic.IList<object> edgeList, DAEp layout, GABk config) : 
        base()
    {
      edges = edgeList;
      groupLayout = layout;
      configuration = config;
      if (config.u())
      {
        // Rounded bends take two radii off the start value, so an LA6U.a result of 40 with s() 5
        // gives 30.
        dAv5 = (LA6U.a(edgeList, config.b(), false, config, layout) - (2d * config.s()));
        XAvo = 0d;
      }
      else
      {
        dAv5 = LA6U.a(edgeList, config.b(), false, config, layout);
        XAvo = 0d;
      }
    }
    
    /// <summary>
    /// Returns second.Y unchanged when f() holds for the target. Otherwise it starts at
    /// groupLayout.b() less the larger of label space and k(), and also less the radius when bends
    /// are rounded.
    /// </summary>
    public virtual double AjME(fhpl first, fhpl second, zaldaNia.Algorithms.Edge edge)
    {
      if (configuration.f(edge.Target))
      {
        return second.Y;
      }
      double step = configuration.l();
      double spacing = configuration.k();
      // The radius is capped at half the rhp3 difference of the two points: s() 10 and a
      // difference of 8 give 4.
      double radius = System.Math.Min(configuration.s(), (System.Math.Abs((first.rhp3 - second.rhp3)) * 0.5d));
      double labelSpace = LA6U.a(edges, configuration);
      double bottom = (groupLayout.b() - System.Math.Max(labelSpace, spacing));
      double bend;
      if (configuration.u())
      {
        bend = radius;
      }
      else
      {
        bend = 0d;
      }
      double y = (bottom - bend);
      if (configuration.e(edge.Target))
      {
        double secondX = second.X;
        double firstX = first.X;
        // Equal X values get no offset. With l() 5, rightward edges get offsets 0, 5, 10 in call
        // order, and a leftward start value of 20 gives 20, 15, 10.
        if ((secondX > firstX))
        {
          y = (y - XAvo);
          XAvo = (XAvo + step);
        }
        else
        {
          if ((secondX < firstX))
          {
            y = (y - dAv5);
            dAv5 = (dAv5 - step);
          }
        }
      }
      return y;
    }
    
    public virtual IList<object> ujMe()
    {
      // Returns the list given to the constructor, not a copy.
      return edges;
    }
    
    public virtual rAp6 XjM2(zaldaNia.Algorithms.Edge edge)
    {
      return edge.Target;
    }
    
    public virtual fhpl kjMb(LqyC graph, DAEp.UAEg segment)
    {
      return segment.d();
    }
    
    public virtual fhpl fjMi(LqyC graph, DAEp.UAEg segment)
    {
      return graph.wjaN(segment.a());
    }
    
    public virtual IList<object> BjMM(double start, double end, double level)
    {
      Lqf3 points = new Lqf3();
      if (configuration.u())
      {
        DAEp.oAE7 box = groupLayout.r();
        // Distance is measured from start to box side a() when start is less than end, else to
        // b(). With distance 30, spacing 10 and s() 25, the radius is min(25, 20) = 20.
        double distance = System.Math.Abs((start - (start < end? box.a(): box.b())));
        double spacing = System.Math.Max(LA6U.a(edges, configuration), configuration.k());
        double radius = System.Math.Min(configuration.s(), (distance - ((spacing < distance)? spacing: 0d)));
        points.Add(new fhpl(start, (level - radius)));
        points.Add(new fhpl((start + (start < end? radius: (-radius))), level));
      }
      else
      {
        points.Add(new fhpl(start, level));
      }
      return points;
    }
    
    /// <summary>
    /// Routes outside the box, at ajN4() beyond one side. The right side is used only when start
    /// differs from end and start lies past the center e().
    /// </summary>
    public virtual IList<object> hjMN(double start, double end, double level, EdgeLayoutDescriptor edgeInfo)
    {
      Lqf3 points = new Lqf3();
      DAEp.oAE7 box = groupLayout.r();
      double center = box.e();
      double left = box.a();
      double right = box.b();
      if ((0 == configuration.q()))
      {
        double distance = edgeInfo.ajN4();
        fhpl corner;
        if ((start != end) && (start > center))
        {
          corner = new fhpl((right + distance), level);
        }
        else
        {
          corner = new fhpl((left - distance), level);
        }
        points.Add(new fhpl(start, (groupLayout.b() - configuration.k())));
        points.Add(new fhpl(corner.X, (groupLayout.b() - configuration.k())));
        points.Add(corner);
      }
      else
      {
        double radius = configuration.s();
        double bottom = (groupLayout.b() - configuration.k());
        if ((start != end) && (start > center))
        {
          double x = (right + edgeInfo.ajN4());
          points.Add(new fhpl(start, (bottom - (2d * radius))));
          // Both arcs fit only when the gap start minus x minus the radius exceeds two radii. For
          // example, start 100, x 150 and radius 10 give 60, so three arc points are added;
          // otherwise a single point bridges the short gap.
          if ((System.Math.Abs(((start - x) - radius)) > (radius * 2d)))
          {
            points.Add(new fhpl((start + radius), (bottom - radius)));
            points.Add(new fhpl(x, (bottom - radius)));
            points.Add(new fhpl((x + radius), bottom));
          }
          else
          {
            points.Add(new fhpl((x + radius), ((bottom - (2d * radius)) + System.Math.Abs(((start - x) - radius)))));
          }
          points.Add(new fhpl((x + radius), (level - radius)));
          points.Add(new fhpl(x, level));
        }
        else
        {
          double x = (left - edgeInfo.ajN4());
          points.Add(new fhpl(start, (bottom - (2d * radius))));
          if ((System.Math.Abs(((start - x) + radius)) > (radius * 2d)))
          {
            points.Add(new fhpl((start - radius), (bottom - radius)));
            points.Add(new fhpl(x, (bottom - radius)));
            points.Add(new fhpl((x - radius), bottom));
          }
          else
          {
            points.Add(new fhpl((x - radius), ((bottom - (2d * radius)) + System.Math.Abs(((start - x) + radius)))));
          }
          points.Add(new fhpl((x - radius), (level - radius)));
          points.Add(new fhpl(x, level));
        }
      }
      return points;
    }
    
    /// <summary>
    /// Returns false for spans of 0.01 or less. Otherwise it returns true when start lies strictly
    /// inside the box, or when start is nearer than ajN4() plus the radius to the left side (if end
    /// is greater) or the right side (if not).
    /// </summary>
    public virtual bool JjM7(double start, double end, EdgeLayoutDescriptor edgeInfo)
    {
      double distance = edgeInfo.ajN4();
      double radius = (configuration.u()? configuration.s(): 0d);
      DAEp.oAE7 box = groupLayout.r();
      double left = box.a();
      double right = box.b();
      if ((System.Math.Abs((start - end)) > 0.01d))
      {
        if (((left < start) 
                    && (right > start)))
        {
          return true;
        }
        return (System.Math.Abs((start - (end > start? left: right))) < (distance + radius));
      }
      return false;
    }
    
    public virtual IList<object> OjMk(zaldaNia.Algorithms.Edge edge, double start, double end)
    {
      Lqf3 points = new Lqf3();
      double labelSpace = LA6U.a(edges, false, configuration);
      double distance = configuration.b(edge).ajN4();
      // Spans of 0.01 or less yield an empty list. A target where f() holds gets a single point at
      // start instead of two.
      if ((System.Math.Abs((end - start)) > 0.01d))
      {
        double bottom = groupLayout.b();
        if (configuration.f(edge.Target))
        {
          points.Add(new fhpl(start, (bottom - System.Math.Max(labelSpace, distance))));
        }
        else
        {
          points.Add(new fhpl(start, ((bottom - labelSpace) - distance)));
          points.Add(new fhpl(end, (bottom - distance)));
        }
      }
      return points;
    }
  }
}
