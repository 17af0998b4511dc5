// Stand-in for the platform's test of a project's flavour: a SharePoint project of workflows (Visual Studio's project
// types of SharePoint and of C# or VB workflows both among its type GUIDs).
using System;
using System.Linq;
using JetBrains.ProjectModel.Properties;

namespace JetBrains.ProjectModel
{
  public static class ProjectSharePointEx
  {
    private static readonly Guid ourSharePoint = new Guid("BB1F664B-9266-4FD6-B973-E1E44974B511");
    private static readonly Guid[] ourWorkflows = {new Guid("14822709-B5A1-4724-98CA-57A101D1B079"), new Guid("D59BE175-2ED0-4C54-BE3D-CDAA9F3214C8")};

    public static bool IsSharepointWorkflow(this IProject project) =>
      project.ProjectProperties is ProjectPropertiesBase properties && properties.ProjectTypeGuids != null &&
      properties.ProjectTypeGuids.Contains(ourSharePoint) && properties.ProjectTypeGuids.Any(ourWorkflows.Contains);
  }
}
