/*
 * Backs the information block of the Remote Coverage page with two commands: one opens a help
 * topic, and the other saves the command line tools package as a zip file the user chooses. The
 * package is written inside a non-cancelable task run through the UI task executor. Any exception
 * is caught there and logged, and its message is shown as an error once the task call returns.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.dotCover.ConsoleTools.Product;
using Microsoft.Win32;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel
{
  public class RemoteCoverageInfoViewModel: AAutomation
  {
    private readonly HelpSystem myHelpSystem;
    private readonly IConsoleToolsPackageProvider myConsoleToolsPackageProvider;
    private readonly UITaskExecutorSwitchingImplementation myUiTaskExecutor;

    public RemoteCoverageInfoViewModel([NotNull] HelpSystem helpSystem
      , [NotNull] IConsoleToolsPackageProvider consoleToolsPackageProvider
      , [NotNull] UITaskExecutorSwitchingImplementation uiTaskExecutor)
    {
      if (helpSystem == null)
        throw new ArgumentNullException("helpSystem");
      if (consoleToolsPackageProvider == null)
        throw new ArgumentNullException("consoleToolsPackageProvider");

      myHelpSystem = helpSystem;
      myConsoleToolsPackageProvider = consoleToolsPackageProvider;
      myUiTaskExecutor = uiTaskExecutor;

      LearnMoreCommand = new DelegateCommand(HandleLearnMoreCommand);
      GetServerPackageCommand = new DelegateCommand(HandleGetServerPackageCommand);
    }


    public System.Windows.Input.ICommand LearnMoreCommand { get; private set; }

    public System.Windows.Input.ICommand GetServerPackageCommand { get; private set; }


    private void HandleLearnMoreCommand()
    {
      myHelpSystem.ShowHelp("Remote_Coverage_from_Visual_Studio", HelpSystem.HelpKind.Default);
    }

    private void HandleGetServerPackageCommand()
    {
      var dialog = new SaveFileDialog
      {
        Title = "Save dotCover Command Line Tools Package as",
        CheckFileExists = false,
        FileName = $"JetBrains.dotCover.CommandLineTools.{GlobalDefines.FullMarketingVersionStringWithoutSpaces}.zip",
        Filter = "Zip files (*.zip)|*.zip"
      };

      // ShowDialog returns a nullable bool, and any result other than true, including a dismissed
      // dialog, stops the command.
      if (dialog.ShowDialog() != true)
      {
        return;
      }

      // Set inside the task lambda and read after ExecuteTask returns; it stays empty when the zip
      // is created without error.
      var errorMessage = string.Empty;

      myUiTaskExecutor.CreateExecutor(TaskThreadAffinity.UIThread, null).ExecuteTask(
        "Remote Coverage",
        TaskCancelable.No,
        progress =>
        {
          try
          {
            progress.CurrentItemText = "Creating dotCover command line tools package";

            myConsoleToolsPackageProvider.CreateZip(dialog.FileName);
          }
          catch (Exception ex)
          {
            // The exception is caught inside the task, so the failure is reported by the message
            // box below instead of leaving the executor.
            errorMessage = ex.Message;
            JetBrains.Util.Logging.Logger.LogException(ex);
          }
        }
      );

      // An exception with an empty message is still logged but shows no message box.
      if (!string.IsNullOrEmpty(errorMessage))
      {
        JetBrains.Util.MessageBox.ShowError(errorMessage);
      }
    }
  }
}
