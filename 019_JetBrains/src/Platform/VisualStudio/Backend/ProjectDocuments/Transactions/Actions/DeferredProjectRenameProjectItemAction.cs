/*
 * Renames a project item and mirrors the rename in a project host built from disk. Prepare
 * captures the current text when the item is a file, opens an update session through the
 * descriptor builder, and then runs the base preparation. Commit runs the base rename, commits the
 * session if one was opened, and writes the captured text to the file's location, so Prepare must
 * run before Commit.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;
using Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class DeferredProjectRenameProjectItemAction : StandaloneRenameAction
  {
    private readonly IProjectModelDescriptorBuilderFromDisk myProjectModelDescriptorBuilderFromDisk;
    private readonly DocumentManager myDocumentManager;
    private readonly ISolutionConfigurationAndPlatform myActiveConfigurationAndPlatform;
    /// <summary>
    /// Stays null when the builder never invokes the callback, and Commit then skips the session.
    /// </summary>
    [CanBeNull] private IProjectHostEditItemSession mySession;
    /// <summary>
    /// Holds the text of the file's document, taken in Prepare. It stays null for folders and other
    /// items that are not files.
    /// </summary>
    private string? myOldText;

    public DeferredProjectRenameProjectItemAction([NotNull] IProjectItem projectItem, string newName,
      IShellLocks locks,
      IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk,
      DocumentManager documentManager,
      ISolutionConfigurationAndPlatform activeConfigurationAndPlatform)
      : base(projectItem, newName, locks)
    {
      myProjectModelDescriptorBuilderFromDisk = projectModelDescriptorBuilderFromDisk;
      myDocumentManager = documentManager;
      myActiveConfigurationAndPlatform = activeConfigurationAndPlatform;
    }

    /// <summary>
    /// The document text is read and the update session is opened before base.Prepare runs.
    /// </summary>
    public override void Prepare()
    {
      var projectFile = this.ProjectItem as IProjectFile;
      if (projectFile != null)
      {
        var projectDocument = myDocumentManager.GetOrCreateDocument(projectFile);
        myOldText = projectDocument.GetText();
      }

      var project = this.ProjectItem.GetProject();
      myProjectModelDescriptorBuilderFromDisk.TryExecuteWithProjectHostAndMark(project?.ToProjectSearchDescriptor(), myActiveConfigurationAndPlatform, (host, mark) =>
      {
        mySession = host.UpdateItem(mark, this.ProjectItem);
      });
      base.Prepare();
    }

    /// <summary>
    /// After the base commit, the text captured in Prepare is written to projectFile.Location, with
    /// null as the second argument. Nothing is written when the item is not a file or no text was
    /// captured.
    /// </summary>
    public override void Commit()
    {
      base.Commit();

      if (mySession != null)
        mySession.Commit();

      var projectFile = this.ProjectItem as IProjectFile;
      if (projectFile != null && myOldText != null)
        projectFile.Location.WriteAllText(myOldText, null);
    }
  }
}
