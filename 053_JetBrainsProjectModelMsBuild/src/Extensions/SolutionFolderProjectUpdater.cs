/*
 * Turns a solution-folder entry into a project-model project. IsApplicable accepts only entries
 * whose project type GUID equals the solution-folder type. UpdateOrCreateProject builds bare
 * properties from that type GUID and passes the project model updater a descriptor named after the
 * entry and placed under the given parent.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.ProjectModel.MsBuild.Internal;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Common;
using JetBrains.ProjectModel.References.Impl;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
    [MsBuildProjectLoaderAttribute]
    internal class SolutionFolderProjectUpdater : MsBuildProjectUpdater
    {
        public SolutionFolderProjectUpdater(ProjectModelUpdater projectModelUpdater, ProjectPropertiesFactory projectPropertiesFactory, ProjectFilePropertiesFactory projectFilePropertiesFactory, MsBuildDescriptorBuilderService descriptorBuilderService, SdkReferenceFactory sdkReferenceFactory) : base(projectModelUpdater, projectPropertiesFactory, projectFilePropertiesFactory, descriptorBuilderService, sdkReferenceFactory)
        {
        }

        /// <summary>
        /// The match uses the type GUID alone, and the build manager is not consulted.
        /// </summary>
        public override bool IsApplicable(MsBuildProject msBuildProject, BuildManager buildManager)
        {
            return msBuildProject.ProjectTypeGuid ==
                   SolutionFolderProjectPropertiesFactory.ProjectTypeGuid;
        }

        public override IProject UpdateOrCreateProject(MsBuildProject msBuildProject, IProject parentProject, ISolution solution, BuildManager buildManager)
        {
            var projectTypeGuids = msBuildProject.ProjectTypeGuid;
            // Only the type GUID is filled in; the other factory parameters are an empty GUID
            // collection, two nulls and two empty paths.
            ICollection<Guid> emptyArray = EmptyArray<Guid>.Instance;
            var properties = new ProjectPropertiesFactoryParameters(projectTypeGuids, emptyArray, null, null, FileSystemPath.Empty, FileSystemPath.Empty);
            IProjectProperties projectProperties = ProjectPropertiesFactory.CreateProjectProperties(properties);

            // The descriptor is keyed by the entry's project GUID and placed under parentProject;
            // the updater's resulting project is returned as is.
            var projectDescriptor = ProjectDescriptor.CreateByProjectName(msBuildProject.ProjectGuid, projectProperties, new ProjectPointer(parentProject), msBuildProject.ProjectName);
            return ProjectModelUpdater.UpdateOrCreateProject(projectDescriptor, UpdateFlags.Default);
        }
    }
}
