/*
 * Shares one options page id as a const string, which the language inlines into every use site.
 */
namespace JetBrains.Platform.VisualStudio.Protocol.TemporarilyExposedToFront
{
  public static class VsKeyboardOptionsPageTemporarilyExposedToFront
  {
    public const string Pid = "VsKeyboardOptionsPage";
  }
}
