/*
 * Pushes edited file properties to the Visual Studio frontend at commit. The build action read
 * from the backend model is sent for the file. The custom tool and its namespace follow only when
 * the properties are the concrete ProjectFileProperties type.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class VsEditFilePropertiesAction : EditFilePropertiesAction
  {
    [NotNull] private readonly IVsProjectModelEditorInterop myProjectModelEditorInterop;

    public VsEditFilePropertiesAction([NotNull] IProjectFile projectFile, [NotNull] Action<IProjectFileProperties> editPropertiesAction,
      [NotNull] IShellLocks locks, [NotNull] IVsProjectModelEditorInterop projectModelEditorInterop)
      : base(projectFile, editPropertiesAction, locks)
    {
      myProjectModelEditorInterop = projectModelEditorInterop;
    }

    public override void Commit()
    {
      // The build action is read for whichever target framework GetRandomTargetFrameworkId
      // returns, so when frameworks differ, only that one's value reaches the frontend.
      var buildAction = ProjectFile.Properties.GetBuildAction(ProjectFile.GetProject().GetRandomTargetFrameworkId());
      var fileSearchDescriptor = ProjectFile.ToProjectFileSearchDescriptor();
      myProjectModelEditorInterop.SetBuildAction(fileSearchDescriptor, buildAction);
      // Any other property implementation leaves the frontend's custom tool and namespace
      // untouched.
      if (ProjectFile.Properties is ProjectFileProperties projectFileProperties)
        myProjectModelEditorInterop.SetCustomTool(fileSearchDescriptor, projectFileProperties.CustomTool, projectFileProperties.CustomToolNamespace);
    }
  }
}
