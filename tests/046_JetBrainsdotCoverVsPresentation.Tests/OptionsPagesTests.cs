/*
 * Opens the coverage tool's General, Editor and Filtering options pages from the solution
 * container, sets options by their labels and reads the matching keys back from ide.Settings.
 */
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
    [Test]
    public void AnOptionSetOnTheGeneralEditorAndFilteringPagesReachesTheSettings()
    {
      using var ide = new VsCoverageIde("");
      // The pages are created from the solution container, so the smart context over ide.Settings
      // is registered there first; the pages read and write settings through it.
      ide.SolutionContainer.Register(new OptionsSettingsSmartContext(ide.Settings));
      // The IDE's frame, which the filters' editor opens over, and its prompts.
      ide.Shell.Register(Moq.Mock.Of<JetBrains.Application.UI.Components.IUIApplication>())
        .Register(Moq.Mock.Of<JetBrains.Application.UI.Controls.Dialogs.IPromptWinForm>());
      // Builds a page by type through the container, so the page's constructor dependencies come
      // from it.
      T OpenOptionsPage<T>(System.Type pageType) where T : class => (T) ide.SolutionContainer.Create(pageType);

      var general = OpenOptionsPage<SimpleOptionsPage>(typeof(VsGeneralOptionsPage));
      var preloaded = ide.Settings.GetValue((GeneralSettingsKey s) => s.UsePreloadedCoverageTaskRunners);
      // The option is flipped from its current value, so the assertion proves a write whatever the
      // default is.
      general.SetOption("_Use preloaded Unit Test runners", !preloaded);
      Assert.That(ide.Settings.GetValue((GeneralSettingsKey s) => s.UsePreloadedCoverageTaskRunners), Is.EqualTo(!preloaded));

      // The editor page's type is found by name in the presentation assembly.
      var editor = OpenOptionsPage<CustomSimpleOptionsPage>(typeof(VsGeneralOptionsPage).Assembly.GetType("JetBrains.dotCover.Vs.Presentation.Options.Editor.EditorOptionsPage"));
      editor.SetOption("Highlight code coverage using:", HighlightingMode.LineBackground);
      editor.SetOption("Show document coverage indicator on the marker bar", false);
      Assert.That(ide.Settings.GetValue((HighlightingSettings s) => s.HighlightingMode), Is.EqualTo(HighlightingMode.LineBackground));
      Assert.That(ide.Settings.GetValue((DocumentSummarySettings s) => s.ShowDocumentCoverageIndicator), Is.False);

      var filtering = OpenOptionsPage<CustomSimpleOptionsPage>(typeof(FilteringOptionsPage));
      // The filtering page lists this header among its options.
      Assert.That(filtering.Options, Does.Contain("Additional filters for application / startup project coverage analysis"));
      // Setting one option true and the other false shows that each value is written as given.
      filtering.SetOption("Exclude system assemblies", true);
      filtering.SetOption("Exclude non-solution assemblies", false);
      Assert.That(ide.Settings.GetValue((FilteringSettings s) => s.ExcludeSystemAssemblies), Is.True);
      Assert.That(ide.Settings.GetValue((FilteringSettings s) => s.ExcludeNonSolutionAssemblies), Is.False);
    }
  }
}
