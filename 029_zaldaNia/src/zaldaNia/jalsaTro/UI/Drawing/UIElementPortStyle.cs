using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// The style that specifies the visualization and behavior
  /// for port objects within a graph.
  /// </summary>
  /// <remarks>
  /// The <see cref="P:zaldaNia.jalsaTro.UI.Drawing.UIElementPortStyle.RenderSize" /> property controls the
  /// size of the rendering.
  /// It draws its shape in the center of the port's <see cref="P:zaldaNia.jalsaTro.UI.Model.IPort.Location" />.
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class UIElementPortStyle : UIElementStyle<IPort>, IPortUIElementStyle
  {
    /// <summary>
    /// Cached once so that every change notification reuses one args object instead of allocating;
    /// "new" hides a member of the same name in the base style.
    /// </summary>
    private static readonly new PropertyChangedEventArgs RenderSizePropertyChangedArgs =
      new PropertyChangedEventArgs("RenderSize");

    /// <summary>
    /// One renderer per style instance, shared by all ports using this style; it is rebound to each
    /// port before use.
    /// </summary>
    private readonly UIElementPortRenderer renderer = new UIElementPortRenderer();

    /// <summary>
    /// Default size is 10 by 10, drawn centered on the port location, so it reaches 5 units out
    /// each way.
    /// </summary>
    private Size renderSize = new Size(10, 10);

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementPortStyle" /> instance.
    /// </summary>
    public UIElementPortStyle()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementPortStyle" /> instance that
    /// uses the given <see cref="T:System.Windows.DataTemplate" />.
    /// </summary>
    /// <param name="template">The template to use.</param>
    public UIElementPortStyle(DataTemplate template)
      : base(template)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementPortStyle" /> instance that
    /// uses the given <see cref="T:System.Windows.DataTemplate" /> and tag provider.
    /// </summary>
    /// <param name="template">The template to use.</param>
    /// <param name="userTagProvider">The <see cref="P:zaldaNia.jalsaTro.UI.Drawing.UIElementStyle`1.UserTagProvider" /> to use.</param>
    public UIElementPortStyle(DataTemplate template, IUserTagProvider userTagProvider)
      : base(template, userTagProvider)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementPortStyle" /> instance that
    /// uses the given <see cref="T:System.Windows.Controls.DataTemplateSelector" />.
    /// </summary>
    /// <param name="templateSelector">The template selector to use.</param>
    public UIElementPortStyle(DataTemplateSelector templateSelector)
      : base(templateSelector)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementPortStyle" /> instance that
    /// uses the given <see cref="T:System.Windows.Controls.DataTemplateSelector" />.
    /// </summary>
    /// <param name="templateSelector">The template selector to use.</param>
    /// <param name="userTagProvider">The <see cref="P:zaldaNia.jalsaTro.UI.Drawing.UIElementStyle`1.UserTagProvider" /> instance to use.</param>
    public UIElementPortStyle(DataTemplateSelector templateSelector, IUserTagProvider userTagProvider)
      : base(templateSelector, userTagProvider)
    {
    }

    /// <summary>
    /// Returns the associated <see cref="T:zaldaNia.jalsaTro.UI.Drawing.IPortStyleRenderer" />.
    /// </summary>
    /// <returns> An instance of <see cref="T:zaldaNia.jalsaTro.UI.Drawing.UIElementPortRenderer" />.</returns>
    public IPortStyleRenderer Renderer
    {
      get { return renderer; }
    }

    /// <summary>
    /// Gets/sets the dimensions of the port. It is centered at the
    /// port's location.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Size RenderSize
    {
      get { return renderSize; }
      set
      {
        // Raises PropertyChanged only on a real change, so setting the same size again causes no
        // redraw.
        if (renderSize != value)
        {
          renderSize = value;
          OnPropertyChanged(RenderSizePropertyChangedArgs);
        }
      }
    }

    /// <summary>
    /// Adds the item to the context.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override void Install(ICanvasInstallContext context, IPort item)
    {
      renderer.Install(context, item);
    }
  }
}
