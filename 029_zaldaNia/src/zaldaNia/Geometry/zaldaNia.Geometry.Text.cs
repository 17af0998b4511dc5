using System.Reflection;

namespace zaldaNia.Geometry
{
  /// <summary>
  ///   Specifies the symmetry of the smoothing at a bend of a line or spline.
  /// </summary>
  [zaldaNia.GraphML.GraphML(Name = "SmoothingPolicy")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public enum SmoothingPolicy
  {
    /// <summary>
    /// Specifies asymmetric smoothing.
    /// </summary>
    [zaldaNia.GraphML.GraphML(Name = "Asymmetric")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Asymmetric,

    /// <summary>
    /// Specifies symmetric smoothing.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zaldaNia.GraphML.GraphML(Name = "Symmetric")]
    Symmetric
  }
}
