/*
 * Throws NUnit's IgnoreException under Mono, so the calling test is reported as ignored.
 */
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.Utils
{
  public class IgnoreTestOnMono
  {
    public static void Ignore(string message)
    {
      if (PlatformUtil.IsRunningOnMono)
        throw new IgnoreException(message);
    }
  }
}
