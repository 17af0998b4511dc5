using System;
using System.ComponentModel;
using System.Windows;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  /// <summary>
  /// Class decorating a style of a node to add a button that can collapse and expand the
  /// nested group nodes
  /// </summary>
  public class MyCollapsibleNodeStyleDecorator : INodeStyleWithButton, INodeStyle, ICanvasObjectInstaller<INode>, ICloneable
  {
    //internal renderer decorating the renderer of the wrapped style
    private readonly CollapsibleNodeStyleDecoratorRenderer myDecoratorRenderer;
    /// <summary>
    /// myDecoratorRenderer installs items, while myRenderer is what Renderer returns. myRenderer is
    /// set only by the constructor taking a ShapeNodeStyle; when it is null, Renderer returns
    /// myDecoratorRenderer.
    /// </summary>
    private INodeStyle myWrapped;
    private readonly MyCollapsibleNodeStyleDecoratorRenderer myRenderer;

    /// <summary>
    /// Creates a new decorator instance
    /// </summary>
    public MyCollapsibleNodeStyleDecorator(ShapeNodeStyle masterStyle, MyCollapsibleNodeStyleDecoratorRenderer renderer) : this(masterStyle)
    {
      myRenderer = renderer;
    }

    /// <summary>
    /// Specifies the style of the button.
    /// </summary>
    [DefaultValue(null)]
    public Style ButtonStyle { get; set; }

    /// <summary>
    /// The internal label model parameter to use for the button.
    /// The default is a parameter that places the button in the top left corner.
    /// </summary>
    public ILabelModelParameter ButtonLocationParameter
    {
      // Null is rejected, so the button always has a location. The default is the top-left corner.
      get { return myButtonLocationParameter; }
      set
      {
        if (value == null)
        {
          throw new System.ArgumentNullException();
        }
        myButtonLocationParameter = value;
      }
    }

    /// <summary>
    /// Gets or sets the insets to use to compute the default ports at the borders of the
    /// decorated node. The default insets are <tt>new InsetsD( 5, 16, 5, 5 )</tt>.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "5, 16, 5, 5")]
    public InsetsD Insets
    {
      // The default top inset of 16, against 5 on the other sides, leaves room along the top edge
      // for the button.
      get { return myInsets; }
      set { myInsets = value; }
    }



    /// <summary>
    /// Gets the style decorated by this instance.
    /// </summary>
    public INodeStyle Wrapped
    {
      get { return myWrapped; }
      set
      {
        // The wrapped style can never be set to null, since every constructor goes through this
        // check.
        if (value == null)
        {
          throw new System.ArgumentNullException();
        }
        myWrapped = value;
      }
    }

    /// <summary>
    /// Creates a new <code>CollapsibleNodeStyleDecorator</code> instance.
    /// </summary>
    /// <remarks>
    /// This instance's <see cref="Wrapped"/> property will be set to a new
    /// default <see cref="ShapeNodeStyle"/> instance.
    /// </remarks>
    public MyCollapsibleNodeStyleDecorator()
      : this(new ShapeNodeStyle())
    {
    }

    /// <summary>
    /// These initializers run before any constructor body, so the defaults are in place in every
    /// constructor.
    /// </summary>
    private ILabelModelParameter myButtonLocationParameter = InteriorLabelModel.NorthWest;
    private InsetsD myInsets = new InsetsD(5, 16, 5, 5);

    /// <summary>
    /// Creates a new collapsible node style decorator instance that decorates
    /// the given node style.
    /// </summary>
    /// <param name="decoratedStyle">The node style to be decorated.</param>
    public MyCollapsibleNodeStyleDecorator([NotNull] INodeStyle decoratedStyle)
    {
      //оборачиваемый стиль
      Wrapped = decoratedStyle;
      //внутренний рендер декоратора
      myDecoratorRenderer = new CollapsibleNodeStyleDecoratorRenderer();
    }

    /// <summary>
    /// Installs the given node using the built-in decorator renderer.
    /// </summary>
    void ICanvasObjectInstaller<INode>.Install(ICanvasInstallContext context, INode item)
    {
      //Built-in CanvasControl implementation
      myDecoratorRenderer.Install(context, item);
    }

    /// <summary>
    /// The copy is shallow, so clones share the wrapped style, the renderers and the button style.
    /// </summary>
    public object Clone()
    {
      return MemberwiseClone();
    }

    public INodeStyleRenderer Renderer { get { return myRenderer ?? (INodeStyleRenderer)myDecoratorRenderer; } }
  }
}
