/*
 * Names where a node is aligned: not at all, at its center, at one of its four corners, or at the
 * middle of one of its four sides. Each member has a fixed integer value.
 */
namespace zaldaNia.jalsaTro.UI.Input
{
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  public enum NodeAlignmentPolicy
  {
    /// <summary>
    /// None is 0, so a field of this type that is never set holds None.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    None = 0,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Center = 1,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TopLeft = 2,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    BottomLeft = 3,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TopRight = 4,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    BottomRight = 5,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TopCenter = 6,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    BottomCenter = 7,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    CenterLeft = 8,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    CenterRight = 9,
  }
}
