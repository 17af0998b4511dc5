/*
 * When the add-file transaction commits, this passes the newly added project file to a project
 * host, which receives it through AddItem. The host is reached through the disk-based descriptor
 * builder, using the file's project and the active solution configuration and platform. Nothing is
 * sent when the file is no longer valid at commit time.
 */
using JetBrains.Annotations;
using JetBrains.DocumentModel.Storage;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class DeferredProjectAddFileAction : StandaloneAddFileAction
  
  { 
    private readonly IProjectModelDescriptorBuilderFromDisk myProjectModelDescriptorBuilderFromDisk;
    /// <summary>
    /// Configuration and platform passed on every host lookup, so the host that is chosen matches
    /// the solution's active build setup.
    /// </summary>
    private readonly ISolutionConfigurationAndPlatform myActiveConfigurationAndPlatform;

    public DeferredProjectAddFileAction([NotNull] IProjectFolder parentFolder, [NotNull] VirtualFileSystemPath location, IDocumentStorageHelpers documentOperations, FileCreationParameters parameters, IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk, ISolutionConfigurationAndPlatform activeConfigurationAndPlatform) : base(parentFolder, location, documentOperations, parameters)
    {
      myProjectModelDescriptorBuilderFromDisk = projectModelDescriptorBuilderFromDisk;
      myActiveConfigurationAndPlatform = activeConfigurationAndPlatform;
    }

    /// <summary>
    /// The base DoCommit is not called here; the host AddItem call is the whole commit step of this
    /// action.
    /// </summary>
    protected override void DoCommit()
    {
      // Skips the host call when the added file was invalidated before commit.
      if (AddedFile.IsValid())
      {
        // If the file has no project, GetProject() yields null and the builder receives a null
        // descriptor.
        myProjectModelDescriptorBuilderFromDisk.TryExecuteWithProjectHostAndMark(AddedFile.GetProject()?.ToProjectSearchDescriptor(), myActiveConfigurationAndPlatform, (host, mark) => host.AddItem(mark, AddedFile));
      }
    }
  }
}
