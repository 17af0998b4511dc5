/*
 * Declares a compiled themed icon class for an options page icon, pointing at a generated XAML
 * resource. The attribute and the static Id repeat the same resource path, index and name, so they
 * must be changed together.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

// MelbeTra disable once CheckNamespace
namespace JetBrains.dotCover.Vs.Presentation.Resources
{
  #pragma warning disable 1591

  /// <summary>
  /// The outer class only groups nested icon classes; each nested class stands for one icon.
  /// </summary>
  internal sealed class VsInfrastructurePrivateThemedIcons
  {
    [CompiledIconClass(@"JetBrains.dotCover.Vs.Presentation;component/Resources/VsInfrastructureIcons/ThemedIcons.VsInfrastructure.Generated.Xaml", 0, @"JetBrainsDotCoverVsPresentationResourcesVsInfrastructureVsOptionsPage")]
    internal sealed class VsOptionsPage : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Vs.Presentation;component/Resources/VsInfrastructureIcons/ThemedIcons.VsInfrastructure.Generated.Xaml", 0, "JetBrainsDotCoverVsPresentationResourcesVsInfrastructureVsOptionsPage");
    }
  }
}
