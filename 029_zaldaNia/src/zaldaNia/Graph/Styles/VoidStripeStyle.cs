using System;
using System.Reflection;
using zxGs;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// A stripe style that renders nothing.
  /// 
  /// <para>
  /// Stripes with this style appear invisible, while their content is still shown.
  /// </para>
  /// </summary>
  [zaldaNia.GraphML.SingletonSerialization]
  [zaldaNia.GraphML.GraphML(Name = "VoidStripeStyle", XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0")]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public sealed class VoidStripeStyle : kxly, ICloneable
  {
    /// <summary>
    /// The private constructor keeps Instance as the only object of this type.
    /// </summary>
    private VoidStripeStyle()
    {
      // empty on purpose
    }

    /// <summary>
    /// Gets a <see cref="zxGs.MxTg" /> implementation for rendering the stripes.
    /// </summary>
    public MxTg Renderer
    {
      get
      {
        // A shared renderer that draws nothing is used, while the stripe's content is still shown.
        return VoidStripeStyleRenderer.Instance;
      }
    }

    /// <summary>
    /// Returns this same instance.
    /// </summary>
    /// <returns>The singleton.</returns>
    public object Clone()
    {
      // Cloning returns the same object, because this style has no state to copy.
      return this;
    }

    /// <summary>
    /// Returns the singleton instance.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [zaldaNia.GraphML.GraphML(Name = "Instance")]
    [Fxfb]
    public static readonly VoidStripeStyle Instance = new VoidStripeStyle();
  }
}
