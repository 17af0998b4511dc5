using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Markup;
using Obfuscation = System.Reflection.ObfuscationAttribute;

namespace zaldaNia.Markup.Platform
{
  /// <summary>
  /// Markup extension for <see cref="T:zaldaNia.Graph.Styles.Arrow"/> instances.
  /// </summary>
  [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  public class ArrowExtension : MarkupExtension
  {
    /// <summary>
    /// Constructor for this markup extension.
    /// </summary>
    public ArrowExtension()
    {
      // Defaults match those of Arrow, so an extension with no settings gives the default arrow.
      Type = Graph.Styles.ArrowType.Default;
      Scale = 1.0;
    }
    /// <summary>
    /// Gets or sets the <see cref="T:System.Windows.Media.Pen"/> that will be used to produce arrows.
    /// </summary>
    [DefaultValue(null)]
    public Pen Pen { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="T:System.Windows.Media.Brush"/> that will be used to produce arrows.
    /// </summary>
    [DefaultValue(null)]
    public Brush Brush { get; set; }

    /// <summary>Gets or sets the crop length.</summary>
    /// <remarks>
    /// The crop length defines how much space this <see cref="T:zaldaNia.Graph.Styles.IArrow"/> requires at the source
    /// or target of the edge while painting the actual arrowhead.
    /// </remarks>
    [DefaultValue(0.0)]
    public double CropLength { get; set; }

    /// <summary>
    /// Gets or sets the visual scale in regards to the created <see cref="T:zaldaNia.Graph.Styles.Arrow"/> instance.
    /// </summary>
    [DefaultValue(1.0)]
    public double Scale { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="T:zaldaNia.Graph.Styles.ArrowType"/> to use.
    /// </summary>
    [DefaultValue(Graph.Styles.ArrowType.Default)]
    public Graph.Styles.ArrowType Type { get; set; }

    /// <summary>
    /// Gets or sets whether or not to return a frozen version of the created <see cref="T:zaldaNia.Graph.Styles.Arrow"/>.
    /// </summary>
    [DefaultValue(false)]
    public bool IsFrozen { get; set; }

    /// <summary>
    /// Provides an instance of an appropriate object that represents an <see cref="T:zaldaNia.Graph.Styles.Arrow"/> instance.
    /// </summary>
    /// <remarks>
    /// Will return the immutable concrete arrow if <see cref="P:zaldaNia.Markup.Platform.ArrowExtension.IsFrozen"/> is set to true,
    /// otherwise will return an instance of <see cref="T:zaldaNia.Graph.Styles.Arrow"/>.
    /// </remarks>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Scale is not checked here; a value of zero or less throws once the concrete arrow is
      // built.
      var arrow = new Graph.Styles.Arrow { Type = Type, Pen = Pen, Brush = Brush, CropLength = CropLength, Scale = Scale };

      // Frozen yields the shared immutable concrete arrow; otherwise a mutable Arrow is returned.
      return IsFrozen ? arrow.GetConcrete() : arrow;
    }
  }
}
