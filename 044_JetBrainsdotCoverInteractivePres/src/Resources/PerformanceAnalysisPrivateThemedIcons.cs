/*
 * Declares the compiled themed icon for the performance summary, located by a XAML resource path,
 * an index and a key.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  // MelbeTra disable All
  internal sealed class PerformanceAnalysisPrivateThemedIcons
  {
#pragma warning disable 1591
    
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/PerformanceAnalysisIcons/ThemedIcons.PerformanceAnalysis.Generated.Xaml", 0u, "JetBrainsDotCoverInteractivePresentationResourcesPerformanceAnalysisPerformanceSummary")]
    internal sealed class PerformanceSummary : CompiledIconClass
    {
      /// <summary>
      /// This path, index and key must match the CompiledIconClass attribute above, so change both
      /// together.
      /// </summary>
      internal static IconId Id =
        new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/PerformanceAnalysisIcons/ThemedIcons.PerformanceAnalysis.Generated.Xaml", 0u, "JetBrainsDotCoverInteractivePresentationResourcesPerformanceAnalysisPerformanceSummary");
    }
            #pragma warning restore 1591
  }
}
