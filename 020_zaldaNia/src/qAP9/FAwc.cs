/*
 * Gathers, for each end of one edge (index 0 for the source, index 1 for the target), the ports it
 * may use, and answers routing queries about which of those ports fit a path segment or a compass
 * direction. Both constructors collect two port lists and two port handlers and pass them to the
 * private Initialize. That method fills the arrays and then runs InitializeCandidates and
 * InitializeMidCaches in that order, because the caches are built from the midPorts lists that the
 * candidate step produces. Query methods read those caches and the node rectangles, so the object
 * must be fully initialized before any query.
 */
using System;
using System.Collections.Generic;

namespace qAP9 {
  internal class FAwc {
    /// <summary>
    /// Rectangles of the two end nodes; mid port locations are measured from their centers, and
    /// IsOutsideNode tests port offsets against their half sizes.
    /// </summary>
    vAxE sourceBox;
    vAxE targetBox;
    /// <summary>
    /// Each array has two slots, source at 0 and target at 1; Initialize replaces all of them.
    /// </summary>
    IList<object>[] allowedPorts;
    IList<object>[] candidatePorts;
    IList<object>[] midPorts;
    BA8j[] portHandlers;
    /// <summary>
    /// Maps each mid port to its absolute location; stays null until InitializeMidCaches runs.
    /// </summary>
    Bqwq sourceMidLocations;
    Bqwq targetMidLocations;
    /// <summary>
    /// Filled only by RefineDistances, which runs only for target ports when the target side has
    /// allowed ports.
    /// </summary>
    CAMh penalties;
    internal FAwc(zaldaNia.Algorithms.Edge e, eAsJ option) {
      Initialize(e, option);
    }
    internal FAwc(iACM data) {
      Initialize(data);
    }
    /// <summary>
    /// Node boxes come from the edge's graph; port lists come from GetPorts; each handler is looked
    /// up from the option for that end's node.
    /// </summary>
    public virtual void Initialize(zaldaNia.Algorithms.Edge e, eAsJ option) {
      LqyC graph = (LqyC) e.Graph;
      this.sourceBox = graph.QjaU(e.Source);
      this.targetBox = graph.QjaU(e.Target);
      IList<object> ports1 = GetPorts(e, option, true);
      IList<object> ports2 = GetPorts(e, option, false);
      BA8j portHandler1 = option.a(e.Source);
      BA8j portHandler2 = option.a(e.Target);
      Initialize(ports1, ports2, portHandler1, portHandler2);
    }
    /// <summary>
    /// A port handler is requested from Hjkq only when ljkR or FjkG holds for that end; otherwise
    /// that side gets a null handler.
    /// </summary>
    public virtual void Initialize(iACM data) {
      this.sourceBox = data.Xj78.hj80();
      this.targetBox = data.Target.hj80();
      var sourcePorts = data.Oj7z();
      var targetPorts = data.rjkA();
      IList<object> ports1 = (sourcePorts != null) ? new Lqf3(sourcePorts) : null;
      IList<object> ports2 = (targetPorts != null) ? new Lqf3(targetPorts) : null;
      BA8j portHandler1 = data.ljkR() ? data.Hjkq().a((rAp6) data.Xj78.tYlv()) : null;
      BA8j portHandler2 = data.FjkG() ? data.Hjkq().a((rAp6) data.Target.tYlv()) : null;
      Initialize(ports1, ports2, portHandler1, portHandler2);
    }
    /// <summary>
    /// The arrays must exist before SetPorts writes them, and InitializeCandidates reads
    /// allowedPorts and portHandlers, so these steps cannot be reordered.
    /// </summary>
    void Initialize(IList<object> sourcePorts, IList<object> targetPorts, BA8j sourcePortHandler,
                    BA8j targetPortHandler) {
      this.candidatePorts = new IList<object>[2];
      this.allowedPorts = new IList<object>[2];
      this.midPorts = new IList<object>[2];
      this.portHandlers = new BA8j[2];
      SetPorts(sourcePorts, sourcePortHandler, true);
      SetPorts(targetPorts, targetPortHandler, false);
      InitializeCandidates();
      InitializeMidCaches();
    }
    /// <summary>
    /// When the option supplies an end point setting, its desired port is appended to the option's
    /// ports, or to a new one-element list if there were none; with neither, the result is null.
    /// </summary>
    IList<object> GetPorts(zaldaNia.Algorithms.Edge e, eAsJ option, bool source) {
      var ports = option.a(e, source);
      IList<object> list = ports != null ? new Lqf3(ports) : null;
      Jlly endPointSetting = option.b(e, source);
      if (endPointSetting != null) {
        LllN desiredPort = GetDesiredPort(endPointSetting, e, source);
        if (list != null) {
          list.Add(desiredPort);
        } else {
          list = new Lqf3(1);
          list.Add(desiredPort);
        }
      }
      return list;
    }
    /// <summary>
    /// There are three cases: no values, which takes handler.a() or null; values but no handler,
    /// which keeps the values as given; and both, where the values are passed through mqf8.a
    /// together with handler.b() before being stored.
    /// </summary>
    void SetPorts(IList<object> values, BA8j handler, bool source) {
      int index = source ? 0 : 1;
      portHandlers[index] = handler;
      bool empty = values == null || mqf8.b<object>(values);
      IList<object> list;
      if (empty) {
        list = handler != null ? handler.a() : null;
      } else if (handler == null) {
        list = values;
      } else {
        IList<object> portCandidates = handler.b();
        mqf8.a<object>(values, portCandidates);
        list = values;
      }
      allowedPorts[index] = list;
    }
    /// <summary>
    /// The direction is byte.MaxValue when vjIS holds, and otherwise the value of BjIn cast through
    /// sbyte. When VjIt holds, the port also gets a fixed location: the graph's source point for
    /// the edge when source is true, its target point when it is false.
    /// </summary>
    LllN GetDesiredPort(Jlly customize, zaldaNia.Algorithms.Edge e, bool source) {
      int num;
      if (customize.vjIS()) {
        num = byte.MaxValue;
      } else {
        num = (sbyte) customize.BjIn();
      }
      int direction = num;
      fhpl location;
      if (customize.VjIt()) {
        LqyC graph = (LqyC) e.Graph;
        location = source ? graph.Fja2(e) : graph.Wjab(e);
        return LllN.nllc(location.X, location.Y, (lqzF) direction, 0d);
      }
      return LllN.Cll7((lqzF) direction);
    }
    /// <summary>
    /// For each side with allowed ports, copies them into the candidates, passes them with the
    /// handler's b() list through mqf8.a, and keeps the XjIk ports as midPorts. A side without
    /// allowed ports gets Eqfc.sqfd for both lists.
    /// </summary>
    public virtual void InitializeCandidates() {
      if (allowedPorts[0] != null) {
        this.candidatePorts[0] = new Lqf3(allowedPorts[0]);
        if (portHandlers[0] != null) {
          mqf8.a<object>(candidatePorts[0], portHandlers[0].b());
        }
        midPorts[0] = GetRefinedPorts(candidatePorts[0]);
      } else {
        candidatePorts[0] = Eqfc.sqfd;
        midPorts[0] = Eqfc.sqfd;
      }
      if (allowedPorts[1] != null) {
        this.candidatePorts[1] = new Lqf3(allowedPorts[1]);
        if (portHandlers[1] != null) {
          mqf8.a<object>(candidatePorts[1], portHandlers[1].b());
        }
        midPorts[1] = GetRefinedPorts(candidatePorts[1]);
        RefineDistances(candidatePorts[1]);
      } else {
        candidatePorts[1] = Eqfc.sqfd;
        midPorts[1] = Eqfc.sqfd;
      }
    }
    /// <summary>
    /// The first pass finds the smallest EjIW value and the second stores each port's excess over
    /// it; values 3, 5 and 8 give penalties 0, 2 and 5. With no ports, nothing is stored.
    /// </summary>
    void RefineDistances(IList<object> ports) {
      penalties = uhOT.ehOg();
      double minimum = double.MaxValue;
      IIterator enumerator = mqf8.c<object>(ports);
      while (enumerator.HasNext()) {
        LllN port = (LllN) enumerator.Next();
        double distanceToSource = port.EjIW();
        if (distanceToSource < minimum) {
          minimum = distanceToSource;
        }
      }
      enumerator = mqf8.c<object>(ports);
      while (enumerator.HasNext()) {
        LllN port = (LllN) enumerator.Next();
        penalties.SetDouble(port, port.EjIW() - minimum);
      }
    }
    public virtual double GetColumnRowPenalty(LllN port) {
      return penalties.GetDouble(port);
    }
    /// <summary>
    /// Keeps only ports whose XjIk is true; a null input yields Eqfc.sqfd instead of a new list.
    /// </summary>
    public virtual IList<object> GetRefinedPorts(IList<object> ports) {
      if (ports != null) {
        IList<object> list = new Lqf3(ports.Count);
        for (IIterator enumerator = mqf8.c<object>(ports); enumerator.HasNext(); ) {
          LllN port = (LllN) enumerator.Next();
          if (port.XjIk) {
            list.Add(port);
          }
        }
        return list;
      }
      return Eqfc.sqfd;
    }
    /// <summary>
    /// For a target query, from and to are swapped so that the queried end is always the first
    /// argument of AreAligned. The result list is created only once a port matches; if none match,
    /// the method returns Eqfc.sqfd.
    /// </summary>
    public virtual IList<object> GetMatchingPorts(IList<object> ports, wlMu originalSource,
                                                  wlMu originalTarget, bool source) {
      if (ports != null && !mqf8.b<object>(ports)) {
        IList<object> list = null;
        for (IIterator enumerator = mqf8.c<object>(ports); enumerator.HasNext(); ) {
          var port = (LllN) enumerator.Next();
          wlMu from = source ? originalSource : originalTarget;
          wlMu to = source ? originalTarget : originalSource;
          if (AreAligned(from, to, port)) {
            if (list == null) {
              list = new Lqf3(5);
            }
            list.Add(port);
          }
        }
        if (list != null) {
          return list;
        }
      }
      return Eqfc.sqfd;
    }
    /// <summary>
    /// The source end uses the path's first two points and the target end its last two, so the path
    /// needs at least two points.
    /// </summary>
    public virtual IList<object> GetMatchingPorts(zaldaNia.Layout.Router.Polyline.Path path, bool source) {
      var count = path.bjxM();
      var refPoint0 = path.nYlK(source ? 0 : count - 2);
      var refPoint1 = path.nYlK(source ? 1 : count - 1);
      return GetMatchingPorts(refPoint0.HYAt, refPoint1.HYAt, refPoint1.PYA8(), source);
    }
    /// <summary>
    /// A null candidate list gives Eqfc.sqfd, and when mqf8.b holds for the candidates, the
    /// candidate list itself is returned unfiltered.
    /// </summary>
    public virtual IList<object> GetMatchingPorts(wlMu originalSource, wlMu originalTarget, QlMh compass,
                                                  bool source) {
      int index = source ? 0 : 1;
      if (candidatePorts[index] == null) {
        return Eqfc.sqfd;
      }
      if (mqf8.b<object>(candidatePorts[index])) {
        return candidatePorts[index];
      }
      IList<object> matching = GetMatchingPorts(candidatePorts[index], originalSource, originalTarget, source);
      if (mqf8.b<object>(matching)) {
        return Eqfc.sqfd;
      }
      IList<object> result = new Lqf3(matching.Count);
      vliw range = compass.wYlE;
      for (IIterator enumerator = mqf8.c<object>(matching); enumerator.HasNext(); ) {
        LllN port = (LllN) enumerator.Next();
        // Ports without XjIk pass whenever they are aligned; only mid ports are checked against
        // the coordinate range below.
        if (!port.XjIk) {
          result.Add(port);
          continue;
        }
        fhpl location = GetMidPortLocation(port, source);
        // CYV2 chooses the axis: Y when it holds, X otherwise.
        double coordinate = compass.CYV2 ? location.Y : location.X;
        vAxE nodeBox = source ? sourceBox : targetBox;
        // A mid port whose offset lies beyond the node's half size is accepted only if its
        // location falls inside the rectangle of the original end.
        if (IsOutsideNode(port.Qjx2(), port.VjIx(), nodeBox)) {
          wlMu end = source ? originalSource : originalTarget;
          if (!end.hj80().SjbO(location.X, location.Y)) {
            continue;
          }
        }
        if (range.SjbO(coordinate)) {
          result.Add(port);
        }
      }
      return Eqfc.a(result);
    }
    /// <summary>
    /// Returns true when the side has no candidate list or mqf8.b holds for it.
    /// </summary>
    internal virtual bool HasPortsInDirection(QlMh compass, bool source) {
      int index = source ? 0 : 1;
      if (candidatePorts[index] != null) {
        if (mqf8.b<object>(candidatePorts[index])) {
          return true;
        }
        vAxE nodeBox = source ? this.sourceBox : this.targetBox;
        lqzF? direction = null;
        vliw otherRange;
        // The tolerance is 1e-06. With NjDB = 10, a node at Y = 10 with height 5 lies below the
        // line and gives North; a node spanning Y 5 to 15 gets no direction, so the method returns
        // false.
        if (!compass.CYV2) {
          otherRange = new vliw(nodeBox.X, nodeBox.X + nodeBox.Width);
          if (nodeBox.Y >= compass.NjDB - 1e-06) {
            direction = lqzF.North;
          } else if (nodeBox.Y + nodeBox.Height <= compass.NjDB + 1e-06) {
            direction = lqzF.South;
          }
        } else {
          otherRange = new vliw(nodeBox.Y, nodeBox.Y + nodeBox.Height);
          if (nodeBox.X >= compass.NjDB - 1e-06) {
            direction = lqzF.West;
          } else if (nodeBox.X + nodeBox.Width <= compass.NjDB + 1e-06) {
            direction = lqzF.East;
          }
        }
        if (direction == null) {
          return false;
        }
        IIterator e = mqf8.c<object>(candidatePorts[index]);
        while (e.HasNext()) {
          LllN port = (LllN) e.Next();
          // Only ports for which WjIM accepts the direction are considered. Non-mid ports pass if
          // the compass range and the node's extent satisfy vjxN with 1; mid ports pass if their
          // own coordinate is in the range.
          if (!port.WjIM(direction.Value)) continue;
          if (!port.XjIk) {
            if (compass.wYlE.vjxN(otherRange, 1d)) {
              return true;
            }
          } else {
            fhpl portLocation = GetMidPortLocation(port, source);
            double otherCoordinate = compass.CYV2 ? portLocation.Y : portLocation.X;
            if (compass.wYlE.SjbO(otherCoordinate)) {
              return true;
            }
          }
        }
        return false;
      }
      return true;
    }
    /// <summary>
    /// The offsets are relative to the node center. For a width of 20 the half width is 10, so an x
    /// of 10.5 is outside and an x of 10 is inside.
    /// </summary>
    bool IsOutsideNode(double x, double y, vAxE nodeRect) {
      double num = nodeRect.Width * 0.5;
      double num2 = nodeRect.Height * 0.5;
      return Math.Abs(x) > num + 1e-06 || Math.Abs(y) > num2 + 1e-06;
    }
    void InitializeMidCaches() {
      IList<object> list = midPorts[0];
      IList<object> list2 = midPorts[1];
      if (list != null) {
        sourceMidLocations = new Bqwq(list.Count);
        for (IIterator enumerator = mqf8.c<object>(list); enumerator.HasNext(); ) {
          var port = (LllN) enumerator.Next();
          fhpl location = GetLocation(port, sourceBox);
          sourceMidLocations[port] = location;
        }
      }
      if (list2 != null) {
        targetMidLocations = new Bqwq(list2.Count);
        for (IIterator enumerator = mqf8.c<object>(list2); enumerator.HasNext(); ) {
          var port = (LllN) enumerator.Next();
          fhpl location2 = GetLocation(port, targetBox);
          targetMidLocations[port] = location2;
        }
      }
    }
    /// <summary>
    /// Returns null when the cache for the requested side has not been built.
    /// </summary>
    public virtual fhpl GetMidPortLocation(LllN pa, bool source) {
      if (sourceMidLocations != null && source) {
        return (fhpl) sourceMidLocations[pa];
      }
      if (targetMidLocations != null && !source) {
        return (fhpl) targetMidLocations[pa];
      }
      else {
        return null;
      }
    }
    /// <summary>
    /// Does nothing when the port list is empty or the side has no handler. Otherwise, the first
    /// XjIk port accepted by handler.b(id) is applied to the path, then the first accepted non-mid
    /// port.
    /// </summary>
    public virtual void ShortenPreferredMidSegments(zaldaNia.Layout.Router.Polyline.Path path,
                                                    IList<object> ports, bool source) {
      if (mqf8.b<object>(ports)) {
        return;
      }
      int index = !source ? 1 : 0;
      var portHandler = portHandlers[index];
      if (portHandler != null) {
        Lqf3 centerPorts = new Lqf3();
        Lqf3 otherPorts = new Lqf3();
        for (IIterator enumerator = mqf8.c<object>(ports); enumerator.HasNext(); ) {
          LllN id = (LllN) enumerator.Next();
          if (!id.XjIk) {
            otherPorts.Add(id);
          } else {
            centerPorts.Add(id);
          }
        }
        for (IIterator enumerator = centerPorts.ri(); enumerator.HasNext(); ) {
          LllN id = (LllN) enumerator.Next();
          if (portHandler.b(id)) {
            portHandler.b(path, id);
            return;
          }
        }
        for (IIterator enumerator = otherPorts.ri(); enumerator.HasNext(); ) {
          LllN id = (LllN) enumerator.Next();
          if (portHandler.b(id)) {
            portHandler.b(path, id);
            return;
          }
        }
        // When no port is accepted, the first mid port is applied; if centerPorts.rr() holds, the
        // first other port is used instead.
        LllN fallback = (LllN) (centerPorts.rr() ? otherPorts[0] : centerPorts[0]);
        portHandler.b(path, fallback);
      }
    }
    /// <summary>
    /// Compares the coordinates that must meet on the port's side within 1e-06. North compares the
    /// source's ojsB with the target's sjsb; any direction other than the four listed counts as
    /// aligned.
    /// </summary>
    static bool AreAligned(wlMu source, wlMu target, LllN port) {
      if (port.WjI7() == lqzF.North) return Math.Abs(source.ojsB() - target.sjsb()) < 1e-06;
      if (port.WjI7() == lqzF.South) return Math.Abs(source.sjsb() - target.ojsB()) < 1e-06;
      if (port.WjI7() == lqzF.East) return Math.Abs(source.rjse() - target.Ajs6()) < 1e-06;
      if (port.WjI7() == lqzF.West) return Math.Abs(source.Ajs6() - target.rjse()) < 1e-06;
      return true;
    }
    /// <summary>
    /// The location is the node center plus the port offset; a box with X = 0 and width 40 and an
    /// offset of 5 gives x = 25.
    /// </summary>
    static fhpl GetLocation(LllN port, vAxE nodeRect) {
      double x = nodeRect.X + nodeRect.Width / 2.0 + port.Qjx2();
      double y = nodeRect.Y + nodeRect.Height / 2.0 + port.VjIx();
      return new fhpl(x, y);
    }
  }
}
