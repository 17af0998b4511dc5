/*
 * Defines the product name constant and the subplatform name, which is built from this protocol's
 * relative path.
 */
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.BuildScript
{
  public static class ConstantsPlatformVisualStudio
  {
    public static string ProductName => "MelbeTraPlatformVisualStudio";
  }

  public static class SubplatformPlatformVisualStudioProtocol
  {
    public static readonly SubplatformName Name = new SubplatformName((RelativePath)@"Platform\VisualStudio\Protocol");
  }
}
