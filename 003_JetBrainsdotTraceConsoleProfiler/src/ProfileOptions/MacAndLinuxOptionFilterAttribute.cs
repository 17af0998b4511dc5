/*
 * Platform filter that reports support exactly when the process is not running under Windows.
 */
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  public class MacAndLinuxOptionFilterAttribute: GlobalOptionFilterBaseAttribute
  {
    protected override bool IsSupported()
    {
      return !PlatformUtil.IsRunningUnderWindows;
    }
  }
}
