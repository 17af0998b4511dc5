// Stand-in for the platform's factory of solution folders' properties: the solution folder project type GUID.
using System;

namespace JetBrains.ProjectModel.Properties.Common
{
  public static class SolutionFolderProjectPropertiesFactory
  {
    public static readonly Guid ProjectTypeGuid = new Guid("2150E333-8FDC-42A3-9474-1A3956D46DE8");
  }
}
