/*
 * Fallback properties factory that matches every project and project type and passes the prepared
 * parameters straight to the shared ProjectPropertiesFactory. Subclasses narrow IsApplicable and
 * override creation for particular project types.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  [ProjectModelExtension]
  internal class MsBuildProjectPropertiesFactoryBase
  {
    /// <summary>
    /// Because this always returns true, the base factory is a candidate for every project type.
    /// </summary>
    public virtual bool IsApplicable(IMsBuildProject msBuildProject, Guid projectTypeGuid)
    {
      return true;
    }

    public virtual IProjectProperties CreateProjectProperties(ProjectPropertiesFactory factory, IMsBuildProject msBuildProject, [CanBeNull] ProjectInstance projectInstance, ProjectPropertiesFactoryParameters parameters)
    {
      return factory.CreateProjectProperties(parameters);
    }
  }
}
