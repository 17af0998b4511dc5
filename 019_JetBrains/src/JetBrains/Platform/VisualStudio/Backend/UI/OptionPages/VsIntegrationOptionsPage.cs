/*
 * Registers a "Visual Studio Features" options page under the editor environment page that lets
 * the user switch two UserInterfaceSettings flags. The constructor builds all of the page's
 * content, so the order of the Add calls is the order shown on the page. The order is a header,
 * then each checkbox followed by its indented explanation.
 */
using System;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Help;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Resources.Icons;
using JetBrains.Application.UI.Utils;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.ProjectModel;
using JetBrains.IDE.UI.Options;
using JetBrains.TextControl;
using JetBrains.UI;
using JetBrains.UI.RichText;
using JetBrains.Util.RichText;

namespace JetBrains.Platform.VisualStudio.Backend.UI.OptionPages
{
  /// <summary>
  /// The PID constant doubles as the page ID. The search tags let the page be found by terms that
  /// do not appear in its title.
  /// </summary>
  [OptionsPage(PID, "Visual Studio Features", typeof(VsOptionPagesThemedIcons.VsShortcutOptionsPage), ParentId = "EnvironmentEditorPage", Sequence = 3,
               HelpKeyword = HelpKeywords.VsIntegration, SearchTags = new [] { "VS", "Visual Studio", "Integration", "Override" },
               NameResourceType = typeof(Strings), NameResourceName = nameof(Strings.VisualStudioFeaturesOptionPageTitle))]
  [ZoneMarker(typeof(IProjectModelZone), typeof(ITextControlsZone))]
  public class VsIntegrationOptionsPage : BeSimpleOptionsPage
  {
    public const string PID = "VsIntegrationOptionsPage";

    public VsIntegrationOptionsPage(
      Lifetime lifetime,
      OptionsPageContext optionsPageContext,
      OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsPageContext, optionsSettingsSmartContext, false)
    {
      AddHeader(Strings.CommandsMenus_Header_Text);
      AddBoolOption((UserInterfaceSettings s) => s.OverrideVsRefactorings, Strings._OverrideVisualStudioRefactorings_BoolOption_Text);
      // Content added inside this using block is indented beneath the preceding checkbox.
      // Disposing the returned scope ends the indentation.
      using (Indent())
      {
        AddText(Strings.MelbeTraWillReplaceVisualStudioRefactorings_Text_Text);
        // The resource is converted from simple markdown so that its markup is rendered as rich
        // text instead of appearing as literal characters.
        AddRichText(RichTextFromSimpleMarkdown.Convert(Strings.TheListOfOverriddenVisualStudioCommands_Text));
      }
      // This option is added after the indentation scope has been disposed, so it sits at the same
      // level as the first checkbox.
      AddBoolOption((UserInterfaceSettings s) => s.HideVsMenus, Strings._SimplifyVisualStudioMenus_BoolOption_Text);
      using (Indent())
      {
        AddText(Strings.SomeOverriddenVisualStudioCommandsCould_Text_Text);
      }
    }
  }
}
