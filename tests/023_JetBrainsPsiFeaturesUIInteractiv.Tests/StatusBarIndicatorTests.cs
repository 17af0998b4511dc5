using System.Linq;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator;
using JetBrains.TextControl.DataContext;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Tests
{
  public class StatusBarIndicatorTests
  {
    [Test]
    public void TheStatusBarShowsTheAnalysisStateAndGoesToTheErrors()
    {
      var editors = new NextPrevActionsTests.Editors();
      using var swea = new SweaSolution(editors);
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Editor's file", ProjectModelDataConstants.PROJECT_MODEL_ELEMENT, _ => editors.Current);
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Editor", TextControlDataConstants.TEXT_CONTROL, _ => editors.CurrentTextControl);
      var folder = new ProjectFolderImpl(null, null, FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory));
      var a = NextPrevActionsTests.AddFile(folder, "A.cs").ToSourceFile().Ptr();
      var error = new StaticIssueType("CS0103", Severity.ERROR);
      swea.Get<HighlightingResultsMap>().SetStageResults(a, "compile", new Issue(error, a, "a1", new TextRange(10, 12)), new Issue(error, a, "a2", new TextRange(30, 31)));
      var configuration = swea.Get<SolutionAnalysisConfiguration>();
      configuration.Enabled.Value = true;
      configuration.Loaded.Value = true;
      swea.Get<SolutionAnalysisManager>().Loaded = true;

      // The analysis reports to its indicator; the status bar's and the errors view's follow it.
      var indicator = (SolutionAnalysisIndicatorWrapper) swea.Get<ISolutionAnalysisIndicator>();
      var statusBar = swea.Host.Indicators;
      Assert.That(statusBar.Count, Is.EqualTo(1), "the files count shows only with errors");
      indicator.SetFilesErrorsOrWarningsCountsText("1 file with errors");
      indicator.SetState(IndicatorState.Ready | IndicatorState.HasErrors);
      Assert.That(indicator.ErrorsViewIndicator.State.Value, Is.EqualTo(IndicatorState.Ready | IndicatorState.HasErrors));
      var progress = statusBar.Single(item => item.Priority == 900);
      var filesCount = statusBar.Single(item => item.Priority == 899);
      Assert.That(((FilesCountStatusIndicatorAutomation) filesCount.Content.Value).Label.Value, Is.EqualTo("1 file with errors"));
      Assert.That(((RoundProgressStatusControlAutomation) progress.Content.Value).RoundIcon.Value,
        Is.SameAs(SolutionAnalysisIndicatorRoundImages.ourFinsihedErrorsImage));
      Assert.That(progress.TooltipRequested.Fire().Text, Is.EqualTo("1 file with errors"));

      // A click on the files count goes to the next error; the context menu's item to the one after.
      filesCount.Click.Fire();
      Assert.That(NextPrevActionsTests.Place(editors), Is.EqualTo("A.cs:10"));
      var menu = new JetStatusBarIndicator.ContextMenuEventArgs();
      progress.ContextMenu.Fire(menu);
      Assert.That(menu.Menu.Items.Count, Is.EqualTo(9));
      menu.Menu.Items[5].Choose();
      Assert.That(NextPrevActionsTests.Place(editors), Is.EqualTo("A.cs:30"));

      // Without errors the files count goes; a double click shows the errors view.
      indicator.SetState(IndicatorState.Ready);
      Assert.That(statusBar.Count, Is.EqualTo(1));
      progress.DoubleClick.Fire();
      var window = swea.Get<ToolWindowManager>().Classes.GetItem<ErrorsViewToolWindowOldDescriptor>().Instance;
      Assert.That(window.Visible.Value, Is.True);
      Assert.That(((ErrorsViewToolWindowOldContent) window.Content).SweaTreeComponent, Is.SameAs(swea.Get<SweaTreeComponent>()));
    }

    [Test]
    public void TheRoundProgressShowsTheStatesOfTheIndicator()
    {
      using var swea = new SweaSolution();
      var round = new RoundProgressStatusControlAutomation(swea.Lifetime, swea.Host.ShellLocks);

      round.State.Value = IndicatorState.Disabled;
      Assert.That(round.RoundIcon.Value, Is.SameAs(SolutionAnalysisIndicatorRoundImages.ourOffImage));
      round.State.Value = IndicatorState.Ready | IndicatorState.HasWarnings;
      Assert.That(round.RoundIcon.Value, Is.SameAs(SolutionAnalysisIndicatorRoundImages.ourFinsihedWarningsImage));
      round.State.Value = IndicatorState.PausedDueToSystemActivity;
      Assert.That(round.RoundIcon.Value, Is.SameAs(SolutionAnalysisIndicatorRoundImages.ourPausedImage));

      // While analysing, the ring shows the progress: half of it is the middle image, under the animation's frame.
      round.ProgressFraction.Value = 0.5;
      round.State.Value = IndicatorState.Analyzing;
      Assert.That(round.RoundIcon.Value.Name, Does.StartWith(SolutionAnalysisIndicatorRoundImages.ourLoadingProgressImages[4].Name + "+"));
      round.ProgressFraction.Value = 7;
      Assert.That(round.ProgressFraction.Value, Is.EqualTo(1), "the progress is kept within 0 and 1");
    }
  }
}
