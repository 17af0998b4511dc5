/*
 * Provides two internal project-menu actions that rebuild project model data from the file system
 * through ProjectModelFromFileSystemHelper. Both are offered only while a solution is present in
 * the data context. The reload action turns the Solution Explorer selection into a set of project
 * paths, awaits a reload that writes a timestamped log in a new temporary folder, and then selects
 * that log in Windows Explorer. The update action starts an update for the active configuration
 * and returns without waiting.
 */
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.I18n;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Platform.VisualStudio.Backend.IDE.SolutionBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using System.Linq;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.ProjectDocuments.Builder.Internal
{
  [Action("Reload projects from file system and collect logs")]
  public class ReloadProjectsFromFileSystemAndCollectLogsAction
    : IExecutableAction,
      IInsertLast<InternalProjectsMenu>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
    }

    /// <summary>
    /// Being async void, Execute hands control back to its caller at the await; the log is selected
    /// in Explorer only after the reload task completes.
    /// </summary>
    public async void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var activeConfig = context.GetComponent<SolutionConfigurationHolder>().GetSolutionActiveConfiguration();
      var selectedHierarchy = context.GetComponent<ISelectedHierarchyInterop>();
      var fileSystemHelper = context.GetComponent<ProjectModelFromFileSystemHelper>();

      // A project contributes its file path. A fake-folder kind contributes its location. Anything
      // else yields an empty path, which the Where clause drops. The hash set keeps a path
      // selected twice only once, so a project with a file and a solution folder give two entries.
      var projects = selectedHierarchy.SelectedProjectModelElements.Value.OfType<IProjectSearchDescriptor>()
        .Select(descriptor =>
        {
          var projectPath = descriptor.ProjectFileLocation;

          if (!projectPath.IsNullOrEmpty())
            return projectPath;

          if (descriptor.ProjectKind == ProjectKind.FAKE_FOLDER)
              return descriptor.ProjectLocation;

          return VirtualFileSystemPath.GetEmptyPathFor(InteractionContext.SolutionContext);
        })
        .Where(path => !path.IsNullOrEmpty())
        .ToJetHashSet();

      // Returning here comes before the temporary folder is created, so an empty selection leaves
      // nothing on disk.
      if (projects.IsEmpty())
      {
        MessageBox.ShowInfo("Select one or several projects in solution explorer to update".NON_LOCALIZABLE());
        return;
      }

      var logFolder = FileSystemDefinition.CreateTemporaryDirectory(CompanySpecificFolderLocations.TempFolder, "SolutionLoader");
      // The local-time stamp has one-second resolution, and each run gets its own new temporary
      // folder.
      var logFilePath = logFolder.Combine($"{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.log");

      await fileSystemHelper
        .ReloadProjectsFromFileSystemAndCollectLogsAsync(activeConfig, projects, logFilePath);

      WindowsExplorer.SelectItem(logFilePath);
    }
  }

  [Action("Update project model from file system")]
  public class UpdateProjectModelFromFileSystemAction
    : IExecutableAction,
      IInsertLast<InternalProjectsMenu>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var activeConfig = context.GetComponent<SolutionConfigurationHolder>().GetSolutionActiveConfiguration();
      // NoAwait starts the update without awaiting it, so Execute returns at once and any result
      // is not observed here.
      context.GetComponent<ProjectModelFromFileSystemHelper>()
          .UpdateProjectModelFromFileSystemAsync(activeConfig).NoAwait();

    }
  }
}
