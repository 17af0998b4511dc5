// Stand-in for the platform's constants of the licences by subscription: the day this build was made, which a
// subscription's licence is compared with (no licence is checked or granted here).
using System;
using System.IO;

namespace JetBrains.Application.BuildScript
{
  public static class UltimateLicensingConstants
  {
    public static DateTime ProductBuiltDateUsedForSubscriptionCheck =>
      File.GetLastWriteTimeUtc(typeof(UltimateLicensingConstants).Assembly.Location).Date;
  }
}
