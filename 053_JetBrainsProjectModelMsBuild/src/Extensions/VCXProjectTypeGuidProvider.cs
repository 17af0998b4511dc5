/*
 * Reports the C++ project type GUID for a project instance whose Language property is exactly
 * "C++", and Guid.Empty for any other value, empty included.
 */
using System;
using JetBrains.Application;
using JetBrains.ProjectModel.Properties.VCXProj;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  [ShellComponent]
  internal class VCXProjectTypeGuidProvider : IMsBuildProjectTypeGuidProvider
  {
    public Guid TryGetProjectTypeGuid(ProjectInstance projectInstance)
    {
      if (projectInstance.GetPropertyValue("Language") == "C++") return VCXProjectPropertiesFactory.VCXProjectTypeGuid;
      return Guid.Empty;
    }
  }
}
