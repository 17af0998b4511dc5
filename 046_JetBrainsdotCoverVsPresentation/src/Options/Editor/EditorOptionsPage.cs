/*
 * Builds the dotCover editor options page, nested under the dotCover page, from three sections.
 * The sections cover highlighting mode and style, a pointer to where colors are customized, and
 * the marker-bar coverage indicator. Each option is bound by lambda to a settings property, so the
 * page reads its choices from those settings and writes them back.
 */
using System.Drawing;
using System.Linq;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.dotCover.Ide.Core.DocumentSummary.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.Lifetimes;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.Options.Editor
{
  [OptionsPage(PageId, "Editor", typeof(HighlightingPrivateThemedIcons.Highlighting), ParentId = DotCoverOptionsPage.PageId, Sequence = 2,
    HelpKeyword = "dotCover__Color_Scheme")]
  internal class EditorOptionsPage : CustomSimpleOptionsPage
  {
    private const string PageId = "dotCoverEditor";

    public EditorOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddHeader("Highlighting");
      // The three radio points map one-to-one onto HighlightingMode values. Both turns on gutter
      // markers and line background together.
      AddRadioOption((HighlightingSettings s) => s.HighlightingMode, "Highlight code coverage using:", null,
        new RadioOptionPoint(HighlightingMode.Markers, "Markers in the left gutter"),
        new RadioOptionPoint(HighlightingMode.LineBackground, "Line background"),
        new RadioOptionPoint(HighlightingMode.Both, "Both markers and line background"));
      AddBoolOption((HighlightingSettings s) => s.ConsiderUnitTestResultsInHighlightingColors,
        (RichText) "Use highlighting to show unit test results");
      // Indent level 1 places this note under the unit-test-results option as its explanation.
      SetIndent(AddText("If disabled, highlighting shows only code coverage"), 1);
      AddBoolOption((HighlightingSettings s) => s.UseShapedMarkers, (RichText) "Use shaped markers (colorblind mode)");

      AddHeader("Highlighting Colors");
      // Colors are not stored on this page. The text only points to the Fonts and Colors dialog,
      // with the path shown in bold.
      var description = new RichText("To customize colors that dotCover uses to highlight code coverage go to ");
      description.Append(new RichText("Visual Studio Options → Environment → Fonts and Colors", new TextStyle(FontStyle.Bold)));
      description.Append(new RichText(" and configure entries beginning with “dotCover”."));
      AddRichText(description);

      AddHeader("Marker Bar");
      AddBoolOption((DocumentSummarySettings s) => s.ShowDocumentCoverageIndicator,
        (RichText) "Show document coverage indicator on the marker bar");
    }
  }
}
