/*
 * Recognises SQL Server database projects and chooses the project properties object for them.
 * IsApplicable evaluates the solution entry through the build manager and asks the shared project
 * type service for its type GUID. Only a match with the SQL Server database project GUID lets this
 * updater claim the project. CreateProjectProperties then picks VB or C# properties from the
 * evaluated TargetLanguage property and otherwise defers to the base updater. The constructor only
 * forwards its dependencies to the base class.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.MsBuild.Diagnostics;
using JetBrains.ProjectModel.MsBuild.Internal;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
    [MsBuildProjectLoader]
    internal class SqlServerDatabaseProjectMsBuildProjectUpdater : MsBuildProjectUpdater
    {
        public SqlServerDatabaseProjectMsBuildProjectUpdater(ProjectModelUpdater projectModelUpdater,
            ProjectPropertiesFactory projectPropertiesFactory,
            MSBuildProjectTypeService projectTypeGuidsService,
            MsBuildProjectPropertiesBuilder projectPropertiesBuilder,
            ProjectFilePropertiesFactory projectFilePropertiesFactory,
            MsBuildProjectFilePropertiesBuilder projectFilePropertiesBuilder,
            MsBuildProjectReferencesBuilder projectReferencesBuilder,
            IBuildManagerProvider provider,
            MsBuildErrorConsumers consumers,
            IEnumerable<IMsBuildTargetsProvider> targetsProviders)
            : base(projectModelUpdater, projectPropertiesFactory, projectTypeGuidsService, projectPropertiesBuilder, projectFilePropertiesFactory, projectFilePropertiesBuilder, projectReferencesBuilder, provider, consumers, targetsProviders)
        {
        }

        public override bool IsApplicable(MsBuildProject slnFileProject, BuildManager buildManager)
        {
            // Without an evaluated project instance the type cannot be resolved, so the project is
            // declined rather than claimed.
            var mainProjectInstance = slnFileProject.GetProjectInstance(buildManager);
            if (mainProjectInstance == null)
                return false; // We can be in non-msbuild projectInstance model and try to load sqlproj file.
            // A non-empty GUID already stored on the project wins over any provider's answer, so
            // the solution's declared type decides first.
            var projectTypeGuid = ProjectTypeGuidsService.GetProjectTypeGuid(slnFileProject, mainProjectInstance);
            return projectTypeGuid == ProjectTypesGuid.SqlServerDatabaseProject;
        }

        protected override IProjectProperties CreateProjectProperties(MsBuildProject msBuildProject,
                                                                      [NotNull] ProjectInstance projectInstance,
                                                                      Guid projectTypeGuid,
                                                                      [NotNull] IList<Guid> projectTypeGuids,
                                                                      PlatformID platformId,
                                                                      [NotNull] TargetPlatformData targetPlatformData)
        {
            // An unset property yields no match below, so such projects fall through to the base
            // factory.
            var targetLanguage = projectInstance.GetPropertyValue("TargetLanguage");
            // The comparison is ordinal and case-sensitive: "vb" or "Cs" match neither branch and
            // also reach the base factory.
            if (string.Equals("VB", targetLanguage, StringComparison.Ordinal))
                return VBProjectPropertiesFactory.CreateVBProjectProperties(projectTypeGuids, platformId, targetPlatformData);
            if (string.Equals("CS", targetLanguage, StringComparison.Ordinal))
                return CSharpProjectPropertiesFactory.CreateCSharpProjectProperties(platformId, projectTypeGuids, targetPlatformData);
            return base.CreateProjectProperties(msBuildProject, projectInstance, projectTypeGuid, projectTypeGuids, platformId, targetPlatformData);
        }
    }
}
