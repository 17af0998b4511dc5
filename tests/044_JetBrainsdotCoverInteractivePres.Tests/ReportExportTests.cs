/*
 * Tests exporting the XML coverage report through XmlReportBuilderPresenter, which is created by
 * reflection with its default strategy over a stub workspace. The presenter's UI hooks are
 * replaced by delegates: the save dialog returns the file the test chose, the yes/no question is
 * recorded and declined, and errors are recorded. The tests check the written file, the remembered
 * folder, the error text for a failed build and the silence after a cancelled one.
 */
using System;
using System.IO;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Progress;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.Reporting;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.Lifetimes;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class ReportExportTests
  {
    // The workspace's side, which the host hands in: the snapshot's name and its report builder.
    private sealed class Workspace : IWorkspacePresentableNameManager, IWorkspaceProgressTracker, IXmlReportBuilder
    {
      public Exception Failure;
      public string GetPresentableName() => "Tests.dll coverage";
      public void SetExplicitPresentableName(string name) => throw new NotSupportedException();
      public SignalId GetPresentableNameChangedSignalId() => throw new NotSupportedException();
      public ProgressId CreateProgressId(Lifetime lifetime, IProgressIndicator progress) => new ProgressId(1);

      /// <summary>
      /// Throws the set failure before writing, so a failed build leaves no file; otherwise it
      /// writes a fixed document that the test compares.
      /// </summary>
      public void BuildReport(string fileName, bool includeEnvironmentSpecificInfo, ProgressId progressId)
      {
        if (Failure != null) throw Failure;
        File.WriteAllText(fileName, "<Root />");
      }
    }

    private string myFolder;
    private Workspace myWorkspace;
    private IReportBuilderPresenter myPresenter;
    private string myAskedDirectory, myAskedName, myQuestion, myError;
    private string myChosenFile;

    [SetUp]
    public void SetUp()
    {
      // NUnit reuses one fixture instance for all its tests, so the recorded answers are cleared
      // before each test.
      myAskedDirectory = myAskedName = myQuestion = myError = myChosenFile = null;
      // Each test gets a fresh folder, which TearDown deletes along with its content.
      myFolder = Path.Combine(Path.GetTempPath(), "044-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(myFolder);
      myWorkspace = new Workspace();
      // Made as the snapshot presentation container makes its components.
      var settings = Activator.CreateInstance(typeof(IGlobalSettingsProvider).Assembly.GetType("JetBrains.dotCover.Interactive.Core.Settings.Model.GlobalSettingsProvider"), new SettingsStore());
      var assembly = typeof(IReportBuilderPresenter).Assembly;
      // The workspace stub fills both workspace arguments of the strategy.
      var strategy = Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.DefaultReportBuilderPresenterStrategy"), Lifetime.Eternal, settings, myWorkspace, myWorkspace);
      myPresenter = (IReportBuilderPresenter) Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.XmlReportBuilderPresenter"), myWorkspace, strategy);
      // What the reporting view binds: the save dialog answers with the file the user chose.
      var uiTaskExecutor = new UITaskExecutor();
      myPresenter.ExecuteActionWithUIProgress = (cancellable, task) => uiTaskExecutor.FreeThreaded.ExecuteTask("Export coverage report", cancellable, task);
      myPresenter.ShowExportDialog = (format, name, directory, extension) =>
      {
        myAskedName = name;
        myAskedDirectory = directory;
        // Returns whatever file the test has set, null included.
        return myChosenFile;
      };
      myPresenter.ShowYesNoDialog = question =>
      {
        myQuestion = question;
        // Declines the question asked after a successful export.
        return false;
      };
      myPresenter.ShowErrorDialog = error => myError = error;
    }

    [TearDown]
    public void TearDown() => Directory.Delete(myFolder, true);

    [Test]
    public void ExportWritesTheReportWhereTheUserChoseAndRemembersTheFolder()
    {
      myChosenFile = Path.Combine(myFolder, "report.xml");
      myPresenter.Build();

      Assert.That(File.ReadAllText(myChosenFile), Is.EqualTo("<Root />"));
      // The suggested file name is the workspace's presentable name.
      Assert.That(myAskedName, Is.EqualTo("Tests.dll coverage"));
      Assert.That(myQuestion, Does.StartWith("Report has been successfully generated"));
      Assert.That(myError, Is.Null);

      // The next export's dialog opens in the folder of the last one.
      myChosenFile = null;
      myPresenter.Build();
      // The folder comes from the file chosen in the first export.
      Assert.That(myAskedDirectory, Is.EqualTo(myFolder));
    }

    [Test]
    public void FailedExportIsReportedAndCancelledOneIsNot()
    {
      myChosenFile = Path.Combine(myFolder, "report.xml");
      myWorkspace.Failure = new IOException("disk full");
      myPresenter.Build();
      // The error text is a fixed prefix followed by the exception's message.
      Assert.That(myError, Is.EqualTo("Failed to create report. disk full"));
      Assert.That(myQuestion, Is.Null);

      myError = null;
      // A cancellation is neither reported as an error nor followed by the success question.
      myWorkspace.Failure = new OperationCanceledException();
      myPresenter.Build();
      Assert.That(myError, Is.Null);
      Assert.That(myQuestion, Is.Null);
    }
  }
}
