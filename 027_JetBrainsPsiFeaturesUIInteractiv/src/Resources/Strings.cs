/*
 * Typed access to the part's resource strings. One resource manager is built once, when the class
 * is first used, from the assembly's embedded resources. Each property asks it for the key equal
 * to its own name on every read, so nothing is cached per property. A property name and its key
 * must stay identical, including leading underscores and unusual capitals, or the lookup finds
 * nothing.
 */
using System.Resources;
using JetBrains.Application.I18n;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Resources
{
  /// <summary>
  /// The part's strings, read by name from the assembly's resources of this name; a string that
  /// they don't hold is null.
  /// </summary>
  public static class Strings
  {
    /// <summary>
    /// The base name must equal the embedded resource's name. typeof(Strings).Assembly points the
    /// lookup at this assembly's resources and no other.
    /// </summary>
    private static readonly JetResourceManager ourResourceManager = new JetResourceManager(
      new ResourceManager("JetBrains.PsiFeatures.UIInteractive.Features.Resources.Strings", typeof(Strings).Assembly));

    /// <summary>
    /// The leading underscore is part of the key; it is distinct from a key without it.
    /// </summary>
    public static string _CachesSeemsToBeCorrupted_Text => ourResourceManager.GetString("_CachesSeemsToBeCorrupted_Text");

    public static string CannotExecuteTheGoToActionBecauseThere_Text => ourResourceManager.GetString("CannotExecuteTheGoToActionBecauseThere_Text");

    public static string CannotExecuteTheGoToMetadataTokenBecause_Text => ourResourceManager.GetString("CannotExecuteTheGoToMetadataTokenBecause_Text");

    public static string CannotExecuteTheGoToStringBecauseThere_Text => ourResourceManager.GetString("CannotExecuteTheGoToStringBecauseThere_Text");

    public static string CreateTracepoint_Caption => ourResourceManager.GetString("CreateTracepoint_Caption");

    public static string Find_Text => ourResourceManager.GetString("Find_Text");

    public static string GotoActionAction_Text => ourResourceManager.GetString("GotoActionAction_Text");

    public static string GoToFile_Text => ourResourceManager.GetString("GoToFile_Text");

    public static string GotoFileMemberAction_CaptionText => ourResourceManager.GetString("GotoFileMemberAction_CaptionText");

    public static string GotoFileMemberAction_Text => ourResourceManager.GetString("GotoFileMemberAction_Text");

    public static string GoToMetadataTokenActionText => ourResourceManager.GetString("GoToMetadataTokenActionText");

    /// <summary>
    /// The key matches this property's name character for character.
    /// </summary>
    public static string GotoMethodAction_CreateController_CaptionText => ourResourceManager.GetString("GotoMethodAction_CreateController_CaptionText");

    public static string GotoMethodAction_Text => ourResourceManager.GetString("GotoMethodAction_Text");

    public static string GoToStrIngActionText => ourResourceManager.GetString("GoToStrIngActionText");

    public static string GoToSymbol_Text => ourResourceManager.GetString("GoToSymbol_Text");

    public static string GoToText_Text => ourResourceManager.GetString("GoToText_Text");

    public static string LoadingData_Text => ourResourceManager.GetString("LoadingData_Text");

    /// <summary>
    /// This key is distinct from LoadingData_Text above, and the two are looked up separately.
    /// </summary>
    public static string _LoadingData_Text => ourResourceManager.GetString("_LoadingData_Text");

    public static string RecentFilesActionText => ourResourceManager.GetString("RecentFilesActionText");

    public static string SearchEverywhereGoToType_Text => ourResourceManager.GetString("SearchEverywhereGoToType_Text");

    public static string SearchProperties_Caption => ourResourceManager.GetString("SearchProperties_Caption");

    public static string TheSameScope__Text => ourResourceManager.GetString("TheSameScope__Text");

    public static string UnableToApplyReplaceBecauseFileIsNot_Text => ourResourceManager.GetString("UnableToApplyReplaceBecauseFileIsNot_Text");

    public static string UnableToApplyReplaceIn_BecauseItHas_Text => ourResourceManager.GetString("UnableToApplyReplaceIn_BecauseItHas_Text");

    /// <summary>
    /// Reads follow the same lookup as every other property here, with the key equal to the name.
    /// </summary>
    public static string UnableToApplyReplaceTo_BecauseOfInline_Text => ourResourceManager.GetString("UnableToApplyReplaceTo_BecauseOfInline_Text");
  }
}
