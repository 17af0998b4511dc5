/*
 * Maps a port candidate from the master graph into view. The owner is mapped with view.G3Ez, and
 * an existing port with view.q0CT. When the candidate has no port yet, y04N and c04J ask the
 * wrapped candidate to act under a Q3B3 context and then map the result back.
 */
using System;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;

namespace zxGs {
  /// <summary>
  /// Adapts representative port candidates to return slave port candidates instead.
  /// </summary>
  internal sealed class c3BW : exsO {
    private readonly e3E1 view;
    private readonly exsO wrapped;
    private readonly INode owner;
    /// <summary>
    /// Not readonly, because c04J stores the port it resolves.
    /// </summary>
    private YxZ2 port;

    public c3BW(e3E1 view, exsO candidate) {
      this.view = view;
      INode mappedOwner;
      view.G3Ez((INode) candidate.Owner, out mappedOwner);
      owner = mappedOwner;
      wrapped = candidate;
      port = candidate.O042 != null ? view.q0CT<YxZ2>(candidate.O042) : null;
    }

    object exsO.g04I {
      get {
        return wrapped.g04I;
      }
    }

    HxFy exsO.I04v() {
      return wrapped.I04v();
    }

    exsO exsO.y04N(ex9E context, PointD location) {
      if (port != null) return this;
      // The point is converted by P3BP before the wrapped candidate creates a new candidate, and
      // that new candidate is wrapped again.
      PointD mappedLocation = P3BP(owner, location, wrapped);
      exsO created = wrapped.y04N(new Q3B3(view, context), mappedLocation);
      return new c3BW(view, created);
    }

    fxZm exsO.m0yL {
      get {
        return wrapped.m0yL;
      }
    }

    /// <summary>
    /// When the two layouts differ according to mxor.cxoI, the point is turned into a
    /// FreeNodePortLocationModel parameter on node, and that parameter is resolved on the
    /// candidate's owner. Equal layouts return the location unchanged.
    /// </summary>
    internal static PointD P3BP(INode node, PointD location, exsO candidate) {
      if (mxor.cxoI(node.Layout) != mxor.cxoI(((INode) candidate.Owner).Layout)) {
        fxZm parameter = FreeNodePortLocationModel.Instance.CreateParameter(node, location);
        return Xx6i.yxvw(new p3BL(candidate.Owner, parameter));
      }
      return location;
    }

    public Lx9w Owner {
      get {
        return owner;
      }
    }

    YxZ2 exsO.B04H() {
      return port;
    }

    YxZ2 exsO.c04J(ex9E context) {
      YxZ2 masterPort = wrapped.c04J(new Q3B3(view, context));
      YxZ2 viewPort = view.q0CT<YxZ2>(masterPort);
      // If the master port has no counterpart in the view, this throws, and port keeps its earlier
      // value.
      if (viewPort == null) throw new NotSupportedException("Could not map master port to representative.");
      return port = viewPort;
    }

    /// <summary>
    /// Context that wraps another context and resolves the graph lookups against the master graph.
    /// </summary>
    internal sealed class Q3B3 : ex9E, rxOl, VxaX {
      private readonly e3E1 view;
      private readonly ex9E wrapped;

      public Q3B3(e3E1 view, ex9E wrapped) {
        this.view = view;
        this.wrapped = wrapped;
      }

      double ex9E.B0Zl {
        get {
          return wrapped.B0Zl;
        }
      }

      double ex9E.R0Zr {
        get {
          return wrapped.R0Zr;
        }
      }

      /// <summary>
      /// ox6I and nxtG come from view.N0CQ().Q3g8, o3Ps and U3Bf are hidden by returning null, and
      /// any other type falls through to the wrapped context.
      /// </summary>
      public object Lookup(Type type) {
        if (type == typeof(ox6I)) {
          return view.N0CQ().Q3g8;
        } else if (type == typeof(o3Ps)) {
          return null;
        } else if (type == typeof(nxtG)) {
          return view.N0CQ().Q3g8.Lookup(type);
        } else if (type == typeof(U3Bf)) {
          return null;
        }
        return wrapped.Lookup(type);
      }

      CanvasControl ex9E.Q0Zo {
        get {
          return wrapped.Q0Zo;
        }
      }

      qx6N ex9E.C0yJ {
        get {
          return wrapped.C0yJ;
        }
      }
    }
  }
}
