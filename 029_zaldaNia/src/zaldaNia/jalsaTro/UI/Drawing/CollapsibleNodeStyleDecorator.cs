using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A style decorator that decorates the node style provided by <see cref="Wrapped"/>
  /// with an node expand/collapse button.
  /// </summary>
  /// <remarks>
  /// The <see cref="ButtonLocationParameter"/> can be used to modify the location of the button.
  /// </remarks>
  [ContentProperty("Wrapped")]
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class CollapsibleNodeStyleDecorator : INodeStyleWithButton
  {
    /// <summary>
    /// Created once per decorator. Clone copies this field, so clones share the same renderer.
    /// </summary>
    private readonly CollapsibleNodeStyleDecoratorRenderer renderer;

    private INodeStyle wrapped;

    private Style buttonStyle;

    /// <summary>
    /// Gets or sets the style that is to be applied to the button.
    /// </summary>
    [DefaultValue(null)]
    public Style ButtonStyle
    {
      get { return buttonStyle; }
      set { buttonStyle = value; }
    }

    /// <summary>
    /// Gets or sets the location that is to be used for the button.
    /// </summary>
    [DefaultValue(typeof(StyleDefaults), "zaldaNia.jalsaTro.UI.LabelModels.InteriorLabelModel.NorthWest")]
      public ILabelModelParameter ButtonLocationParameter
    {
      get { return location; }
      set
      {
        // Null is rejected so the button always has a location. The field starts at
        // InteriorLabelModel.NorthWest.
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        location = value;
      }
    }


    /// <summary>
    /// Gets or sets the insets that denote the distance of the button to the decorated node layout.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "5, 16, 5, 5")]
    public InsetsD Insets
    {
      get { return insets; }
      set { insets = value; }
    }


    private zaldaNia.jalsaTro.UI.Model.ILabelModelParameter location = zaldaNia.jalsaTro.UI.LabelModels.InteriorLabelModel.NorthWest;

    /// <summary>
    /// Matches the DefaultValue given on Insets. Keep the two in step.
    /// </summary>
    private zaldaNia.Canvas.Geometry.Structs.InsetsD insets = new zaldaNia.Canvas.Geometry.Structs.InsetsD(5, 16, 5, 5);

    /// <summary>
    /// Creates an instance with a <see cref="ShapeNodeStyle"/> as background style.
    /// </summary>
    public CollapsibleNodeStyleDecorator()
      : this(new ShapeNodeStyle())
    {
    }

    /// <summary>
    /// Creates an instance with the given background style.
    /// </summary>
    /// <param name="decoratedStyle">The <see cref="INodeStyle"/> that this instance wraps.</param>
    public CollapsibleNodeStyleDecorator([NotNull] INodeStyle decoratedStyle)
    {
      // Assignment goes through the Wrapped setter, so a null decoratedStyle throws
      // ArgumentNullException here.
      Wrapped = decoratedStyle;
      renderer = new CollapsibleNodeStyleDecoratorRenderer();
    }

    /// <summary>
    /// Explicit interface implementation, so Install is reachable only through
    /// ICanvasObjectInstaller&lt;INode&gt;.
    /// </summary>
    void ICanvasObjectInstaller<INode>.Install(ICanvasInstallContext context, INode item)
    {
      renderer.Install(context, item);
    }

    /// <summary>
    /// Creates a shallow copy of this instance.
    /// </summary>
    public object Clone()
    {
      // The wrapped style is not cloned. The copy shares it, the button style and the location
      // parameter with the original.
      return MemberwiseClone();
    }

    /// <summary>
    /// Returns the renderer that is used by this style.
    /// </summary>
    public INodeStyleRenderer Renderer
    {
      get { return renderer; }
    }

    /// <summary>
    /// Gets or sets the node style instance that the button of this decorator node style will be added to.
    /// </summary>
    public INodeStyle Wrapped
    {
      get { return wrapped; }
      set
      {
        // A null value throws, so Wrapped is never null after construction.
        if (value != null)
        {
          wrapped = value;
        }
        else
        {
          throw new ArgumentNullException();
        }
      }
    }
  }
}
