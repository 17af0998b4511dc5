/*
 * Holds the subplatform name for this Visual Studio code, built once from the relative path
 * Platform\VisualStudio and shared through a static readonly field.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.BuildScript
{
  public static class SubplatformPlatformVisualStudio
  {
    public static readonly SubplatformName Name = new SubplatformName((RelativePath)"Platform\\VisualStudio");
  }
}
