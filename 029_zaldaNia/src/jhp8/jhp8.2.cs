/*
 * Collects and configures the interactive handles used to edit edges and port owners, and declares
 * the contracts that the graph editing and rendering layer uses. CjBs builds an edge's handle list
 * in a fixed order: first any handles that a zhIv on the edge style's renderer context supplies,
 * then a source and a target PortRelocationHandle, each built by fYag from the provider's current
 * settings. cjEj asks each port of an owner for its own handle through Lookup. TjEu creates its
 * two shared qGgL candidate providers once, in its static constructor. fjEm returns one stored
 * insets value for every node. The remaining interfaces, enums and delegates are contracts with no
 * behaviour in this file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Geometry;

namespace jhp8
{
  /// <summary>
  /// Provides the port relocation handles for the source and target end of an edge.
  /// </summary>
  public class CjBs : zhIv, whCl
  {
    /// <summary>
    /// Copied into SGkS on each handle when fYag builds it. Handles that were already created keep
    /// the value they received.
    /// </summary>
    private bool relocationFlag;
    private bool firstHandleFlag;
    private bool secondHandleFlag;
    /// <summary>
    /// Passed to each handle through sGcA. The constructor starts it at 50.0.
    /// </summary>
    private double handleDistance;
    private zaldaNia.Controls.Input.Visualization visualization;

    /// <summary>
    /// May be null. DYMU and whCl.aYbk then resolve a graph from their context through ihX5.phXX on
    /// every call. The result is not stored back here.
    /// </summary>
    [CanBeNull]
    protected readonly fhXg GjEG;

    [Lh03]
    protected readonly Thdi kjEP;

    /// <summary>
    /// Accessor pair for relocationFlag. Only fYag reads it, so a change applies only to handles
    /// built after the change.
    /// </summary>
    public bool njBa()
    {
      return relocationFlag;
    }

    public void UjBD(bool value)
    {
      relocationFlag = value;
    }

    /// <summary>
    /// Copied into EGkz on each new handle. The constructor sets it to true, which matches the
    /// declared default.
    /// </summary>
    [DefaultValue(true)]
    public bool zjBw
    {
      get
      {
        return firstHandleFlag;
      }
      set
      {
        firstHandleFlag = value;
      }
    }

    /// <summary>
    /// Copied into nGc1 on each new handle. Like zjBw, it starts true.
    /// </summary>
    [DefaultValue(true)]
    public bool xjBS
    {
      get
      {
        return secondHandleFlag;
      }
      set
      {
        secondHandleFlag = value;
      }
    }

    /// <summary>
    /// Accessor pair for the handle distance that fYag hands to sGcA.
    /// </summary>
    public double NjB4()
    {
      return handleDistance;
    }

    public void djBQ(double value)
    {
      handleDistance = value;
    }

    /// <summary>
    /// Copied onto each new handle. The constructor assigns Dummy, which matches the declared
    /// default.
    /// </summary>
    [DefaultValue(zaldaNia.Controls.Input.Visualization.Dummy)]
    public zaldaNia.Controls.Input.Visualization Visualization
    {
      get
      {
        return visualization;
      }
      set
      {
        visualization = value;
      }
    }

    /// <summary>
    /// Standard constructor.
    /// </summary>
    /// <param name="graph">The graph that is editable with this handle.</param>
    /// <param name="edge">The edge that should be modified.</param>
    public CjBs([CanBeNull] fhXg graph, [Lh03] Thdi edge)
    {
      GjEG = graph;
      kjEP = edge;
      // Sets the defaults through the setters: flag true, distance 50.0, Dummy visualization and
      // both handle flags true. These values match the DefaultValue attributes, so a freshly built
      // provider reports its properties as unchanged.
      UjBD(true);
      djBQ(50.0);
      Visualization = zaldaNia.Controls.Input.Visualization.Dummy;
      zjBw = true;
      xjBS = true;
    }

    /// <summary>
    /// See <see cref="zaldaNia.Controls.Input.IHandleProvider#GetHandles(zaldaNia.Controls.Input.IInputModeContext)" />.
    /// </summary>
    /// <param name="context">The context to use.</param>
    /// <returns>An enumerable containing the handles managed by this provider.</returns>
    public virtual IEnumerable<Phdo> DYMU([Lh03] qhNH context)
    {
      // Uses the graph given at construction and otherwise resolves one from the context. A null
      // result is still passed on to fYag and the handle constructor.
      fhXg g = GjEG;
      if (g == null)
      {
        g = ihX5.phXX(context);
      }
      // The capacity covers the two port handles. The list grows if the renderer context adds
      // more.
      List<Phdo> val = new List<Phdo>(2);
      // Asks the context that the edge style's renderer returns for a zhIv. If one is found, its
      // handles come first, so the order is renderer handles, then the source handle, then the
      // target handle.
      zhIv provider = zhTJ.EhTK<zhIv>(kjEP.Style.Renderer.GetContext(kjEP, kjEP.Style));
      if (provider != null)
      {
        val.AddRange(provider.DYMU(context));
      }
      // true requests the source-end handle. A null return is skipped, so an override of fYag can
      // suppress either end without breaking the list.
      Phdo current = fYag(g, kjEP, true);
      if (current != null)
      {
        val.Add(current);
      }
      // false requests the target-end handle and follows the same null rule. If both ends are
      // suppressed and there is no renderer provider, the returned list is empty.
      Phdo current2 = fYag(g, kjEP, false);
      if (current2 != null)
      {
        val.Add(current2);
      }
      return val;
    }

    /// <summary>
    /// Factory method that creates a the <see cref="zaldaNia.Controls.Input.PortRelocationHandle" />.
    /// </summary>
    /// <param name="graph">The graph that is editable with this handle.</param>
    /// <param name="edge">The edge to modify</param>
    /// <param name="sourceHandle">Indicates whether the handle is the source port or the target port handle</param>
    /// <returns>A <see cref="zaldaNia.Controls.Input.PortRelocationHandle" /> instance.</returns>
    [CanBeNull]
    protected virtual Phdo fYag([CanBeNull] fhXg graph, [Lh03] Thdi edge, bool sourceHandle)
    {
      // Builds a handle for one end of the edge and copies the provider's five settings onto it.
      // This is the single place where those settings reach a handle, so a new setting must also
      // be copied here.
      zaldaNia.Controls.Input.PortRelocationHandle val = new zaldaNia.Controls.Input.PortRelocationHandle(graph, edge, sourceHandle)
      {
        SGkS = njBa()
      };
      val.sGcA(NjB4());
      val.Visualization = Visualization;
      val.EGkz = zjBw;
      val.nGc1 = xjBS;
      return val;
    }

    /// <summary>
    /// Builds one handle for any edge passed in, not only kjEP. The graph is resolved the same way
    /// DYMU does it. Because the call goes through fYag, overrides apply here as well.
    /// </summary>
    Phdo whCl.aYbk([Lh03] qhNH context, [Lh03] Thdi edge, bool sourceHandle)
    {
      fhXg val = GjEG ?? ihX5.phXX(context);
      return fYag(val, edge, sourceHandle);
    }
  }

  /// <summary>
  /// A handle provider that collects the handles of the ports of an owner.
  /// </summary>
  public class cjEj : zhIv
  {
    /// <summary>
    /// The owner whose XYBX items are turned into handles. It is read again on every DYMU call, so
    /// ports added later are picked up.
    /// </summary>
    [Lh03]
    protected readonly WhNV hjEY;

    /// <summary>
    /// Builds provider for a port owner.
    /// </summary>
    /// <param name="owner">the port owner</param>
    public cjEj([Lh03] WhNV owner)
    {
      this.hjEY = owner;
    }

    /// <summary>
    /// Returns the port handles for this instance.
    ///             </summary>
    public IEnumerable<Phdo> DYMU(qhNH context)
    {
      // Builds a new list on every call and ignores the context. The try/finally disposes the
      // enumerator even if aYbk throws, just as a foreach loop would.
      List<Phdo> list = new List<Phdo>();
      IEnumerator<ohEX> enumerator = hjEY.XYBX.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          ohEX current = enumerator.Current;
          Phdo phdo = aYbk(current);
          // Ports that yield no handle are left out. An owner with no ports, or none that yield a
          // handle, gives an empty list.
          if (phdo != null)
          {
            list.Add(phdo);
          }
        }
      }
      finally
      {
        enumerator.Dispose();
      }
      return list;
    }

    /// <summary>
    /// Returns a port handle for the given port.
    /// </summary>
    [CanBeNull]
    protected virtual Phdo aYbk([Lh03] ohEX port)
    {
      // Returns null when the port's lookup finds nothing, or finds an object that is not a Phdo.
      // The as cast gives null instead of throwing.
      return port.Lookup(typeof(Phdo)) as Phdo;
    }
  }

  /// <summary>
  /// Class holding shared candidate provider instances.
  /// </summary>
  public static class TjEu
  {
    /// <summary>
    /// Shared qGgL instance with default configuration.
    /// </summary>
    [Lh03]
    public static readonly BhI9 DjEO;

    /// <summary>
    /// Second shared qGgL instance, which the static constructor configures with a(true).
    /// </summary>
    [Lh03]
    public static readonly BhI9 pjE1;

    /// <summary>
    /// Returns a new ohIT for the given edge on each call, so the result is not shared. A null edge
    /// throws ArgumentNullException before any object is created.
    /// </summary>
    [Lh03]
    public static BhI9 tjE3([Lh03] Thdi edge)
    {
      if (edge == null)
      {
        throw new ArgumentNullException();
      }
      return new ohIT(edge);
    }

    /// <summary>
    /// Runs once, before either field is first read. It creates two separate qGgL objects, so
    /// configuring pjE1 does not touch DjEO.
    /// </summary>
    static TjEu()
    {
      DjEO = new qGgL();
      qGgL provider = new qGgL();
      provider.a(true);
      pjE1 = provider;
    }
  }

  /// <summary>
  /// Simple implementation of the provider that returns an equal node layout insets for each node
  /// provider.
  /// </summary>
  public class fjEm : qRpB
  {
    private InsetsD insets;

    /// <summary>
    /// Creates a new instance which will return the given insets for each query.
    /// </summary>
    public fjEm(InsetsD insets)
    {
      // Sets the value through the property, so the constructor and later assignments behave the
      // same way.
      Insets = insets;
    }

    /// <summary>
    /// Gets and sets the insets which will be returned for a node query.
    /// </summary>
    public InsetsD Insets
    {
      get
      {
        return insets;
      }
      set
      {
        insets = value;
      }
    }

    /// <summary>
    /// Ignores the node and returns the current Insets. Every node gets the same value, and a new
    /// Insets assignment affects all later queries.
    /// </summary>
    public InsetsD WYuB(zaldaNia.Graph.INode node)
    {
      return Insets;
    }
  }

  /// <summary>
  /// Attribute with no members. It may appear at most once per target, covers methods, properties,
  /// fields, parameters and delegates, and is inherited by overriding members.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
  public sealed class fjEv : Attribute
  {
  }

  public interface Ah8Q
  {
    void eYBN([Lh03] IhNq context, [Lh03] nhdA args, [Lh03] zaldaNia.Utils.IListEnumerable<Dhcg> movementInfos, [Lh03] Thdi edge);
  }

  [Flags]
  public enum AhC2
  {
    None = 0x0,
    /// <summary>
    /// All is 0x7, the three lowest bits, so (All &amp; 0x1) != 0. This enum names no single bits.
    /// </summary>
    All = 0x7
  }

  public interface AhnR
  {
    [Lh03]
    WhKi jYiM([Lh03] qhNH context, [Lh03] zaldaNia.Graph.INode tableNode, QGg5 mode);
  }

  internal delegate void BGWi(IGT4 sender, OGFy args);

  public interface BGYs
  {
    bool Visible { get; set; }

    bool Dirty { get; set; }

    [CanBeNull]
    oGu0 Group { get; set; }

    [CanBeNull]
    object UserObject { get; set; }

    [Lh03]
    QGYn Descriptor { get; set; }

    [Lh03]
    BGYs ToFront();

    [Lh03]
    BGYs ToBack();

    [Lh03]
    BGYs Raise();

    [Lh03]
    BGYs Lower();

    [Lh03]
    BGYs Above([Lh03] BGYs reference);

    [Lh03]
    BGYs Below([Lh03] BGYs reference);

    [CanBeNull]
    BGYs Next { get; }

    [CanBeNull]
    BGYs Previous { get; }

    void Invalidate();

    void Remove();
  }

  public interface BhDN
  {
    [zaldaNia.GraphML.GraphML(Name = "Insets")]
    InsetsD Insets { get; set; }

    [zaldaNia.GraphML.GraphML(Name = "Size")]
    double Size { get; set; }

    [zaldaNia.GraphML.GraphML(Name = "MinimumSize")]
    double MinimumSize { get; set; }

    [Lh03]
    [zaldaNia.GraphML.GraphML(Name = "Labels")]
    the0 Labels { get; set; }

    [zaldaNia.GraphML.GraphML(Name = "Style")]
    [Lh03]
    Vhe6 Style { get; set; }

    [zaldaNia.GraphML.GraphML(Name = "ShareStyleInstance")]
    bool ShareStyleInstance { get; set; }

    [Lh03]
    Vhe6 RYBv();
  }

  public interface BhI9
  {
    [Lh03]
    IEnumerable<QhfN> tYMO([Lh03] qhNH context);

    [Lh03]
    IEnumerable<QhfN> hYM9([Lh03] qhNH context);
  }

  internal interface CRX9
  {
    void sYgN(CRxw<uRoD> value);

    void XYg7(CRxw<uRoD> value);
  }

  public delegate void DRjq([Lh03] object source, [Lh03] zaldaNia.Graph.INode node, RectD oldLayout);

  public interface Dh8Z
  {
    void BYMu([Lh03] IhNq context, [Lh03] YGxO args, [Lh03] mhE5 item);
  }

  public interface DhDx : IDisposable
  {
    void Undo();

    void Redo();

    [Lh03]
    string SYiD { get; }

    [Lh03]
    string iYiI { get; }

    bool dYiw([Lh03] DhDx unit);

    bool OYiZ([Lh03] DhDx unit);
  }

  public interface DhNA
  {
    void Add([Lh03] mhE5 item);
  }

  public interface EGEZ
  {
    void CYxK([Lh03] FGvc args);

    void GYxC([Lh03] FGvc args);
  }

  public delegate void EGbz([Lh03] mhE5 original, [Lh03] mhE5 copy);

  public interface FGHX
  {
    zGHJ GYXY();
  }

  /// <summary>
  /// Path commands stored as bytes. Values run 0 to 4, from MoveTo through Close.
  /// </summary>
  public enum FhiJ : byte
  {
    MoveTo = 0,
    LineTo = 1,
    QuadTo = 2,
    CubicTo = 3,
    Close = 4
  }

  [Flags]
  public enum FjH2
  {
    /// <summary>
    /// A flags enum whose only named bit is Mouse (0x1).
    /// </summary>
    Mouse = 0x1
  }

  internal delegate void GGWb(IGT4 sender, iG0K args);

  public enum GPrp
  {
    Rectangle = 0x1,
    Custom = 0x7
  }

  public interface GPx3
  {
    [CanBeNull]
    YRDx gYnu<T1, T2>([Lh03] QRw8 args);
  }

  public interface GRZP
  {
    void rYo5(EventHandler<vRw7> handler);

    void QYoo(EventHandler<vRw7> handler);

    void OYoX(EventHandler<vRw7> handler);

    void QYoJ(EventHandler<vRw7> handler);

    void BYoC(EventHandler<vRw7> handler);

    void PYor(EventHandler<vRw7> handler);

    void sYoL(EventHandler<vRw7> handler);

    void wYon(EventHandler<vRw7> handler);

    void AYoa(EventHandler<vRw7> handler);

    void NYoD(EventHandler<vRw7> handler);

    void fYoI(EventHandler<vRw7> handler);

    void DYof(EventHandler<vRw7> handler);

    void RYoZ(EventHandler<vRw7> handler);

    void yYoy(EventHandler<vRw7> handler);

    void nYo4(EventHandler<vRw7> handler);

    void jYoQ(EventHandler<vRw7> handler);

    void YYWH(EventHandler<vRw7> handler);

    void nYWA(EventHandler<vRw7> handler);

    void hYWq(EventHandler<vRw7> handler);

    void mYWl(EventHandler<vRw7> handler);

    void IYWR(EventHandler<vRw7> handler);

    void FYWG(EventHandler<vRw7> handler);

    void kYWj(EventHandler<vRw7> handler);

    void mYWY(EventHandler<vRw7> handler);

    void NYW3(EventHandler<vRw7> handler);

    void rYWO(EventHandler<vRw7> handler);

    void zYWm(EventHandler<vRw7> handler);

    void IYWp(EventHandler<vRw7> handler);

    void VYWU(EventHandler<vRw7> handler);

    void uYWF(EventHandler<vRw7> handler);

    void VYW0(EventHandler<vRw7> handler);

    void sYW6(EventHandler<vRw7> handler);
  }

  internal interface Gh8I
  {
    void TYMh(fhXg graph, Thdi edge, IPoint[] locations, PointD first, PointD second);

    void pYMR(fhXg graph, Thdi edge);

    bool UYMG(Thdi edge, int index);

    void BYMP(fhXg graph, Thdi edge, int index, double value);
  }

  public interface GhFB
  {
    [CanBeNull]
    object Lookup([Lh03] object item, [Lh03] Type type);
  }

  public interface GhMW
  {
    void eYBN([Lh03] IhNq context, [Lh03] nhdA args, RectD layout, [Lh03] zaldaNia.Graph.INode node);
  }

  public interface HR8n
  {
    [Lh03]
    string tY59([Lh03] NhT5 context, [Lh03] fhXg graph);

    [Lh03]
    string aY5U([Lh03] NhT5 context, [Lh03] zaldaNia.Graph.INode node);

    [Lh03]
    string qY5F([Lh03] NhT5 context, [Lh03] Thdi edge);

    [Lh03]
    string sY5T([Lh03] NhT5 context, [Lh03] ohEX port);
  }

  /// <summary>
  /// Maps one double to a pair of doubles, returned as a Tuple.
  /// </summary>
  internal delegate Tuple<double, double> HRdL(double value);

  internal delegate System.Windows.Markup.IValueSerializerContext HRyb(object instance, IContainer container, PropertyDescriptor descriptor);

  public interface HhBW : mhE5, ghTs, ShB5
  {
    [Lh03]
    xhEo Style { get; }

    SizeD PreferredSize { get; }

    [CanBeNull]
    hhES Owner { get; }

    [Lh03]
    string Text { get; }

    [Lh03]
    JhF0 LayoutParameter { get; }
  }

  public delegate void IGPp(double time);

  public enum IPrv
  {
    Left = 0x4,
    Right = 0x5
  }

  [CanBeNull]
  public delegate object IR2I([Lh03] object subject, [Lh03] Type type);

  /// <summary>
  /// Because T is contravariant, an IRCo&lt;object&gt; can be used where an IRCo&lt;string&gt; is
  /// expected.
  /// </summary>
  internal interface IRCo<in T>
  {
    void EYgL(fhXg graph, hhES owner, T item, Action<object, fhXg, HhBW, object> callback);

    void qYgn(fhXg graph, hhES owner, T item, Action<object, fhXg, HhBW, object> firstCallback, Action<object, fhXg, HhBW, object> secondCallback, Action<object, fhXg, HhBW, object> thirdCallback, ORra options);

    void TYgs<TOther>(CRxw<TOther> value);
  }

  public interface IhfU
  {
    [CanBeNull]
    ohEX hYMi([Lh03] qhNH context, PointD location);

    [Lh03]
    IEnumerable<ohEX> YYMM([Lh03] qhNH context, RectD rectangle);
  }

  internal interface JRrI<T>
  {
    pRJv<T> a();

    DataItemSelector<T> b();

    object a([Lh03] T item);
  }

  internal interface Jh0G
  {
    object a();
  }

  public interface Jh88
  {
    bool IsInBox([Lh03] qhNH context, RectD box);
  }

  public interface JhF0 : ICloneable
  {
    bool mYvg([Lh03] HhBW label);
  }

  public interface JhTW
  {
    [CanBeNull]
    string rYvD([Lh03] string ns);

    [CanBeNull]
    string XYv8([Lh03] string prefix);

    [Lh03]
    string xYvI([Lh03] string ns);

    void qYvf([Lh03] string nsUri, [Lh03] string prefix);

    void aYvw();

    void zYvZ();

    void VYvy([Lh03] string nsUri, [Lh03] string prefix);
  }

  public enum KG64
  {
    None = 0x0,
    Pressed = 0x1
  }

  public interface Kh8a : ICloneable
  {
    [Lh03]
    fh8D Renderer { get; }
  }

  public interface KhyF
  {
    [Lh03]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    WhKi GetVisualCreator([Lh03] ohEX port, [Lh03] YhE8 style);

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Lh03]
    ehtd GetBoundsProvider([Lh03] ohEX port, [Lh03] YhE8 style);

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Lh03]
    TR7Q GetVisibilityTestable([Lh03] ohEX port, [Lh03] YhE8 style);

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Lh03]
    LhtK GetHitTestable([Lh03] ohEX port, [Lh03] YhE8 style);

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Lh03]
    Jh88 GetMarqueeTestable([Lh03] ohEX port, [Lh03] YhE8 style);

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Lh03]
    ghTs GetContext([Lh03] ohEX port, [Lh03] YhE8 style);
  }

  public interface LhtK
  {
    bool IsHit([Lh03] qhNH context, PointD location);
  }

  public interface LjFC
  {
    bool PYcD([Lh03] qhNH context, [Lh03] ehCy stripe);

    bool kYc8([Lh03] qhNH context, [Lh03] ehCy stripe, [Lh03] ehCy newParent, int index, mjFr placement);

    void qYcI([Lh03] qhNH context, [Lh03] ehCy movedStripe, [Lh03] ehCy newParent, int index, mjFr placement);
  }

  internal interface MRia<T>
  {
    int eYxa(T item);

    double oYxD(T item, double value);

    double cYx8(T item);

    yRMu GYxI(T item, int index, double value, T other);

    double hYxf(yRMu segment, double first, double second, double third, double fourth, bool flag);

    bool to();
  }

  public interface MhZn
  {
    void eYBN([Lh03] IhNq context, [Lh03] nhdA args, PointD location, [Lh03] ohEX port);
  }

  public interface NGQb
  {
    [CanBeNull]
    Ph0S HYq3([Lh03] ihnD context);
  }

  public interface NPAi
  {
    [Lh03]
    Thi0 SourceArrow { get; }

    [Lh03]
    Thi0 TargetArrow { get; }
  }

  public enum NR8a
  {
    Default = 0x0
  }

  public interface Nh8d
  {
    bool IsInPath([Lh03] qhNH context, [Lh03] Ph0S lassoPath);
  }

  public interface NhT5 : ghTs
  {
    [CanBeNull]
    T GetCurrent<T>();

    [CanBeNull]
    TValue dYvs<TValue>([Lh03] Th0m<TValue> key);

    void UYva<TItem>([Lh03] NhT5 context, [CanBeNull] TItem item);
  }

  public interface Nhfo
  {
    void GYMW([Lh03] qhNH context);

    void LYMX([Lh03] qhNH context, RectD first, RectD second);

    void hYMJ([Lh03] qhNH context, RectD rectangle);

    void hYMK([Lh03] qhNH context, RectD first, RectD second);
  }

  public enum OGbs
  {
    Auto = 0x0
  }

  public enum OPWt
  {
    Page = 0x1
  }

  public interface OhXx
  {
    void Install([Lh03] qhNH context, [Lh03] aGT3 controller);

    bool nYeg();

    void CjNn();

    void Uninstall([Lh03] qhNH context);

    [CanBeNull]
    qhNH kYe5 { get; }

    int YjL0();
  }

  /// <summary>
  /// One bit per mouse button, so several buttons combine by OR. For example, Left | Right gives
  /// 0x3, and Middle | X2 gives 0x14.
  /// </summary>
  [Flags]
  public enum PG04
  {
    None = 0x0,
    Left = 0x1,
    Right = 0x2,
    Middle = 0x4,
    X1 = 0x8,
    X2 = 0x10
  }

  public interface PRAa
  {
    [Lh03]
    Thdi hYkm([CanBeNull] ohEX sourcePort, [CanBeNull] ohEX targetPort);

    [Lh03]
    Thdi LYkp([Lh03] Thdi foldingEdge);

    [CanBeNull]
    Thdi LYk9();

    [Lh03]
    IEnumerable<Thdi> kYkU(bool flag);
  }

  public delegate void PRj6([Lh03] object source, [Lh03] Thvs bend, PointD oldLocation);

  public interface Ph8t
  {
    [CanBeNull]
    Thvs VYMV([Lh03] qhNH context, PointD location);

    [Lh03]
    IEnumerable<Thvs> hYMq([Lh03] qhNH context, RectD rectangle);
  }

  public interface Phdo : bhif
  {
    void sYEE([Lh03] yR1h eventArgs);
  }

  /// <summary>
  /// Plain sequential codes, not flags, so a value names exactly one kind of event. Testing with
  /// &amp; is meaningless here. For example, Down (0x2) &amp; Up (0x3) gives 0x2.
  /// </summary>
  public enum QGOO
  {
    None = 0x0,
    Moved = 0x1,
    Down = 0x2,
    Up = 0x3,
    Entered = 0x4,
    Exited = 0x5,
    Tapped = 0x6,
    LongPress = 0x7,
    LostCapture = 0x8
  }

  public interface QGYn
  {
    [Lh03]
    WhKi GetVisualCreator([CanBeNull] object forUserObject);

    bool tYXk([Lh03] fhdB context, [Lh03] BGYs canvasObject);

    [Lh03]
    ehtd GetBoundsProvider([CanBeNull] object forUserObject);

    [Lh03]
    TR7Q GetVisibilityTestable([CanBeNull] object forUserObject);

    [Lh03]
    LhtK GetHitTestable([CanBeNull] object forUserObject);
  }

  public enum QGg5
  {
    Selection = 0x0,
    Resize = 0x3
  }

  public interface QhCh
  {
    void eYBN([Lh03] IhNq context, [Lh03] nhdA args, PointD location, [Lh03] Thvs bend);
  }

  public interface QhfN
  {
    [Lh03]
    QhfN BYM7([Lh03] qhNH context, PointD location);

    [Lh03]
    WhNV Owner { get; }

    [Lh03]
    ohEX fYMo([Lh03] qhNH context);
  }

  public interface RGp7 : sGpN<ehCy>, IEnumerable<ehCy>, IEnumerable
  {
    [Lh03]
    sGpN<zhsW> SelectedRows { get; }

    [Lh03]
    sGpN<ehCZ> SelectedColumns { get; }

    bool AllowMixedSelection { get; set; }

    bool AllowCrossTableSelection { get; set; }
  }

  public interface RRdO : Rhby, ISize, IMutableSize
  {
    double AnchorX { get; set; }

    double AnchorY { get; set; }

    void UYve(double x, double y);
  }

  public interface Rhby : ISize
  {
    double AnchorX { get; }

    double AnchorY { get; }

    double UpX { get; }

    double UpY { get; }
  }

  internal interface RhsF
  {
    [CanBeNull]
    object UYiJ([CanBeNull] object value, [Lh03] ehCy stripe);

    [Lh03]
    Vhe6 zYiK([Lh03] Vhe6 style, [Lh03] ehCy stripe);

    [Lh03]
    JhF0 dYiC([Lh03] JhF0 parameter, [Lh03] HhBW label);

    [Lh03]
    xhEo mYir([Lh03] xhEo style, [Lh03] HhBW label);

    [CanBeNull]
    object NYit([CanBeNull] object value, [Lh03] HhBW label);
  }

  public interface ShB5
  {
    [CanBeNull]
    object Tag { get; set; }
  }

  public interface TR7Q
  {
    bool IsVisible([Lh03] fhdB context, RectD rectangle);
  }

  public interface ThMz<T>
  {
    double FYBx();

    double dYB5();

    PointD DYAA();

    bool SnapToGrid([Lh03] qhNH context, [Lh03] T item, [Lh03] IMutablePoint location, GhdF xSnapPolicy, GhdF ySnapPolicy);
  }

  public interface ThTo
  {
    [CanBeNull]
    string rYvD([Lh03] string ns);

    [CanBeNull]
    string XYv8([CanBeNull] string prefix);
  }

  /// <summary>
  /// An edge that is also a port owner and a label owner. Either port may be null, which is why
  /// callers must check SourcePort and TargetPort.
  /// </summary>
  public interface Thdi : WhNV, mhE5, ghTs, ShB5, hhES
  {
    [Lh03]
    zaldaNia.Utils.IListEnumerable<Thvs> Bends { get; }

    [CanBeNull]
    ohEX SourcePort { get; }

    [CanBeNull]
    ohEX TargetPort { get; }

    [Lh03]
    Kh8a Style { get; }
  }

  /// <summary>
  /// Serialized through the bRiP value serializer, which XAML value serialization uses to convert
  /// between instances and strings.
  /// </summary>
  [System.Windows.Markup.ValueSerializer(typeof(bRiP))]
  public interface Thi0
  {
    double Length { get; }

    double CropLength { get; }

    [Lh03]
    WhKi GetVisualCreator([Lh03] Thdi edge, bool isSource, PointD anchor, PointD direction);

    [Lh03]
    ehtd GetBoundsProvider([Lh03] Thdi edge, bool isSource, PointD anchor, PointD direction);
  }

  /// <summary>
  /// A bend point. Owner may be null, for example once the bend no longer belongs to an edge.
  /// </summary>
  public interface Thvs : mhE5, ghTs, ShB5
  {
    [CanBeNull]
    Thdi Owner { get; }

    [Lh03]
    IPoint Location { get; }
  }

  public interface UGO0
  {
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [CanBeNull]
    BGYs AddCanvasObject([Lh03] fhdB context, [Lh03] oGu0 group, [CanBeNull] object item);
  }

  public interface UhTa : ghTs
  {
    [CanBeNull]
    T GetCurrent<T>();

    [CanBeNull]
    TValue qYBO<TValue>([Lh03] Th0m<TValue> key);

    [CanBeNull]
    TResult VYB1<TResult>([Lh03] UhTa context, [Lh03] System.Xml.Linq.XObject targetNode);
  }
}
