/*
 * Internal options page nested under the editor behavior page, offering one integer option for the
 * alter delay in milliseconds. It is shown only when the Visual Studio alter, internal visibility
 * and text controls zones are all active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.IDE.UI.Options;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Resources;
using JetBrains.TextControl;
using JetBrains.Platform.VisualStudio.Protocol.Zones;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Ide
{
  [OptionsPage(PID, "Async Typing", typeof(ProjectModelThemedIcons.ProjectInProgress), ParentId = "EditorBehavior",
    NestingType = OptionPageNestingType.INNER_PAGE, Sequence = 10)]
  [ZoneMarker(typeof(IVisualStudioAlterZone), typeof(JetBrains.Application.BuildScript.Application.Zones.IInternalVisibilityZone), typeof(ITextControlsZone))]
  public sealed class AsyncTypingSettingsPage : BeSimpleOptionsPage
  {
    /// <summary>
    /// The new modifier hides the base page's PID member and replaces it with this page's own id.
    /// </summary>
    public new const string PID = "AsyncTyping";

    public AsyncTypingSettingsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext, OptionsPageContext context, AlterSettings settings)
      : base(lifetime, context, optionsSettingsSmartContext, reloadSettingsOnlyManually: false)
    {
      AddHeader("Async typing settings [Internal]");
      // Binds the control to the Delay entry of AlterSettings through its accessor expression.
      AddIntOption(AlterSettingsAccessor.Delay, "Delay (ms)",
        "An delay between passing action to the other side. For testing purposes only.", 0, 1, 3000);
    }
  }
}
