using System;
using System.Reflection;
using zaldaNia.GraphML;
using zxGs;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// A style that does not paint a node.
/// </summary>
/// <remarks>
/// <para>
/// Use this style to hide default visualizations of a node.
/// </para>
/// </remarks>
[GraphML(Name = "VoidNodeStyle", XmlNamespace = "http://www.graph-styles.example/xml/jalsatro-common/3.0")]
[SingletonSerialization]
[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
public sealed class VoidNodeStyle : Fxkm, ICloneable
{
  /// <summary>
  /// Holds the singleton instance of the <see cref="VoidNodeStyle"/> class.
  /// </summary>
  [GraphML(Name = "Instance")]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [Fxfb]
  public static readonly VoidNodeStyle Instance = new VoidNodeStyle();
  /// <summary>
  /// Private so the shared Instance is the only one; Clone relies on this.
  /// </summary>
  private VoidNodeStyle() { }

  /// <summary>
  /// Gets the singleton style renderer instance that handles rendering this style.
  /// </summary>
  public Nxna Renderer => VoidNodeStyleRenderer.Instance;

  /// <summary>
  /// Return the original because <see cref="VoidNodeStyle"/> is a singleton
  /// </summary>
  /// <returns>This instance</returns>
  public object Clone()
  {
    // Returning this keeps the singleton unique, so reference comparisons against Instance stay
    // valid after cloning.
    return this;
  }
}
