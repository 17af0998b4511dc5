/*
 * A stateless port style used through one shared instance. Its renderer is
 * VoidPortStyleRenderer.Instance, so ports that use it draw nothing.
 */
using System;
using System.Reflection;
using zaldaNia.GraphML;
using zxGs;

namespace zaldaNia.Graph.Styles {

  /// <summary>
  /// A port style that does not render ports.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [SingletonSerialization]
  [GraphML(XmlNamespace = "http://www.diagrams.example/xml/jalsatro-common/3.0", Name = "VoidPortStyle")]
  public sealed class VoidPortStyle : uxZs, ICloneable {

    /// <summary>
    /// The sole instance. The constructor is private, so every use of this style refers to this
    /// object.
    /// </summary>
    [GraphML(Name = "Instance")]
    [zxGs.Fxfb]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
#pragma warning disable SA1401
    public static readonly VoidPortStyle Instance = new VoidPortStyle();
#pragma warning restore SA1401

    private VoidPortStyle() {
    }

    public hxhd Renderer {
      get {
        return VoidPortStyleRenderer.Instance;
      }
    }

    /// <summary>
    /// Returns the same object instead of a copy. That keeps the single-instance rule, and it is
    /// harmless because the style holds no state.
    /// </summary>
    public object Clone() {
      return this;
    }
  }
}
