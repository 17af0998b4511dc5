/*
 * Adds a file through the standalone add-file action and then records the addition in a project
 * host built from disk. The constructor passes the folder, location, storage helpers and
 * parameters to the base action and keeps the descriptor builder and the active configuration and
 * platform. DoCommit looks up the added file's project, and the builder runs a callback with a
 * host and mark for that project, where the file is added as an item.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.DocumentModel.Storage;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;
using Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class DeferredProjectAddFileAction : StandaloneAddFileAction
  {
    private readonly IProjectModelDescriptorBuilderFromDisk myProjectModelDescriptorBuilderFromDisk;
    private readonly ISolutionConfigurationAndPlatform myActiveConfigurationAndPlatform;

    public DeferredProjectAddFileAction([NotNull] IProjectFolder parentFolder, [NotNull] FileSystemPath location,
      IDocumentStorageHelpers documentOperations, [NotNull] FileCreationParameters parameters,
      IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk, ISolutionConfigurationAndPlatform activeConfigurationAndPlatform)
      : base(parentFolder, location, documentOperations, parameters)
    {
      myProjectModelDescriptorBuilderFromDisk = projectModelDescriptorBuilderFromDisk;
      myActiveConfigurationAndPlatform = activeConfigurationAndPlatform;
    }

    protected override void DoCommit()
    {
      // An invalid file is never handed to the project host, and the commit then does nothing.
      if(!this.AddedFile.IsValid())
        return;
      var project = this.AddedFile.GetProject();
      // The search descriptor is null when the file has no project, and the builder receives it
      // that way. AddItem runs only inside the callback the builder invokes.
      myProjectModelDescriptorBuilderFromDisk.TryExecuteWithProjectHostAndMark(project?.ToProjectSearchDescriptor(), myActiveConfigurationAndPlatform, (host, mark) =>
      {
        host.AddItem(mark, this.AddedFile);
      });
    }
  }
}
