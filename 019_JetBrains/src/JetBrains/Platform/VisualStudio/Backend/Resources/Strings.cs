/*
 * Serves the backend's localized strings as static properties. The static constructor subscribes
 * for the process's whole life to culture context changes and replaces a lazily built
 * JetResourceManager on each one. Every property reads through ResourceManager, which falls back
 * to ErrorJetResourceManager.Instance while no context is set.
 */
namespace JetBrains.Platform.VisualStudio.Backend.Resources
{
  using JetBrains.Application.I18n;
  using JetBrains.Lifetimes;
  using System;
  using System.ComponentModel;

  /// <summary>
  /// The backend's strings in the current culture, from the resources of its assembly; the resource manager follows
  /// the culture context.
  /// </summary>
  [System.Diagnostics.DebuggerNonUserCode]
  public static class Strings
  {
    /// <summary>
    /// This field is not readonly because every culture context change reassigns it. It is null
    /// while there is no context. Lazy defers building the manager until the first string is read
    /// after a change.
    /// </summary>
    private static Lazy<JetResourceManager> ourResourceManager;

    static Strings()
    {
      // Lifetime.Eternal means this subscription is never dropped.
      CultureContextComponent.Instance.Change.Advise(Lifetime.Eternal, args =>
      {
        // When the change carries no new value, the component is null, which clears the manager
        // below.
        var cultureContextComponent = args.HasNew ? args.New : null;
        // This base name literal must match the embedded resource name in this class's assembly;
        // renaming the class does not update it.
        ourResourceManager = cultureContextComponent != null
          ? new Lazy<JetResourceManager>(() => cultureContextComponent.CreateResourceManager(@"JetBrains.Platform.VisualStudio.Backend.Resources.Strings",
            typeof(global::JetBrains.Platform.VisualStudio.Backend.Resources.Strings).Assembly))
          : null;
      });
    }

    /// <summary>
    /// The property pattern reads the field once into a local, so a reassignment between the check
    /// and .Value cannot leave it reading null.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static JetResourceManager ResourceManager => ourResourceManager is { } resourceManager ? resourceManager.Value : ErrorJetResourceManager.Instance;

    /// <summary>
    /// Keys are string literals, not nameof, so renaming a property leaves its key unchanged. The
    /// key must match the resource entry exactly.
    /// </summary>
    public static string AttachActionText => ResourceManager.GetString(@"AttachActionText", null);

    public static string CloseAllActionText => ResourceManager.GetString(@"CloseAllActionText", null);

    public static string CollapseAllActionText => ResourceManager.GetString(@"CollapseAllActionText", null);

    public static string CommandsMenus_Header_Text => ResourceManager.GetString(@"CommandsMenus_Header_Text", null);

    public static string DisableReadingThisSolutionFromDisk_Caption => ResourceManager.GetString(@"DisableReadingThisSolutionFromDisk_Caption", null);

    public static string KeyboardOptionPageTitle => ResourceManager.GetString(@"KeyboardOptionPageTitle", null);

    public static string MelbeTraWillReplaceVisualStudioRefactorings_Text_Text => ResourceManager.GetString(@"MelbeTraWillReplaceVisualStudioRefactorings_Text_Text", null);

    public static string ReadMore_Caption => ResourceManager.GetString(@"ReadMore_Caption", null);

    public static string ResumeActionText => ResourceManager.GetString(@"ResumeActionText", null);

    public static string SomeOverriddenVisualStudioCommandsCould_Text_Text => ResourceManager.GetString(@"SomeOverriddenVisualStudioCommandsCould_Text_Text", null);

    public static string StartShellActionText => ResourceManager.GetString(@"StartShellActionText", null);

    public static string SuspendActionText => ResourceManager.GetString(@"SuspendActionText", null);

    /// <summary>
    /// The double underscore is part of the key and must appear the same way in the resources.
    /// </summary>
    public static string SyncSolution__Text => ResourceManager.GetString(@"SyncSolution__Text", null);

    public static string TheListOfOverriddenVisualStudioCommands_Text => ResourceManager.GetString(@"TheListOfOverriddenVisualStudioCommands_Text", null);

    public static string ThePackageHasFailedToExecuteTheAction_Text => ResourceManager.GetString(@"ThePackageHasFailedToExecuteTheAction_Text", null);

    public static string ToggleSuspendedActionText => ResourceManager.GetString(@"ToggleSuspendedActionText", null);

    public static string VisualStudioFeaturesOptionPageTitle => ResourceManager.GetString(@"VisualStudioFeaturesOptionPageTitle", null);

    public static string _IsAboutToOpen_FilesToMakeUndoOperation_Text => ResourceManager.GetString(@"_IsAboutToOpen_FilesToMakeUndoOperation_Text", null);

    public static string _OverrideVisualStudioRefactorings_BoolOption_Text => ResourceManager.GetString(@"_OverrideVisualStudioRefactorings_BoolOption_Text", null);

    /// <summary>
    /// Like the others, this one resolves through the current manager on each read, so it follows
    /// the latest culture context.
    /// </summary>
    public static string _SimplifyVisualStudioMenus_BoolOption_Text => ResourceManager.GetString(@"_SimplifyVisualStudioMenus_BoolOption_Text", null);
  }
}
