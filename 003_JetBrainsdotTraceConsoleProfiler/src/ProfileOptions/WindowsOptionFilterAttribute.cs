/*
 * Platform filter that reports support exactly when the process is running under Windows.
 */
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  public class WindowsOptionFilterAttribute: GlobalOptionFilterBaseAttribute
  {
    protected override bool IsSupported()
    {
      return PlatformUtil.IsRunningUnderWindows;
    }
  }
}
