/*
 * Defines the "Editor" options page under the dotCover parent. It binds highlighting mode,
 * unit-test colouring and shaped markers to HighlightingSettings. It points to the Fonts and
 * Colors settings for colours and binds the marker bar indicator toggle to
 * DocumentSummarySettings.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentSummary.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.EditorOptions
{
  [OptionsPage(
    PageId,
    "Editor",
    typeof(HighlightingPrivateThemedIcons.Highlighting),
    ParentId = "dotCover",
    Sequence = 2.0,
    HelpKeyword = "dotCover__Color_Scheme")]
  internal class EditorOptionsPage : CustomSimpleOptionsPage
  {
    private const string PageId = "dotCoverEditor";

    public EditorOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddHeader("Highlighting");

      // Each radio point stores one HighlightingMode value: gutter markers, line background, or
      // both.
      AddRadioOption((HighlightingSettings s) => s.HighlightingMode, "Highlight code coverage using:",
        null, new[]
        {
          new RadioOptionPoint(HighlightingMode.DebugMarkers, "Markers in the left gutter"),
          new RadioOptionPoint(HighlightingMode.DebugLines, "Line background"),
          new RadioOptionPoint(HighlightingMode.DebugMarkersAndLines, "Both markers and line background"),
        });

      // This is the same setting UnitTestsCoverageIndicatorPresentationFactory reads to decide
      // between fail and success icons.
      AddBoolOption((HighlightingSettings s) => s.ConsiderUnitTestResultsInHighlightingColors, "Use highlighting to show unit test results");

      // Indented under the preceding option to read as its explanation.
      SetIndent(AddText("If disabled, highlighting shows only code coverage"));

      AddBoolOption((HighlightingSettings s) => s.UseShapedMarkers, "Use shaped markers (colorblind mode)");
	  
      AddHeader("Highlighting Colors");

			// Colours are not edited on this page; it only tells the user where they are
			// configured.
			var highlightingColorsMessage = new RichText("To customize colors that dotCover uses to highlight code coverage go to ");
      highlightingColorsMessage.Append(new RichText("Visual Studio Options → Environment → Fonts and Colors", new TextStyle(FontStyle.Bold)));
      highlightingColorsMessage.Append(new RichText(" and configure entries beginning with “dotCover”."));

      AddRichText(highlightingColorsMessage);

      AddHeader("Marker Bar");

      // DocumentCoverageErrorStripeIndicator watches this setting live; turning it off clears the
      // presentation and hides indicators in open editors.
      AddBoolOption((DocumentSummarySettings s) => s.ShowDocumentCoverageIndicator,
        "Show document coverage indicator on the marker bar");
    }
  }
}
