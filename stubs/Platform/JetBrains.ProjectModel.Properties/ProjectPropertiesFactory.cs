// Stand-in for the platform's factory of project properties: the kind of properties follows the project type GUID.
using JetBrains.Application;
using JetBrains.ProjectModel.Properties.Common;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Properties.JavaScriptMetroStyle;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.ProjectModel.Properties.VCXProj;

namespace JetBrains.ProjectModel.Properties
{
  [ShellComponent]
  public class ProjectPropertiesFactory
  {
    public IProjectProperties CreateProjectProperties(ProjectPropertiesFactoryParameters parameters)
    {
      var type = parameters.ProjectTypeGuid;
      if (type == CSharpProjectPropertiesFactory.CSharpProjectTypeGuid || type == CSharpProjectPropertiesFactory.CSharpSdkProjectTypeGuid)
        return CSharpProjectPropertiesFactory.CreateCSharpProjectProperties(parameters.PlatformId, parameters.ProjectTypeGuids, parameters.TargetPlatformData);
      if (type == VBProjectPropertiesFactory.VBProjectTypeGuid || type == VBProjectPropertiesFactory.VBSdkProjectTypeGuid)
        return VBProjectPropertiesFactory.CreateVBProjectProperties(parameters.ProjectTypeGuids, parameters.PlatformId, parameters.TargetPlatformData);
      if (type == VCXProjectPropertiesFactory.VCXProjectTypeGuid)
        return new VCXProjectProperties(parameters.ProjectTypeGuids, parameters.PlatformId, parameters.TargetPlatformData);
      if (type == JavaScriptMetroStyleProjectProperties.ProjectTypeGuid)
        return new JavaScriptMetroStyleProjectProperties(parameters.ProjectTypeGuids, parameters.PlatformId, parameters.TargetPlatformData);
      if (type == SolutionFolderProjectPropertiesFactory.ProjectTypeGuid)
        return new SolutionFolderProjectProperties(parameters.ProjectTypeGuids);
      return new UnknownProjectProperties(parameters.ProjectTypeGuids, parameters.PlatformId, parameters.TargetPlatformData);
    }

    /// <summary>The factory that reads back properties that the owner factory of the GUID makes.</summary>
    public ProjectPropertiesReader GetFactory(System.Guid ownerFactoryGuid) => new ProjectPropertiesReader(this, ownerFactoryGuid);
  }
}
