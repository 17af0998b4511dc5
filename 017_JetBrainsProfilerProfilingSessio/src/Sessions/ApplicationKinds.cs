/*
 * Extension helpers for ApplicationKind: a display name taken from ApplicationKindHelper, a test
 * for whether a kind is editable, and GuessKind, which maps a stored configuration signature back
 * to a kind by its leading keyword.
 */
using JetBrains.Profiler.ProfilingSessions.Util;
using System;
using System.Globalization;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public static class ApplicationKinds
  {
    public static string GetName(this ApplicationKind appKind)
    {
      return ApplicationKindHelper.GetName(appKind);
    }

    /// <summary>
    /// Only UnitTests and Obsolete are reported as not editable; Obsolete is also what GuessKind
    /// returns for signatures starting with "silverlight".
    /// </summary>
    public static bool IsEditable(this ApplicationKind appKind)
    {
      return appKind != ApplicationKind.UnitTests && appKind != ApplicationKind.Obsolete;
    }

    /// <summary>
    /// Each test is a case-insensitive, invariant-culture prefix match tried in the order below, so
    /// "CoreCLR-x64" yields CoreClr, and both "windows8" and "metro" give MetroApp. A null
    /// signature fails at the first StartsWith call with a NullReferenceException.
    /// </summary>
    public static ApplicationKind GuessKind(string configSignature)
    {
      if (configSignature.StartsWith("standalone", true, CultureInfo.InvariantCulture))
        return ApplicationKind.StandaloneApp;
      if (configSignature.StartsWith("coreclr", true, CultureInfo.InvariantCulture))
        return ApplicationKind.CoreClr;
      if (configSignature.StartsWith("wcf", true, CultureInfo.InvariantCulture))
        return ApplicationKind.WcfLibrary;
      if (configSignature.StartsWith("windowsservice", true, CultureInfo.InvariantCulture))
        return ApplicationKind.WindowsService;
      if (configSignature.StartsWith("iisexpress", true, CultureInfo.InvariantCulture))
        return ApplicationKind.IISExpressApp;
      if (configSignature.StartsWith("iisargument", true, CultureInfo.InvariantCulture))
        return ApplicationKind.IISServer;
      if (configSignature.StartsWith("everything", true, CultureInfo.InvariantCulture))
        return ApplicationKind.AnyProcess;
      if (configSignature.StartsWith("attach", true, CultureInfo.InvariantCulture))
        return ApplicationKind.Attach;
      if (configSignature.StartsWith("windows8", true, CultureInfo.InvariantCulture))
        return ApplicationKind.MetroApp;
      if (configSignature.StartsWith("metro", true, CultureInfo.InvariantCulture))
        return ApplicationKind.MetroApp;
      if (configSignature.StartsWith("mono", true, CultureInfo.InvariantCulture))
        return ApplicationKind.Mono;
      if (configSignature.StartsWith("unity", true, CultureInfo.InvariantCulture))
        return ApplicationKind.Unity;
      if (configSignature.StartsWith("silverlight", true, CultureInfo.InvariantCulture))
        return ApplicationKind.Obsolete;

      // No known prefix matched; the message includes the raw signature in brackets so the stored
      // value can be seen.
      throw new ApplicationException("Profiling mode description is corrupted - no mode is identified: [" + configSignature + "]");
    }
  }
}
