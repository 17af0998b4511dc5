using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.dotCover.Ide.Core.DocumentSummary.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Options.FilterManagement;
using JetBrains.dotCover.Vs.Presentation.Options.General;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  /// <summary>The coverage tool's options pages, as the options dialog makes them over the IDE's settings: an option set on
  /// a page reaches the settings.</summary>
  [TestFixture]
  public class OptionsPagesTests
  {
    private static T OpenOptionsPage<T>(VsCoverageIde ide, System.Type pageType) where T : class
    {
      ide.SolutionContainer.Register(new OptionsSettingsSmartContext(ide.Settings));
      return (T) ide.SolutionContainer.Create(pageType);
    }

    [Test]
    public void GeneralPagesOptionOfPreloadedTestRunnersReachesTheSettings()
    {
      using var ide = new VsCoverageIde("");
      var page = OpenOptionsPage<SimpleOptionsPage>(ide, typeof(VsGeneralOptionsPage));
      var preloaded = ide.Settings.GetValue((GeneralSettingsKey s) => s.UsePreloadedCoverageTaskRunners);

      page.SetOption("_Use preloaded Unit Test runners", !preloaded);
      Assert.That(ide.Settings.GetValue((GeneralSettingsKey s) => s.UsePreloadedCoverageTaskRunners), Is.EqualTo(!preloaded));
    }

    [Test]
    public void EditorPagesHighlightingModeAndMarkerBarIndicatorReachTheSettings()
    {
      using var ide = new VsCoverageIde("");
      var page = OpenOptionsPage<CustomSimpleOptionsPage>(ide, typeof(VsGeneralOptionsPage).Assembly.GetType("JetBrains.dotCover.Vs.Presentation.Options.Editor.EditorOptionsPage"));

      page.SetOption("Highlight code coverage using:", HighlightingMode.LineBackground);
      page.SetOption("Show document coverage indicator on the marker bar", false);
      Assert.That(ide.Settings.GetValue((HighlightingSettings s) => s.HighlightingMode), Is.EqualTo(HighlightingMode.LineBackground));
      Assert.That(ide.Settings.GetValue((DocumentSummarySettings s) => s.ShowDocumentCoverageIndicator), Is.False);
    }

    [Test]
    public void FilteringPagesFiltersOfStartupProjectCoverageReachTheSettings()
    {
      using var ide = new VsCoverageIde("");
      // The IDE's frame, which the filters' editor opens over, and its prompts.
      ide.Shell.Register(Moq.Mock.Of<JetBrains.Application.UI.Components.IUIApplication>())
        .Register(Moq.Mock.Of<JetBrains.Application.UI.Controls.Dialogs.IPromptWinForm>());
      var page = OpenOptionsPage<CustomSimpleOptionsPage>(ide, typeof(FilteringOptionsPage));
      Assert.That(page.Options, Does.Contain("Additional filters for application / startup project coverage analysis"));

      page.SetOption("Exclude system assemblies", true);
      page.SetOption("Exclude non-solution assemblies", false);
      Assert.That(ide.Settings.GetValue((FilteringSettings s) => s.ExcludeSystemAssemblies), Is.True);
      Assert.That(ide.Settings.GetValue((FilteringSettings s) => s.ExcludeNonSolutionAssemblies), Is.False);
    }
  }
}
