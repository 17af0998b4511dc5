using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// A render style that displays edges as Bezier curves.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class BezierEdgeStyle :  PathBasedEdgeStyle, ICloneable, IBezierEdgeStyle
  {
    Arrow targetArrow;
    Arrow sourceArrow;
    readonly IEdgeStyleRenderer renderer;
    Pen linePen;

    /// <summary>
    /// Creates a new instance of BezierEdgeStyle.
    /// </summary>
    public BezierEdgeStyle() : this(new BezierEdgeStyleRenderer()) { }
    
    /// <summary>
    /// Creates a new instance of BezierEdgeStyle with a custom renderer.
    /// </summary>
    /// <param name="renderer">The renderer to bind to this BezierEdgeStyle instance.</param>
    /// <exclude/>
    public BezierEdgeStyle([NotNull] BezierEdgeStyleRenderer renderer)
    {
      // A null renderer is rejected here, so Renderer is never null.
      if(renderer == null)
      {
        throw new ArgumentNullException(nameof(renderer));
      }
      this.renderer = renderer;

      // Default look: a black pen and no arrows.
      Pen = Controls.Pens.Black;
      SourceArrow = Arrows.None;
      TargetArrow = Arrows.None;
    }

    /// <summary>
    /// Gets or sets the <see cref="System.Windows.Media.Pen"/>
    /// instance used to draw edges of this type.
    /// </summary>
    [DefaultValue(typeof(DefaultPen), "System.Drawing.Pens.Black"), PenConverter, Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Pen Pen {
      // Null is accepted and turns off stroking; the renderer then draws, bounds and hits only
      // through the arrows.
      get { return linePen; }
      set { linePen = value; }
    }
      
    /// <summary>
    /// Gets or sets the <see cref="Arrow"/> instance defining the way
    /// the end of edges of this type are rendered.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true), NotNull, DefaultValue(typeof(DefaultArrow), "None")]
    public Arrow TargetArrow {
      get { return targetArrow; }
      set { 
        // Null is rejected; use Arrows.None for no arrow.
        if (value == null) {
          throw new ArgumentNullException(nameof(value));
        }
        targetArrow = value;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="Arrow"/> instance defining the way
    /// the start of edges of this type are rendered.
    /// </summary>
    [NotNull, DefaultValue(typeof(DefaultArrow), "None"), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Arrow SourceArrow
    {
      get { return sourceArrow; }
      set { 
        if (value == null) {
            throw new ArgumentNullException(nameof(value));
        }
        sourceArrow = value; 
      }
    }

    /// <exclude/>
    public IEdgeStyleRenderer Renderer => renderer;

    #region Implementation of ICloneable
    /// <exclude/>
    public object Clone()
    {
      // Shallow copy. The clone shares the renderer, the pen and the arrows with this style.
      return MemberwiseClone();
    }
    #endregion
  }
}
