/*
 * Writes and reads folding view state in GraphML, and supplies the event arguments, renderers and
 * markup types that this work uses. On write, the handlers for node view state and port view state
 * each open a ViewState element and put their data in it as keyed ReferenceEntryData entries.
 * ExpandedHandler writes a single boolean for each node. On read, PortViewStateReader records the
 * document version from the element and returns the first keyed child that resolves to a port. It
 * then either restores that port's state onto the master port or stores it in a lookup under
 * "PortViewState". FolderNodeStateExtension carries the layout, labels and style of a node, and on
 * read it drops whichever of these the parser context's ignore flags exclude.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.GraphML;
using zxGs;

namespace zxGs
{
  /// <summary>
  /// An XML name together with a string value.
  /// </summary>
  public class XmlNameValuePair
  {
    /// <summary>
    /// Both values are kept exactly as passed, and the private setters stop outside code from
    /// changing the pair later.
    /// </summary>
    public XmlNameValuePair([Fxfb] XName name, [Fxfb] string value)
    {
      Name = name;
      Value = value;
    }

    /// <summary>
    /// Gets the XML name.
    /// </summary>
    [Fxfb]
    public XName Name { get; private set; }

    /// <summary>
    /// Gets the value.
    /// </summary>
    [Fxfb]
    public string Value { get; private set; }
  }

  /// <summary>
  /// Event arguments that are fired when a GraphML element was parsed.
  /// </summary>
  public class GraphMLElementParsedEventArgs : EventArgs
  {
    public GraphMLElementParsedEventArgs([Fxfb] YxaD context, [CanBeNull] XElement element)
    {
      Context = context;
      Element = element;
    }

    /// <summary>
    /// Gets the context of the GraphML parser.
    /// </summary>
    [Fxfb]
    public YxaD Context { get; private set; }

    /// <summary>
    /// Gets the <see cref="System.Xml.Linq.XElement"/> or null.
    /// </summary>
    [CanBeNull]
    public XElement Element { get; private set; }
  }

  /// <summary>
  /// Event arguments that collect the handlers for a key scope.
  /// </summary>
  public sealed class HandlersQueryEventArgs : EventArgs
  {
    /// <summary>
    /// Each instance starts with its own empty list. AddHandler is the only way to add to it, and
    /// Handlers exposes it for reading.
    /// </summary>
    private readonly IList<w3DD> handlers;

    public HandlersQueryEventArgs([Fxfb] exai context, S3Di scope)
    {
      Context = context;
      Scope = scope;
      handlers = new List<w3DD>();
    }

    /// <summary>
    /// Gets the scope of the key.
    /// </summary>
    public S3Di Scope { get; }

    /// <summary>
    /// Adds a handler.
    /// </summary>
    /// <param name="handler">The handler to add.</param>
    public void AddHandler([Fxfb] w3DD handler)
    {
      // Nothing stops duplicates here. Adding the same handler twice lists it twice, in the order
      // it was added.
      handlers.Add(handler);
    }

    /// <summary>
    /// Gets the added handlers.
    /// </summary>
    [Fxfb]
    public IEnumerable<w3DD> Handlers => handlers;

    /// <summary>
    /// Gets the context.
    /// </summary>
    [Fxfb]
    public exai Context { get; }
  }

  /// <summary>
  /// A binding class for writing node view states (layout, labels and style).
  /// </summary>
  internal class FolderNodeStateHandler : O3Da<INode, IDictionary<string, N3SU>>
  {
    /// <summary>
    /// Unlike ExpandedHandler, this handler sets L3Dq to false and has no early priority.
    /// </summary>
    public FolderNodeStateHandler() : base(S3Di.Node, "NodeViewState", z3D6.Complex)
    {
      L3Dq = false;
      k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/folding/1.1/NodeViewState");
    }

    /// <summary>
    /// Returns false only when there is a current node, a W3xJ state is available and
    /// state.N0Cs(node) holds. These are the same conditions under which GetValue returns a
    /// non-empty dictionary. In every other case it returns true.
    /// </summary>
    public override bool D0NG(exai context)
    {
      INode node = context.GetCurrent<INode>();
      if (node != null)
      {
        if (c3pq.u3pN(context) is W3xJ state)
        {
          return !state.N0Cs(node);
        }
      }

      return true;
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    protected override void WriteValueCore(exai context, IDictionary<string, N3SU> states)
    {
      // An empty dictionary writes nothing at all, not even the ViewState wrapper.
      if (states.Count > 0)
      {
        // Opens the wrapper element. The Y0ye call after the loop closes it, so each entry below
        // ends up nested inside ViewState.
        context.o0Lm.N0y3("ViewState", "http://www.zaldania.com/xml/jalsatro-common/3.0");

        foreach (var e in states)
        {
          var stateInfo = e.Value;
          var data = new FolderNodeStateExtension();
          // Each ignore flag is tested against a single bit. For example, if the Gxf5 value
          // includes Node alongside other types, the mask equals Node and the written layout
          // becomes RectD.Empty.
          bool ignoreLayout = (context.i0Ln<GraphItemTypes>(kxfZ.Gxf5) & GraphItemTypes.Node) == GraphItemTypes.Node;

          var layout = stateInfo.Layout;
          data.Layout = ignoreLayout ? RectD.Empty : mxor.cxoI(layout);

          bool ignoreStyle = (context.i0Ln<GraphItemTypes>(kxfZ.gxfr) & GraphItemTypes.Node) == GraphItemTypes.Node;
          data.Style = ignoreStyle ? null : stateInfo.O3Sp;

          var node = context.GetCurrent<INode>();
          if (node != null)
          {
            // The style is cleared when it equals, by ==, the node's current style, so that only a
            // differing style is written. If ignoreStyle already set Style to null, the result
            // stays null.
            if (stateInfo.O3Sp == node.Style)
            {
              data.Style = null;
            }
          }

          // Labels are gated by the NodeLabel bit, not by the Node bit that layout and style use.
          bool ignoreLabels = (context.i0Ln<GraphItemTypes>(kxfZ.Mxfo) & GraphItemTypes.NodeLabel) == GraphItemTypes.NodeLabel;
          if (!ignoreLabels)
          {
            // The Yxys() result of each label unit is appended in its original order.
            foreach (var unit in stateInfo.r0q0)
            {
              data.Labels.Add(unit.Yxys());
            }
          }
          // Each dictionary entry becomes one reference entry inside ViewState, identified by its
          // dictionary key.
          r3Dk.R3DA<ReferenceEntryData>(context, new ReferenceEntryData(e.Key, data));
        }

        context.o0Lm.Y0ye();
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    protected override IDictionary<string, N3SU> GetValue(exai context, INode node)
    {
      W3xJ state = c3pq.u3pN(context);
      if (state == null)
      {
        return null;
      }

      var info = new Dictionary<string, N3SU>();
      if (state.N0Cs(node))
      {
        var nodeData = state.j0CF(node);
        var key = "c|" + c3pq.F3pI(state.A3g0());
        info.Add(key, nodeData);
      }
      return info;
    }
  }

  /// <summary>
  /// A binding class to write the expansion state of nodes.
  /// </summary>
  internal class ExpandedHandler : O3Da<INode, bool>
  {
    /// <summary>
    /// Sets X3Dr and L3Dq to true and requests the early priority through V3D9.
    /// </summary>
    public ExpandedHandler() : base(S3Di.Node, "Expanded", z3D6.Boolean)
    {
      X3Dr = true;
      L3Dq = true;
      V3D9(f3Dm.Early);
      k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/folding/Expanded");
    }

    /// <summary>
    /// Reports the node's expansion state when both the current node and the o3Ps service exist,
    /// and true otherwise.
    /// </summary>
    public override bool D0NG(exai context)
    {
      INode node = context.GetCurrent<INode>();
      if (node != null)
      {
        if (context.i0Ln<o3Ps>(c3pq.c3p6) is { } expanded)
        {
          return expanded.IsExpanded(node);
        }
      }
      return true;
    }

    protected override void WriteValueCore(exai context, bool value)
    {
      // XmlConvert writes the lowercase XML forms "true" or "false".
      context.o0Lm.C0yG(XmlConvert.ToString(value));
    }

    protected override bool GetValue(exai context, INode node)
    {
      // Reads the node from the context instead of the node argument, following the same logic as
      // D0NG.
      INode current = context.GetCurrent<INode>();
      if (current != null)
      {
        if (context.i0Ln<o3Ps>(c3pq.c3p6) is { } expanded)
        {
          return expanded.IsExpanded(current);
        }
      }
      return true;
    }
  }

  /// <summary>
  /// A binding class for writing the view state of a <see cref="YxZ2"/> whose owner is a node.
  /// </summary>
  internal class PortViewStateHandler : O3Da<YxZ2, SxZH>
  {
    public PortViewStateHandler() : base(S3Di.Port, "PortViewState", z3D6.Complex)
    {
      L3Dq = false;
      k3Dd("http://www.zaldania.com/xml/jalsatro-common/2.0/folding/1.1/PortViewState");
    }

    /// <summary>
    /// Only ports owned by a node are checked. Any other owner, or a missing port or state, yields
    /// true.
    /// </summary>
    public override bool D0NG(exai context)
    {
      YxZ2 port = context.GetCurrent<YxZ2>();
      if (port != null)
      {
        if (port.Owner is INode)
        {
          if (c3pq.u3pN(context) is W3xJ state)
          {
            return !state.N0Cs((INode)port.Owner);
          }
        }
      }

      return true;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    protected override void WriteValueCore(exai context, SxZH state)
    {
      // A null state, which GetValue returns when the owner has no W3xJ entry, writes nothing.
      if (state != null)
      {
        context.o0Lm.N0y3("ViewState", "http://www.zaldania.com/xml/jalsatro-common/3.0");
        W3xJ sstate = c3pq.u3pN(context);
        // Builds the key the same way FolderNodeStateHandler does, so node and port entries share
        // the "c|" key scheme.
        string key = "c|" + c3pq.F3pI(sstate.A3g0());

        var o2 = state.H0yo();

        YxZ2 port = context.GetCurrent<YxZ2>();
        if (port != null)
        {
          // When v3D8 returns null, a fresh p3BL stands in with the KxZn.NxZh parameter, the
          // AxyV.Exyg tag and the GxZY.OxZt style. RestoreViewState treats exactly that parameter
          // and style as placeholders.
          o2 = D3Dj.v3D8(o2, port);
          if (o2 == null)
          {
            o2 = new p3BL(new S3Co(), KxZn.NxZh) { Tag = AxyV.Exyg, Style = GxZY.OxZt };
          }
        }
        r3Dk.R3DA<ReferenceEntryData>(context, new ReferenceEntryData(key, o2));
        context.o0Lm.Y0ye();
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    protected override SxZH GetValue(exai context, YxZ2 port)
    {
      // The owner is cast to INode without a check. The result is null, so nothing is written,
      // unless the state holds data for that owner.
      W3xJ state = c3pq.u3pN(context);
      INode owner = (INode)port.Owner;
      if (state != null && state.N0Cs(owner))
      {
        N3SU nodeData = state.j0CF(owner);
        return nodeData.k3Sv(port);
      }

      return null;
    }
  }

  /// <summary>
  /// Event arguments that are fired when a GraphML key definition was parsed.
  /// </summary>
  public sealed class GraphMLKeysParsedEventArgs : EventArgs
  {
    /// <summary>
    /// This is the caller's list itself, so each registration appends straight into the parser's
    /// collection.
    /// </summary>
    private readonly IList<H3XI> handlers;

    public GraphMLKeysParsedEventArgs([Fxfb] YxaD context, [Fxfb] XElement keyDefinition, [Fxfb] IList<H3XI> handlers)
    {
      Context = context;
      KeyDefinition = keyDefinition;
      this.handlers = handlers;
    }

    /// <summary>
    /// Registers a handler for the key and marks the key as handled.
    /// </summary>
    /// <param name="handler">The instance implementing the handler.</param>
    public void RegisterParserEventHandler([Fxfb] H3XI handler)
    {
      // Each registration marks the key handled. Only the public setter can turn the flag back
      // off.
      Handled = true;
      handlers.Add(handler);
    }

    /// <summary>
    /// Gets the node in the GraphML document that describes the key in question.
    /// </summary>
    [Fxfb]
    public XElement KeyDefinition { get; private set; }

    /// <summary>
    /// Gets or sets whether a handler has been registered for the key.
    /// </summary>
    public bool Handled { get; set; }

    /// <summary>
    /// Gets the context of the GraphML parser.
    /// </summary>
    [Fxfb]
    public YxaD Context { get; private set; }

    /// <summary>
    /// Gets the registered handlers.
    /// </summary>
    [Fxfb]
    public IEnumerable<H3XI> Handlers => handlers;
  }

  /// <summary>
  /// A binding class that reads port view states and restores them to the master ports.
  /// </summary>
  internal class PortViewStateReader : M3pP<YxZ2, YxZ2>
  {
    /// <summary>
    /// Set on each y0NV call before it hands over to the base. RestoreViewState compares it with
    /// "1.0" to pick the behaviour for older documents.
    /// </summary>
    private string version;

    public PortViewStateReader() : base(P3pr.Early)
    {
    }

    public override void y0NV(YxaD context, XElement element)
    {
      version = c3pq.L3pU(element);
      base.y0NV(context, element);
    }

    protected virtual void RestoreViewState(W3xJ state, YxZ2 masterPort, YxZ2 viewPort)
    {
      N3SU nodeState = state.j0CF((INode)masterPort.Owner);
      SxZH portState = nodeState.k3Sv(masterPort);
      fxZm parameter = viewPort.m0yL;
      CxFo model = parameter.D0L6;
      const string legacyVersion = "1.0";
      // When the parameter is the placeholder or uses the YxZF model, newer versions copy the
      // master port's parameter. Version "1.0" leaves the stored parameter unchanged.
      if (parameter == KxZn.NxZh || model == KxZn.YxZF)
      {
        if (version != legacyVersion)
        {
          portState.m0yL = masterPort.m0yL;
        }
      }
      else if (model == LocationModel.Instance && parameter is LocationModel.LocationParameter locationParameter)
      {
        // Converts a parameter from the legacy LocationModel into a free node port parameter,
        // using nodeState.k3S2() and the stored absolute location.
        parameter = FreeNodePortLocationModel.Instance.CreateParameter(nodeState.k3S2(), locationParameter.Location);
        portState.m0yL = parameter;
      }
      else
      {
        portState.m0yL = parameter;
      }

      // A real view style always wins. With the placeholder style, newer versions copy the master
      // style, while version "1.0" leaves portState.wSUZ untouched.
      if (viewPort.Style != GxZY.OxZt)
      {
        portState.wSUZ = viewPort.Style;
      }
      else if (version != legacyVersion)
      {
        portState.wSUZ = masterPort.Style;
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    protected override YxZ2 ParseDataCore(YxaD context, XObject domNode)
    {
      if (a3pt.d(domNode as XElement) == 0)
      {
        return null;
      }

      // The reader expects a ViewState element with children. Any other shape returns null before
      // the loop runs.
      XObject child = a3pt.A3Xe(domNode as XElement);
      if (a3pt.B3XS(child as XElement) != "ViewState" || a3pt.d(child as XElement) == 0)
      {
        return null;
      }
      foreach (XNode node in a3pt.e(child as XElement))
      {
        string key = null;
        XObject value = null;
        // The Key attribute is looked up in three namespaces in a fixed order, and the first match
        // is used.
        XAttribute keyAttr = a3pt.k3XM(node as XElement, "Key", "http://www.zaldania.com/xml/jalsatro-common/markup/3.0")
                             ?? a3pt.k3XM(node as XElement, "Key", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0")
                             ?? a3pt.k3XM(node as XElement, "Key", "http://schemas.microsoft.com/winfx/2006/xaml");

        if (keyAttr != null)
        {
          key = keyAttr.Value;
          // A GraphMLReference wrapper in either common namespace is unwrapped with the same A3Xe
          // call used to reach ViewState. Any other keyed element is resolved directly.
          if (node is XElement el && a3pt.B3XS(el) == "GraphMLReference"
              && (a3pt.y3pu(el) == "http://www.zaldania.com/xml/jalsatro-common/3.0" ||
                  a3pt.y3pu(el) == "http://www.zaldania.com/xml/jalsatro-common/2.0"))
          {
            value = a3pt.A3Xe(el);
          }
          else
          {
            value = node;
          }
        }

        // The key is only tested for null. Children without a Key are skipped, and the first child
        // that resolves to a non-null port is returned while the rest are ignored.
        if (key != null && value != null)
        {
          YxZ2 port = c3XZ.b3Xl<YxZ2>(context, value);
          if (port != null)
          {
            return port;
          }
        }
      }

      return null;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    protected override void SetValue(YxaD context, YxZ2 masterPort, YxZ2 data)
    {
      // Null data is ignored. With a master port, the state is restored at once. Without one, the
      // port is kept in the M3Xo lookup under "PortViewState", replacing any earlier value.
      if (data != null)
      {
        if (masterPort != null)
        {
          RestoreViewState(J3pm.W3ps(context), masterPort, data);
          return;
        }
        PxaH.ixa1<M3Xo>(context)["PortViewState"] = data;
      }
    }

    /// <summary>
    /// Only legacy parameters read from documents use this model. Lookup returns null for every
    /// type, and CreateParameter ignores its owner.
    /// </summary>
    internal sealed class LocationModel : CxFo, VxaX
    {
      internal static readonly CxFo Instance = new LocationModel();

      private LocationModel()
      {
      }

      public object Lookup(Type type)
      {
        return null;
      }

      public PointD GetLocation(YxZ2 port, fxZm parameter)
      {
        // The cast throws InvalidCastException if a parameter from another model is passed in.
        return ((LocationParameter)parameter).Location;
      }

      public fxZm CreateParameter(Lx9w owner, PointD location)
      {
        return new LocationParameter(location);
      }

      public VxaX GetContext(YxZ2 port, fxZm parameter)
      {
        return hx8r.ix82;
      }

      /// <summary>
      /// A parameter that stores the location of a port.
      /// </summary>
      internal sealed class LocationParameter : fxZm, ICloneable
      {
        internal PointD Location = PointD.Origin;

        public LocationParameter(PointD location)
        {
          Location = location;
        }

        /// <summary>
        /// Returns this same instance instead of a copy, so any clone shares the Location field.
        /// </summary>
        public object Clone()
        {
          return this;
        }

        public CxFo D0L6 => LocationModel.Instance;

        /// <summary>
        /// Accepts every owner.
        /// </summary>
        public bool S0L2(Lx9w owner)
        {
          return true;
        }
      }
    }
  }

  /// <summary>
  /// Converter that converts any string to a fixed placeholder value.
  /// Conversion to other types is not supported.
  /// </summary>
  internal class PlaceholderValueConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return false;
    }

    /// <summary>
    /// Ignores the input and always returns AxyV.Exyg, the same tag that the port state writer
    /// gives its fallback port.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      return AxyV.Exyg;
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Every target type fails, which matches CanConvertTo always returning false.
      throw new NotSupportedException();
    }
  }
}

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// A node style renderer that renders nothing.
  /// </summary>
  [GraphMLAttribute(XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [SingletonSerialization]
  public sealed class VoidNodeStyleRenderer : Nxna
  {
    /// <summary>
    /// The private constructor makes this field the only instance. SingletonSerialization and the
    /// GraphML name let serialization refer to it.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphMLAttribute(Name = "Instance")]
    [Fxfb]
    public static readonly Nxna Instance = new VoidNodeStyleRenderer();

    /// <summary>
    /// Created once for the class. Each of the three renderers builds its own context from the same
    /// arguments.
    /// </summary>
    private static readonly VxaX context = hx8r.Mx8Q(mxDi.XxDH, typeof(DxDI));

    /// <summary>
    /// Initializes a new instance of the <see cref="VoidNodeStyleRenderer"/> class.
    /// </summary>
    private VoidNodeStyleRenderer() { }

    /// <summary>
    /// Returns <see cref="VoidShapeGeometry.Instance"/>.
    /// </summary>
    /// <param name="node">Not used.</param>
    /// <param name="style">Not used.</param>
    /// <returns><see cref="VoidShapeGeometry.Instance"/>.</returns>
    public MxnN a04t(INode node, Fxkm style) => VoidShapeGeometry.Instance;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public mx2Q GetVisualCreator(INode node, Fxkm style) => fx2C.Ex2q;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Lx1I GetBoundsProvider(INode node, Fxkm style) => kxT5.QxT9;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public v3CP GetVisibilityTestable(INode node, Fxkm style) => B375.p379;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ix1k GetHitTestable(INode node, Fxkm style) => Vxka.Yxkf;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ixDF GetMarqueeTestable(INode node, Fxkm style) => i37l.Q37o;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public VxaX GetContext(INode node, Fxkm style) => context;
  }

  /// <summary>
  /// An edge style renderer that renders nothing.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [SingletonSerialization]
  [GraphMLAttribute(XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0")]
  public sealed class VoidEdgeStyleRenderer : cxDn
  {
    /// <summary>
    /// The private constructor makes this field the only instance that serialization refers to.
    /// </summary>
    [GraphMLAttribute(Name = "Instance")]
    [Fxfb]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly cxDn Instance = new VoidEdgeStyleRenderer();

    private static readonly VxaX context = hx8r.Mx8Q(mxDi.XxDH, typeof(DxDI));

    /// <summary>
    /// Initializes a new instance of the <see cref="VoidEdgeStyleRenderer"/> class.
    /// </summary>
    private VoidEdgeStyleRenderer() { }

    /// <summary>
    /// Gets an instance of <see cref="VoidPathGeometry"/>.
    /// </summary>
    public Rxmh d040(txO9 edge, ExDs style) => VoidPathGeometry.Instance;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public mx2Q GetVisualCreator(txO9 edge, ExDs style) => fx2C.Ex2q;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Lx1I GetBoundsProvider(txO9 edge, ExDs style) => kxT5.QxT9;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public v3CP GetVisibilityTestable(txO9 edge, ExDs style) => B375.p379;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ix1k GetHitTestable(txO9 edge, ExDs style) => Vxka.Yxkf;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ixDF GetMarqueeTestable(txO9 edge, ExDs style) => i37l.Q37o;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public VxaX GetContext(txO9 edge, ExDs style) => context;
  }

  /// <summary>
  /// A port style renderer that renders nothing.
  /// </summary>
  [GraphMLAttribute(XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [SingletonSerialization]
  public sealed class VoidPortStyleRenderer : hxhd
  {
    /// <summary>
    /// The private constructor makes this field the only instance that serialization refers to.
    /// </summary>
    [GraphMLAttribute(Name = "Instance")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public static readonly hxhd Instance = new VoidPortStyleRenderer();

    private static readonly VxaX context = hx8r.Mx8Q(mxDi.XxDH, typeof(DxDI));

    /// <summary>
    /// Initializes a new instance of the <see cref="VoidPortStyleRenderer"/> class.
    /// </summary>
    private VoidPortStyleRenderer()
    {
    }

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public mx2Q GetVisualCreator(YxZ2 port, uxZs style) => fx2C.Ex2q;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Lx1I GetBoundsProvider(YxZ2 port, uxZs style) => kxT5.QxT9;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public v3CP GetVisibilityTestable(YxZ2 port, uxZs style) => B375.p379;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ix1k GetHitTestable(YxZ2 port, uxZs style) => Vxka.Yxkf;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ixDF GetMarqueeTestable(YxZ2 port, uxZs style) => i37l.Q37o;

    /// <inheritdoc/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public VxaX GetContext(YxZ2 port, uxZs style) => context;
  }
}

namespace zaldaNia.GraphML
{
  /// <summary>
  /// Stores the state of a folder node: layout, label parameters and style.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [GraphMLAttribute(Name = "FolderNodeState")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class FolderNodeStateExtension : MarkupExtension
  {
    /// <summary>
    /// Starts at (0,0) with width and height -1. FolderNodeStateHandler assigns RectD.Empty when
    /// layout is ignored on write.
    /// </summary>
    private RectD layout = new RectD(0, 0, -1, -1);
    /// <summary>
    /// Labels exposes this list directly, and callers such as the state writer fill it through Add.
    /// </summary>
    private readonly List<sxyv> labels = new List<sxyv>();
    private Fxkm style;

    /// <summary>
    /// Gets or sets the layout of the node.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphMLAttribute(Name = "Layout")]
    [DefaultValue(typeof(RectD), "Empty")]
    public RectD Layout
    {
      get => layout;
      set => layout = value;
    }

    /// <summary>
    /// Gets the list of label parameters of the node.
    /// </summary>
    [GraphMLAttribute(Name = "Labels")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [DefaultValue(null)]
    public IList<sxyv> Labels => labels;

    /// <summary>
    /// Gets or sets the style of the node.
    /// </summary>
    [DefaultValue(null)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphMLAttribute(Name = "Style")]
    public Fxkm Style
    {
      get => style;
      set => style = value;
    }

    /// <inheritdoc />
    public override object ProvideValue(System.IServiceProvider serviceProvider)
    {
      // Without a YxaD service all three flags stay false, and the method returns this instance
      // unchanged.
      bool ignoreStyle = false;
      bool ignoreLabels = false;
      bool ignoreLayout = false;
      if (serviceProvider.GetService(typeof(YxaD)) is YxaD context)
      {
        ignoreStyle = (context.C0y8<GraphItemTypes>(kxfZ.gxfr) & GraphItemTypes.Node) == GraphItemTypes.Node;
        ignoreLabels = (context.C0y8<GraphItemTypes>(kxfZ.Mxfo) & GraphItemTypes.NodeLabel) == GraphItemTypes.NodeLabel;
        ignoreLayout = (context.C0y8<GraphItemTypes>(kxfZ.Gxf5) & GraphItemTypes.Node) == GraphItemTypes.Node;
      }

      // When any part is ignored, a new instance is returned that copies only the kept parts. For
      // example, if only the style flag has the Node bit, the copy keeps layout and labels and its
      // Style is null. An ignored layout stays at (0,0,-1,-1).
      if (ignoreLabels || ignoreStyle || ignoreLayout)
      {
        var result = new FolderNodeStateExtension();
        if (!ignoreLayout)
        {
          result.Layout = Layout;
        }

        if (!ignoreStyle)
        {
          result.Style = Style;
        }

        if (!ignoreLabels)
        {
          // Copies the label references into the new list and leaves the original instance
          // untouched.
          result.labels.AddRange(Labels);
        }

        return result;
      }

      return this;
    }
  }
}
