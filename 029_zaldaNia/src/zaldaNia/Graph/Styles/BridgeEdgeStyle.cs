using System;
using System.ComponentModel;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Style for edges that are drawn as a bridge: the middle part of the edge is drawn at a distance 
  /// of <see cref="Height"/> from the straight connection, joined to the end points by fans.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class BridgeEdgeStyle : zxGs.ExDs, ICloneable, zxGs.NgP7
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="T:BridgeEdgeStyle"/> class.
    /// </summary>
    public BridgeEdgeStyle() : this(new zxGs.Igwm())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:BridgeEdgeStyle"/> class.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    public BridgeEdgeStyle([zxGs.Fxfb] zxGs.Igwm renderer)
    {
      if (renderer == null)
      {
        throw new ArgumentNullException("renderer");
      }
      // The renderer cannot change after construction, and a null renderer is rejected.
      this.Renderer = renderer;
    }

    private System.Windows.Media.Pen pen = zaldaNia.Controls.Pens.Black;

    private double height;

    /// <summary>
    /// Values between 0 and 1 are read as a fraction of the edge; other values as an absolute
    /// length.
    /// </summary>
    private double fanLength = 0.2;

    private zxGs.Wx5L targetArrow = Arrows.None;

    private zxGs.Wx5L sourceArrow = Arrows.None;

    /// <summary>
    /// When false, the renderer provides no height handle.
    /// </summary>
    private bool provideHeightHandle = true;

    /// <summary>
    /// Gets or sets the pen to draw the edge.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(typeof(zxGs.BxKW), "System.Drawing.Pens.Black")]
    [zxGs.CanBeNull]
    public System.Windows.Media.Pen Pen
    {
      get => this.pen;
      set => this.pen = value;
    }
 
    /// <summary>
    /// Gets or sets the height of the bridge.
    /// </summary>
    /// <value>The distance of the bridge from the connecting line.</value>
    [DefaultValue(0)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double Height
    {
      get => this.height;
      set => this.height = value;
    }

    /// <summary>
    /// Gets or sets the length of the fan.
    /// </summary>
    /// <value>The portion of the connecting edge that is included in the fan's shape.</value>
    [DefaultValue(0.2)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double FanLength
    {
      get => this.fanLength;
      set => this.fanLength = value;
    }
    
    /// <summary>
    /// Indicates whether a handle provider for the bridge height shall be provided.
    /// </summary>
    /// <value><c>true</c> if height handles are enabled; otherwise, <c>false</c>.</value>
    [DefaultValue(true)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool ProvideHeightHandle
    {
      get => this.provideHeightHandle;
      set => this.provideHeightHandle = value;
    }

    /// <summary>
    /// Gets or sets the target arrow.
    /// </summary>
    /// <value>The target arrow.</value>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(typeof(zxGs.w3oQ), "None")]
    [zxGs.Fxfb]
    public zxGs.Wx5L TargetArrow
    {
      get => this.targetArrow;
      set
      {
        // Null arrows are rejected; use Arrows.None for no arrow.
        if (value == null)
        {
          throw new ArgumentNullException(nameof(value));
        }

        targetArrow = value;
      }
    }

    /// <summary>
    /// Gets or sets the source arrow.
    /// </summary>
    /// <value>The source arrow.</value>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(typeof(zxGs.w3oQ), "None")]
    [zxGs.Fxfb]
    public zxGs.Wx5L SourceArrow
    {
      get => this.sourceArrow;
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException(nameof(value));
        }

        sourceArrow = value;
      }
    }

    public zxGs.cxDn Renderer { get;  }

   
    public virtual object Clone()
    {
      // Shallow copy: the pen, arrows and renderer instance are shared with the clone.
      return MemberwiseClone();
    }
  }
}
