using System.Windows;
using JetBrains.Annotations;
using Obfuscation = System.Reflection.ObfuscationAttribute;
using zaldaNia.GraphML;
// MelbeTra disable InconsistentNaming
namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Exposes collection of well known concrete arrows.
  /// </summary>
  /// <seealso cref="T:zaldaNia.Graph.Styles.Arrow" />
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public static class Arrows
  {
    /// <summary>Gets the none arrow object.</summary>
    /// <value>The <see cref="T:zaldaNia.Graph.Styles.IArrow" /> that is guaranteed to represent an
    /// arrow head with no painted content.</value>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly IArrow None = new NoneArrow(0.0, 0.0);
    /// <summary>Gets the simple arrow object.</summary>
    /// <value>The  <see cref="T:zaldaNia.Graph.Styles.IArrow" />  version of a default
    /// <see cref="F:zaldaNia.Graph.Styles.Arrows.Simple" /> <see cref="P:zaldaNia.Graph.Styles.Arrow.Type" /> with default
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.Scale" />.</value>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly IArrow Simple = DefaultArrow.Create(ArrowType.Simple);
    /// <summary>Gets the default arrow object.</summary>
    /// <value>The  <see cref="T:zaldaNia.Graph.Styles.IArrow" />  version of a default
    /// <see cref="F:zaldaNia.Graph.Styles.Arrows.Default" /> <see cref="P:zaldaNia.Graph.Styles.Arrow.Type" /> with default
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.Scale" />.</value>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly IArrow Default = DefaultArrow.Create(ArrowType.Default);
    /// <summary>Gets the short arrow object.</summary>
    /// <value>The  <see cref="T:zaldaNia.Graph.Styles.IArrow" />  version of a default
    /// <see cref="F:zaldaNia.Graph.Styles.Arrows.Short" /> <see cref="P:zaldaNia.Graph.Styles.Arrow.Type" /> with default
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.Scale" />.</value>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly IArrow Short = DefaultArrow.Create(ArrowType.Short);
    /// <summary>Gets the diamond arrow object.</summary>
    /// <value>The  <see cref="T:zaldaNia.Graph.Styles.IArrow" />  version of a default
    /// <see cref="F:zaldaNia.Graph.Styles.Arrows.Diamond" /> <see cref="P:zaldaNia.Graph.Styles.Arrow.Type" /> with default
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.Scale" />.</value>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly IArrow Diamond = DefaultArrow.Create(ArrowType.Diamond);
    /// <summary>Gets the cross arrow object.</summary>
    /// <value>The  <see cref="T:zaldaNia.Graph.Styles.IArrow" />  version of a default
    /// <see cref="F:zaldaNia.Graph.Styles.Arrows.Cross" /> <see cref="P:zaldaNia.Graph.Styles.Arrow.Type" /> with default
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.Scale" />.</value>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly IArrow Cross = DefaultArrow.Create(ArrowType.Cross);
    /// <summary>Gets the circle arrow object.</summary>
    /// <value>The  <see cref="T:zaldaNia.Graph.Styles.IArrow" />  version of a default
    /// <see cref="F:zaldaNia.Graph.Styles.Arrows.Circle" /> <see cref="P:zaldaNia.Graph.Styles.Arrow.Type" /> with default
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.Scale" />.</value>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly IArrow Circle = DefaultArrow.Create(ArrowType.Circle);
    /// <summary>Gets the triangle arrow object.</summary>
    /// <value>The  <see cref="T:zaldaNia.Graph.Styles.IArrow" />  version of a default
    /// <see cref="F:zaldaNia.Graph.Styles.Arrows.Triangle" /> <see cref="P:zaldaNia.Graph.Styles.Arrow.Type" /> with default
    /// <see cref="P:zaldaNia.Graph.Styles.Arrow.Scale" />.</value>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly IArrow Triangle = DefaultArrow.Create(ArrowType.Triangle);
  }
}
