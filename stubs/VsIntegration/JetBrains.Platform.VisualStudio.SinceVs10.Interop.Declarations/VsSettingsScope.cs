// Stand-in for the IDE integration's declaration of the scopes of Visual Studio's settings store (its __VsSettingsScope).
namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Declarations
{
  public enum VsSettingsScope : uint
  {
    VsSettingsScope_Configuration = 1,
    VsSettingsScope_User = 2
  }
}
