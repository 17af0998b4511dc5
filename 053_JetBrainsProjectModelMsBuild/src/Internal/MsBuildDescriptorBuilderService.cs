/*
 * Turns a loaded MSBuild ProjectInstance into a project descriptor. BuildProjectDescriptor first
 * builds project properties: a factory is chosen by project type and then the properties builders
 * run. From those properties it derives the file properties, the file-properties provider and the
 * file builder, and then runs MsBuildProjectStructureBuilder on the new descriptor.
 * BuildProjectReferencesDescriptor is a later step that needs that descriptor and returns null
 * without it. The platform id and target platform data come from the TargetFramework and
 * TargetPlatformMoniker properties. When the framework version does not parse, the solution's
 * maximum platform version is used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.MsBuild.Diagnostics;
using JetBrains.ProjectModel.MsBuild.Extensions;
using JetBrains.ProjectModel.MSBuild;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CPP;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MsBuildDescriptorBuilderService : IMsBuildDescriptorBuilderService
  {
    private readonly MsBuildProjectTypeService myProjectTypeGuidsService;
    private readonly MsBuildProjectPropertiesBuilderService myProjectPropertiesBuilder;
    private readonly MsBuildProjectReferencesBuilder myProjectReferencesBuilder;
    private readonly MsBuildProjectFilePropertiesBuilderService myProjectFilePropertiesBuilder;
    private readonly MsBuildProjectPropertiesFactory myProjectPropertiesFactory;
    private readonly ProjectFilePropertiesFactory myProjectFilePropertiesFactory;
    private readonly MsBuildErrorConsumers myConsumers;
    private readonly IEnumerable<IMsBuildTargetsProvider> myTargetsProviders;

    public MsBuildDescriptorBuilderService(
      MsBuildProjectTypeService projectTypeGuidsService,
      MsBuildProjectPropertiesBuilderService projectPropertiesBuilder,
      MsBuildProjectReferencesBuilder projectReferencesBuilder,
      MsBuildProjectFilePropertiesBuilderService projectFilePropertiesBuilder,
      MsBuildProjectPropertiesFactory projectPropertiesFactory,
      ProjectFilePropertiesFactory projectFilePropertiesFactory,
      MsBuildErrorConsumers consumers, 
      IEnumerable<IMsBuildTargetsProvider> targetsProviders)
    {
      myProjectTypeGuidsService = projectTypeGuidsService;
      myProjectPropertiesFactory = projectPropertiesFactory;
      myProjectPropertiesBuilder = projectPropertiesBuilder;
      myProjectReferencesBuilder = projectReferencesBuilder;
      myProjectFilePropertiesBuilder = projectFilePropertiesBuilder;
      myProjectPropertiesFactory = projectPropertiesFactory;
      myProjectFilePropertiesFactory = projectFilePropertiesFactory;
      myConsumers = consumers;
      myTargetsProviders = targetsProviders;
    }

    public IProjectDescriptor BuildProjectDescriptor(IMsBuildProject msBuildProject, 
      ProjectInstance projectInstance, BuildManager buildManager)
    {
      Guid projectGuid;
      // If ProjectGuid is missing or malformed, TryParse leaves Guid.Empty, and the descriptor is
      // still created with that value.
      Guid.TryParse(projectInstance.GetPropertyValue("ProjectGuid"), out projectGuid);

      // Properties are built first because the file properties, the file-properties provider and
      // the file builder below are all chosen from them.
      var projectProperties = BuildProjectProperties(msBuildProject, projectInstance);
      var projectFileProperties = 
        myProjectFilePropertiesFactory.CreateProjectFileProperties(projectProperties);

      var descriptor = ProjectDescriptor.CreateByProjectFile(
        projectGuid, projectProperties, null,
        new ProjectFileDescriptor(msBuildProject.ProjectLocation, projectFileProperties));

      var msBuildProjectStructureBuilder = new MsBuildProjectStructureBuilder(
        descriptor, projectInstance, msBuildProject.ProjectLocation.Directory,
        myConsumers, myProjectFilePropertiesFactory.CreateFilePropertiesProvider(projectProperties),
        myProjectFilePropertiesBuilder.GetApplicableBuilder(projectProperties), buildManager, myTargetsProviders);
      // The structure is built before the descriptor is returned, using the descriptor passed to
      // the builder's constructor.
      msBuildProjectStructureBuilder.BuildProjectStructure();

      return descriptor;
    }

    public IProjectReferencesDescriptor BuildProjectReferencesDescriptor(
      IMsBuildProject msBuildProject, ProjectInstance projectInstance, BuildManager buildManager,
      [CanBeNull] IProjectDescriptor projectDescriptor)
    {
      // Reference building reads the descriptor's project properties, so without a descriptor
      // there is nothing to build from.
      if (projectDescriptor == null)
        return null;
      return myProjectReferencesBuilder.BuildProjectReferences(projectInstance,
        projectDescriptor.ProjectProperties, msBuildProject, buildManager);
    }

    private IProjectProperties BuildProjectProperties(IMsBuildProject msBuildProject, ProjectInstance projectInstance)
    {
      var projectProperties = CreateProjectProperties(msBuildProject, projectInstance);
      myProjectPropertiesBuilder.BuildProjectProperties(projectInstance, projectProperties);

      return projectProperties;
    }

    private IProjectProperties CreateProjectProperties(IMsBuildProject msBuildProject, ProjectInstance projectInstance)
    {
      string projectTypeGuidsString = projectInstance.GetPropertyValue("ProjectTypeGuids");
      // The parsed GUIDs are copied into a List so that the primary type GUID can be appended
      // further down.
      var projectTypeGuids = MSBuildProjectUtil.GetProjectTypeGuids(projectTypeGuidsString).ToList();

      string targetFrameworkIdentifier = projectInstance.GetPropertyValue("TargetFrameworkIdentifier");
      string targetFrameworkVersion = projectInstance.GetPropertyValue("TargetFrameworkVersion");

      Guid projectTypeGuid = myProjectTypeGuidsService.GetProjectTypeGuid(msBuildProject, projectInstance);

      var frameworkIdentifier = targetFrameworkIdentifier;
      var targetFrameworkVersionValue = targetFrameworkVersion;
      // A leading "v" is stripped before parsing, so "v4.5" and "4.5" both give version 4.5. An
      // empty TargetFrameworkVersion fails to parse.
      var parsedVersion = targetFrameworkVersion.StartsWith("v")
                            ? System.Version.TryParse(targetFrameworkVersion.Remove(0, 1), out var intVersion)
                            : System.Version.TryParse(targetFrameworkVersion, out intVersion);
      // On a failed parse, intVersion is null. It then takes the solution's MaxPlatformVersion, or
      // stays null if that is null too.
      if (!parsedVersion)
      {
        var actualVersion = msBuildProject.MsBuildSolution.Version.MaxPlatformVersion;
        if(actualVersion != null)
          intVersion = actualVersion;
      }

      // This branch runs only when TargetFrameworkIdentifier is empty. The name used for the
      // platform id becomes ".NETFrameWork". frameworkIdentifier and targetFrameworkVersionValue,
      // which feed TargetPlatformData, keep their original values unless TargetPlatformMoniker
      // replaces them.
      if (targetFrameworkIdentifier.IsNullOrEmpty())
      {
        targetFrameworkIdentifier = ".NETFrameWork";

        var targetPlatformDisplayName = projectInstance.GetPropertyValue("TargetPlatformDisplayName");
        var targetPlatformMoniker /* UWP */ = projectInstance.GetPropertyValue("TargetPlatformMoniker");

        if (!string.IsNullOrEmpty(targetPlatformMoniker))
        {
          // For example, "X, Version=10.0" gives identifier "X" and version "10.0". Without a
          // comma, nothing changes. With a comma but no '=', only the identifier changes.
          var index = targetPlatformMoniker.IndexOf(',');
          if (index >= 0)
          {
            frameworkIdentifier = targetPlatformMoniker.Substring(0, index).Trim();

            var versionIndex = targetPlatformMoniker.IndexOf('=', index);
            // This check stops an '=' in the last position from producing an empty version string.
            if (versionIndex >= 0 && versionIndex < targetPlatformMoniker.Length - 1)
              targetFrameworkVersionValue = targetPlatformMoniker.Substring(versionIndex + 1);
          }
        }
      }

      // Appending the primary type GUID when it is absent guarantees the GUID list in the
      // parameters always contains it.
      if (!projectTypeGuids.Contains(projectTypeGuid))
        projectTypeGuids.Add(projectTypeGuid);

      // The platform id is built from the ".NETFrameWork" default or the declared identifier, plus
      // the parsed or fallback version. TargetPlatformData receives the raw or moniker-derived
      // strings instead, so the two can disagree.
      var frameworkId = JetBrains.Application.platforms.PlatformID.CreateFromName(new FrameworkIdentifier(targetFrameworkIdentifier), intVersion);
      var targetPlatformData = new TargetPlatformData(frameworkIdentifier, targetFrameworkVersionValue);
      
      var parameters = new ProjectPropertiesFactoryParameters(projectTypeGuid, 
          projectTypeGuids, frameworkId, targetPlatformData, 
          FileSystemPath.TryParse(projectInstance.Directory), FileSystemPath.TryParse(projectInstance.FullPath));


      // Hands off to the extension-selected factory, which expects exactly one applicable loader.
      return myProjectPropertiesFactory.CreateProjectProperties(msBuildProject, projectInstance, parameters);
    }
  }
}
