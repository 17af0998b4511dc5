using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Specifies the visualization and behavior of a <see cref="T:System.Windows.UIElement" />
  /// object within a graph.
  /// </summary>
  /// <remarks>
  /// Additionally, the style supports the definition of an
  /// <see cref="P:zaldaNia.jalsaTro.UI.Drawing.UIElementNodeStyle.OutlineShape" />.
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class UIElementNodeStyle : UIElementStyle<INode>, INodeOutlineStyle
  {
    /// <summary>
    /// Created on first access to Renderer and then reused, so every node installed by this style
    /// shares one renderer.
    /// </summary>
    private ShapeNodeStyleRenderer renderer;
    private Shape outlineShape;
    /// <summary>
    /// Defaults to 5 on every side, matching the DefaultValue attribute on Insets; change both
    /// together or designers will serialize the wrong default.
    /// </summary>
    private InsetsD visualizationInsets = new InsetsD(5);

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementNodeStyle" /> instance.
    /// </summary>
    public UIElementNodeStyle()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementNodeStyle" /> instance that
    /// uses the given <see cref="T:System.Windows.DataTemplate" />.
    /// </summary>
    /// <param name="template">The template to use.</param>
    public UIElementNodeStyle(DataTemplate template)
      : base(template)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementNodeStyle" /> instance that
    /// uses the given <see cref="T:System.Windows.DataTemplate" /> and tag provider.
    /// </summary>
    /// <param name="template">The template to use.</param>
    /// <param name="userTagProvider">The <see cref="P:zaldaNia.jalsaTro.UI.Drawing.UIElementStyle`1.UserTagProvider" /> to use.</param>
    public UIElementNodeStyle(DataTemplate template, IUserTagProvider userTagProvider)
      : base(template, userTagProvider)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementNodeStyle" /> instance that
    /// uses the given <see cref="T:System.Windows.Controls.DataTemplateSelector" />.
    /// </summary>
    /// <param name="templateSelector">The template selector to use.</param>
    public UIElementNodeStyle(DataTemplateSelector templateSelector)
      : base(templateSelector)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementNodeStyle" /> instance that
    /// uses the given <see cref="T:System.Windows.Controls.DataTemplateSelector" />.
    /// </summary>
    /// <param name="templateSelector">The template selector to use.</param>
    /// <param name="userTagProvider">The <see cref="P:zaldaNia.jalsaTro.UI.Drawing.UIElementStyle`1.UserTagProvider" /> instance to use.</param>
    public UIElementNodeStyle(DataTemplateSelector templateSelector, IUserTagProvider userTagProvider)
      : base(templateSelector, userTagProvider)
    {
    }

    /// <summary>
    /// Gets the renderer that is responsible for rendering the visual.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1044")]
    public INodeStyleRenderer Renderer
    {
      get
      {
        // Lazy creation lets a subclass override CreateRenderer before the first use; the check is
        // not synchronized, so concurrent first access can create two renderers.
        if (renderer == null)
        {
          renderer = CreateRenderer();
        }
        return renderer;
      }
    }

    /// <summary>
    /// Creates the renderer.
    /// </summary>
    protected virtual ShapeNodeStyleRenderer CreateRenderer()
    {
      // Subclasses may return a derived renderer, but Install casts Renderer back to
      // ShapeNodeStyleRenderer, so the type must stay compatible.
      return new ShapeNodeStyleRenderer();
    }
    
    /// <summary>
    /// The visualization insets of the node for the rendering.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "5")]
    public InsetsD Insets
    {
      get { return visualizationInsets; }
      set { visualizationInsets = value; }
    }

    /// <summary>
    /// Returns an outline shape instance, i.e., a
    /// <see cref="T:System.Windows.Shapes.Rectangle" /> whose
    /// width and height properties match the preferred size but can be
    /// customized for a specific node.
    /// </summary>
    /// <returns>A shape instance accuractly describing the outline of the
    /// node this style is associated with.</returns>
    [DefaultValue(null)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Shape OutlineShape
    {
      // Null by default, meaning no custom outline is set.
      get { return outlineShape; }
      set { outlineShape = value; }
    }

    /// <summary>
    /// Installs the given node into the context using the renderer.
    /// </summary>
    /// <param name="context">The context use to install the style.</param>
    /// <param name="item">The node item.</param>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override void Install(ICanvasInstallContext context, INode item)
    {
      ((ShapeNodeStyleRenderer)Renderer).Install(context, item);
    }
  }
}
