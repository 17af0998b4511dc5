/*
 * Serves localized strings from the Strings resource set of this assembly through a resource
 * manager that is rebuilt on each culture context change. The static constructor subscribes for
 * the whole process lifetime. Each change stores a new lazily created manager, or null when the
 * change carries no new culture component. Every getter looks its key up at call time, so text
 * follows the current culture. When no manager is set, lookups go to the error resource manager
 * instance.
 */
namespace JetBrains.Platform.VisualStudio.SinceVs16.Resources
{
  using JetBrains.Application.I18n;
  using JetBrains.DataFlow;
  using JetBrains.Lifetimes;
  using JetBrains.Util;
  using JetBrains.Util.Logging;
  using System;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Reflection;
  using System.Resources;


  [System.Diagnostics.DebuggerNonUserCode]
  public static class Strings
  {
    private static readonly ILogger ourLog = Logger.GetLogger(typeof(global::JetBrains.Platform.VisualStudio.SinceVs16.Resources.Strings));
    private static Lazy<JetResourceManager> ourResourceManager;


    static Strings()
    {
      // The handler replaces the field rather than updating the existing manager, so a culture
      // switch takes effect on the next access.
      CultureContextComponent.Instance.Change.Advise(Lifetime.Eternal, args =>
      {
        var cultureContextComponent = args.HasNew ? args.New : null;
        // The Lazy wrapper defers creating the manager until ResourceManager.Value is first read
        // after each change. A change with no new component clears the field.
        ourResourceManager = cultureContextComponent != null ? new Lazy<JetResourceManager>(() => cultureContextComponent.CreateResourceManager(@"JetBrains.Platform.VisualStudio.SinceVs16.Resources.Strings", typeof(global::JetBrains.Platform.VisualStudio.SinceVs16.Resources.Strings).Assembly)) : null;
      });
    }


    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static JetResourceManager ResourceManager
    {
      get
      {
        // The field is copied to a local so a culture change between the null check and the Value
        // read cannot turn the field null underneath this getter.
        var resourceManager = ourResourceManager;
        if (resourceManager == null)
          return ErrorJetResourceManager.Instance;

        return resourceManager.Value;
      }
    }


    /// <summary>
    /// Formats through the manager's ChoiceFormatter, used as the IFormatProvider, and returns the
    /// literal ??? when the manager has none.
    /// </summary>
    public static string Choice(string format, params object[] args)
    {
      var formatter = ResourceManager.ChoiceFormatter;
      return formatter == null ? @"???" : string.Format(formatter, format, args);
    }


    /// <summary>
    /// Each property performs a fresh lookup on every read instead of caching, which keeps results
    /// in step with culture changes.
    /// </summary>
    public static string ControlsWhetherTheWarningDialogIsRequiredSettingDescription => ResourceManager.GetString(@"ControlsWhetherTheWarningDialogIsRequiredSettingDescription", null);

    public static string DoNotShowSettingDescription => ResourceManager.GetString(@"DoNotShowSettingDescription", null);

    public static string WarningAboutDPIIssueSettingsSettingDescription => ResourceManager.GetString(@"WarningAboutDPIIssueSettingsSettingDescription", null);

    public static string CompatibilityWarning_Caption => ResourceManager.GetString(@"CompatibilityWarning_Caption", null);
  }
}
