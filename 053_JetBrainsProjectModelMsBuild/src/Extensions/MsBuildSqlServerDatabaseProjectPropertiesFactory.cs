/*
 * Creates properties for SQL Server database projects based on the project's TargetLanguage
 * property. "VB" gives VB project properties, "CS" gives C# project properties, and any other
 * value, including an empty one, falls back to the base factory.
 */
using System;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.Util;
using JetBrains.Util.Extension;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions

{
  [ProjectModelExtension]
  internal class MsBuildSqlServerDatabaseProjectPropertiesFactory : MsBuildProjectPropertiesFactoryBase
  {
    public override bool IsApplicable(IMsBuildProject msBuildProject, Guid projectTypeGuid)
    {
      return projectTypeGuid == ProjectTypesGuid.SqlServerDatabaseProject;
    }

    public override IProjectProperties CreateProjectProperties(ProjectPropertiesFactory factory, IMsBuildProject msBuildProject, ProjectInstance projectInstance, ProjectPropertiesFactoryParameters parameters)
    {
      // This dereferences projectInstance, so unlike the base method, this override needs a
      // non-null instance.
      var lang = projectInstance.GetPropertyValue("TargetLanguage");
      // The comparison is ordinal and case-sensitive, so "vb" or "cs" do not match and fall
      // through to the base factory. The VB and C# factory methods take the type GUIDs and the
      // platform id in opposite order.
      if (string.Equals("VB", lang, StringComparison.Ordinal))
        return VBProjectPropertiesFactory.CreateVBProjectProperties(parameters.ProjectTypeGuids, parameters.PlatformId, parameters.TargetPlatformData);
      if (string.Equals("CS", lang, StringComparison.Ordinal))
        return CSharpProjectPropertiesFactory.CreateCSharpProjectProperties(parameters.PlatformId, parameters.ProjectTypeGuids, parameters.TargetPlatformData);

      // The base call ignores projectInstance and builds from the parameters alone.
      return base.CreateProjectProperties(factory, msBuildProject, projectInstance, parameters);
    }
  }
}
