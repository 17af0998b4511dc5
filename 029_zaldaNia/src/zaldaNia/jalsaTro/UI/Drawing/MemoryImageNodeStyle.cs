using System;
using System.ComponentModel;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.GraphML.Xaml;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Represents an image node style which keeps the associated image in memory.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, ApplyToMembers = true, Exclude = true)]
  [ContentProperty("BitmapSource")]
  public class MemoryImageNodeStyle : IImageNodeStyle
  {
    /// <summary>
    /// The style renderer that is wrapped by this style.
    /// </summary>
    private readonly ImageNodeStyleRenderer styleRenderer;

    /// <summary>
    /// Image and BitmapSource both read and write this one field, so setting BitmapSource during
    /// markup loading is what changes the rendered image.
    /// </summary>
    private BitmapSource image;
    private Shape outlineShape;

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryImageNodeStyle"/> class.
    /// </summary>
    public MemoryImageNodeStyle()
      : this(new ImageNodeStyleRenderer())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryImageNodeStyle"/> class
    /// using the provided image.
    /// </summary>
    /// <param name="imageSource">The image the style shall render.</param>
    public MemoryImageNodeStyle(BitmapSource imageSource)
      : this(imageSource, new ImageNodeStyleRenderer())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryImageNodeStyle"/> class.
    /// </summary>
    /// <param name="styleRenderer">The style renderer instance that is wrapped by this style.</param>
    public MemoryImageNodeStyle(ImageNodeStyleRenderer styleRenderer)
      : this(null, styleRenderer)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryImageNodeStyle"/> class
    /// using the provided image.
    /// </summary>
    /// <param name="imageSource">The image the style shall render.</param>
    /// <param name="styleRenderer">The style renderer instance that is wrapped by this style.</param>
    public MemoryImageNodeStyle(BitmapSource imageSource, ImageNodeStyleRenderer styleRenderer)
    {
      // No null check is made here, so a null renderer only fails later, when Install or the
      // Renderer getter is used.
      this.styleRenderer = styleRenderer;
      image = imageSource;
    }

    /// <summary>
    /// Returns the style renderer that is wrapped by this style.
    /// </summary>
    /// <value>The style renderer used by this style.</value>
    public INodeStyleRenderer Renderer
    {
      get
      {
        return styleRenderer;
      }
    }

    /// <summary>
    /// Gets the image used by this style.
    /// </summary>
    /// <value>The image to be rendered by <see cref="ImageNodeStyleRenderer"/>
    ///   - this style's style renderer.</value>
    public virtual ImageSource Image
    {
      get { return image; }
    }

    /// <summary>
    /// Gets or sets the outline shape of this style.
    /// </summary>
    /// <value>The outline shape of this style.</value>
    [DefaultValue(null)]
    public Shape OutlineShape
    {
      get { return outlineShape; }
      set
      { outlineShape = value; }
    }

    /// <summary>
    /// Gets and sets the BitmapSource that this image wrapper wraps for serialization purposes.
    /// </summary>
    /// <value>The bitmap source this image wrapper image wraps.</value>
    [GraphML(WriteAsAttribute = XamlAttributeWriteMode.Never)]
    public virtual BitmapSource BitmapSource
    {
      get { return image; }
      set { image = value; }
    }


    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>A clone of this instance.</returns>
    public virtual object Clone()
    {
      // The clone is shallow: it shares the renderer, the bitmap and the outline shape with this
      // instance.
      return MemberwiseClone();
    }

    public virtual void Install(ICanvasInstallContext context, INode item)
    {
      // Installing is handed entirely to the wrapped renderer, so every clone that shares it
      // installs through the same renderer.
      styleRenderer.Install(context, item);
    }
  }

  /// <summary>
  /// Converter from bitmap sources to MemoryImageExtension.
  /// </summary>
  class MemoryImageSourceConverter : ImageSourceConverter
  {
    /// <summary>
    /// Converts the given instance to an <see cref="MemoryImageExtension"/> instance.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      // Only a BitmapSource turned into a MarkupExtension is handled here; every other pair of
      // value and target type falls back to the base image converter.
      if (value is BitmapSource && destinationType == typeof (MarkupExtension))
      {
        return new MemoryImageExtension((BitmapSource)value);
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Returns true if it is possible to convert to <see cref="MemoryImageExtension"/>.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      // The context or its Instance may be null when called outside a property descriptor, and
      // then the base rules apply.
      MemoryImageNodeStyle imageNodeStyle = context != null ? context.Instance as MemoryImageNodeStyle : null;
      if (imageNodeStyle != null)
      {
        // For this style, conversion is only offered while the image is a BitmapSource, so a null
        // image reports false.
        return imageNodeStyle.Image is BitmapSource
          && destinationType == typeof(MarkupExtension);
      }

      return base.CanConvertTo(context, destinationType);
    }
  }
}
