/*
 * Works out the full reference list of an MSBuild project by running reference-resolving targets
 * through the given BuildManager and then reading the resulting items. Assembly references go into
 * a one-to-list map keyed case-insensitively by file name without extension, so later steps can
 * check by name whether an assembly is already referenced. ProjectReference items become
 * project-to-project descriptors when the target project is loaded in the solution; otherwise the
 * target project file is loaded briefly to find its output assembly. At the end, the NoStdLib
 * hook, which subclasses can override, may add standard libraries before all groups are combined
 * into one descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.MsBuild.Diagnostics;
using JetBrains.ProjectModel.MSBuild;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Properties.VB;
using JetBrains.ProjectModel.Update;
using JetBrains.ProjectModel.Update.SdkReferences;
using JetBrains.ProjectModel.References;
using JetBrains.ProjectModel.References.Impl;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;
using JetBrains.ProjectModel.MsBuild.Internal;
using Microsoft.Build.Exceptions;
using Microsoft.Build.Framework;
using BuildResult = Microsoft.Build.Execution.BuildResult;
using TargetResult = Microsoft.Build.Execution.TargetResult;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
	[ProjectModelExtension]
	public class ProjectReferencesBuilder: IMsBuildProjectReferencesBuilder
	{
		/// <summary>
		/// Protected so that subclasses overriding ProcessNoStdLibProperty can look up platform
		/// library paths.
		/// </summary>
		protected readonly PlatformManager myPlatformManager;
		private readonly MsBuildErrorConsumers myConsumers;
		private readonly AssemblyInfoDatabase myAssemblyInfoDatabase;
		/// <summary>
		/// Extra targets from every provider are appended to the built-in target list on each
		/// build.
		/// </summary>
		private readonly IEnumerable<IMsBuildTargetsProvider> myTargetsProvider;

		public ProjectReferencesBuilder(PlatformManager platformManager, MsBuildErrorConsumers consumers, AssemblyInfoDatabase assemblyInfoDatabase, IEnumerable<IMsBuildTargetsProvider> targetsProvider)
		{
			myPlatformManager = platformManager;
			myConsumers = consumers;
			myAssemblyInfoDatabase = assemblyInfoDatabase;
			myTargetsProvider = targetsProvider;
		}

		/// <summary>
		/// Default builder: applies to any project properties; subclasses narrow this.
		/// </summary>
		public virtual bool IsApplicable(IProjectProperties projectProperties)
		{
			return true;
		}

		/// <summary>
		/// Needs a project instance that is still buildable, since reference items only exist after
		/// the resolve targets run; the ReferencePath items read later also depend on this build.
		/// </summary>
		public virtual IProjectReferencesDescriptor BuildProjectReferences(ProjectInstance projectInstance, IProjectProperties projectProperties, IMsBuildProject msBuildProject, BuildManager buildManager)
		{
			// Assembly references grouped by file name without extension; several entries may
			// share a key, for example the same assembly from target output and from
			// ReferencePath.
			OneToListMap<string, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> references = new OneToListMap<string, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>(StringComparer.OrdinalIgnoreCase);
			List<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> projectReferences = new List<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>();
			List<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> sdkReferences = new List<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>();
			string[] targets = new[] { "BuildOnlySettings", "GetFrameworkPaths", "BeforeResolveReferences", "ResolveAssemblyReferences", "ResolveComReferences", "ResolveSDKReferences", "ImplicitlyExpandTargetFramework", "ImplicitlyExpandTargetPlatform", "ImplicitlyExpandDesignTimeFacades" };
			// Built-in targets keep their order and provider targets follow; the filter drops any
			// name the project does not define, so the request names only existing targets.
			targets = targets.Concat(myTargetsProvider.SelectMany(x => x.TargetsForReferences)).Where(x => projectInstance.Targets.ContainsKey(x)).ToArray();
			Logger.LogMessage("MsBuild: building targets {0}", string.Join(", ", targets.ToArray()));
			// Build messages are routed to the error consumers through the logger created from
			// them.
			BuildResult result = buildManager.Build(new BuildParameters
				{
					Loggers = new[]
						{
							new LoggerX(myConsumers)
						}
				},
				new BuildRequestData(
					projectInstance,
					targets));
			TargetResult targetResult;
			// Targets that produced no result entry are skipped; items from ResolveSDKReferences
			// become SDK descriptors, and items from all other targets become assembly references.
			foreach (string target in targets)
				if (result.ResultsByTarget.TryGetValue(target, out targetResult))
					foreach (ITaskItem item in targetResult.Items)
					{
						string include = item.ItemSpec;
						FileSystemPath path = ToPath(include, msBuildProject.ProjectLocation.Directory);
						if (target == "ResolveSDKReferences")
							AddSdkReference(path, sdkReferences, GetProperties(item));
						else
							AddReference(path, references, GetProperties(item));
					}
			{
				// ReferencePath items are read from the instance after the build, so they include
				// what the resolve targets added to it.
				ICollection<ProjectItemInstance> projectItems = projectInstance.GetItems("ReferencePath");
				foreach (ProjectItemInstance projectItem in projectItems)
				{
					string include = projectItem.EvaluatedInclude;
					FileSystemPath path = ToPath(include, msBuildProject.ProjectLocation.Directory);
					AddReference(path, references, GetProperties(projectItem));
				}
			}
			{
				ICollection<ProjectItemInstance> projectItems = projectInstance.GetItems("ProjectReference");
				foreach (ProjectItemInstance projectItem in projectItems)
				{
					string include = projectItem.EvaluatedInclude;
					// A relative ProjectReference include is taken relative to the referencing
					// project's directory, for example "..\Lib\Lib.csproj".
					var referencePath = FileSystemPath.TryParse(include);
					if (!referencePath.IsAbsolute)
						referencePath = msBuildProject.ProjectLocation.Directory.Combine(referencePath);
					Guid projectGuid;
					IMsBuildProject referencedProject;
					// The Project metadata GUID takes priority; if it is missing or cannot be
					// parsed, projectGuid is Guid.Empty and the project is looked up by path,
					// taking its GUID when found.
					if (Guid.TryParse(projectItem.GetMetadataValue("Project"), out projectGuid))
						referencedProject = msBuildProject.MsBuildSolution.GetProjectByGuid(projectGuid);
					else
					{
						referencedProject = msBuildProject.MsBuildSolution.GetProjectByLocation(referencePath);
						if (referencedProject != null)
							projectGuid = referencedProject.ProjectGuid;
					}
					var properties = GetProperties(projectItem);
					// A project that was not found, or is not loaded, is referenced through its
					// built assembly, keyed by the output file name like any other assembly
					// reference.
					if (referencedProject == null || !referencedProject.IsProjectLoaded)
					{
						FileSystemPath outputAssemblyPath = GetOutputAssemblyPath(buildManager, msBuildProject, projectGuid, referencePath);
						if (!outputAssemblyPath.IsEmpty)
							references.Add(
								outputAssemblyPath.NameWithoutExtension,
								Pair.Of<IProjectReferenceDescriptor, IProjectReferenceProperties>(
									new ProjectToAssemblyReferenceDescriptor(
										TargetFrameworkId.Default,
										AssemblyNameInfo.Empty,
										outputAssemblyPath),
									properties));
						else
						{
							// When the referenced project was not found at all, the cast gives
							// null and no load error is logged.
							var thisProject = msBuildProject as MsBuildProject;
							var anotherProject = referencedProject as MsBuildProject;
							if (thisProject != null && anotherProject != null)
								myConsumers.LogError(new ProjectDependencyLoadFailed(thisProject, anotherProject, projectGuid, outputAssemblyPath));
						}
					}
					else
					{
						// Falls back to the raw include text when no Name metadata is set.
						string referenceName = projectItem.GetMetadataValue("Name");
						if (string.IsNullOrEmpty(referenceName))
							referenceName = include;
						projectReferences.Add(
							Pair.Of(
								(IProjectReferenceDescriptor)new ProjectToProjectReferenceByGuidDescriptor(
									TargetFrameworkId.Default,
									referenceName,
									projectGuid,
									referencePath),
								properties));
					}
				}
				bool noStdLib;
				// A missing or non-boolean NoStdLib value leaves noStdLib false, so standard
				// libraries are considered; only "true" in any case gives true.
				bool.TryParse(projectInstance.GetPropertyValue("NoStdLib"), out noStdLib);
				ProcessNoStdLibProperty(noStdLib, references, projectProperties);
				// Assembly references come first, then project references, then SDK references,
				// combined with LINQ Union.
				return new ProjectReferencesDescriptor(references.Values.Union(projectReferences).Union(sdkReferences).ToList());
			}
		}

		/// <summary>
		/// Copy-local is true unless Private is "False" in any case; an absent value gives true.
		/// </summary>
		private static bool GetCopyLocal(ITaskItem item)
		{
			string privateProperty = item.GetMetadata("Private");
			return !"False".Equals(privateProperty, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// True only when EmbedInteropTypes is "True" in any case; an absent value gives false.
		/// </summary>
		private static bool GetEmbedInteropTypes(ITaskItem item)
		{
			string privateProperty = item.GetMetadata("EmbedInteropTypes");
			return "True".Equals(privateProperty, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A missing Aliases value becomes an empty string.
		/// </summary>
		private static string GetAliases(ITaskItem item)
		{
			string aliases = item.GetMetadata("Aliases");
			return aliases ?? "";
		}

		/// <summary>
		/// Also used for ProjectItemInstance items, which implement ITaskItem.
		/// </summary>
		private static IProjectReferenceProperties GetProperties(ITaskItem item)
		{
			return new ProjectReferenceProperties
				{
					CopyLocal = GetCopyLocal(item),
					AliasList = GetAliases(item),
					EmbedInteropTypes = GetEmbedInteropTypes(item)
				};
		}

		/// <summary>
		/// The map key is the file name without extension, so "C:\lib\Foo.Bar.dll" is stored under
		/// "Foo.Bar" regardless of its directory.
		/// </summary>
		private void AddReference(FileSystemPath path, OneToListMap<string, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> referencesByAssemblyNameIgnoreCase, IProjectReferenceProperties properties)
		{
			// When the assembly database gives no name, a name is built from the file name with no
			// version.
			var assemblyName = AssemblyNameUtil.GetAssemblyNameInfo(path, myAssemblyInfoDatabase) ??
				AssemblyNameInfoFactory.Create(path.NameWithoutExtension, null);
			referencesByAssemblyNameIgnoreCase.Add(
				path.NameWithoutExtension,
				Pair.Of<IProjectReferenceDescriptor, IProjectReferenceProperties>(
					new ProjectToAssemblyReferenceDescriptor(
						TargetFrameworkId.Default,
						assemblyName,
						path),
					properties));
		}

		private void AddSdkReference(FileSystemPath path, List<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> sdkReferences, IProjectReferenceProperties properties)
		{
			// The display name comes from the SDK manifest when it can be read; otherwise the
			// generic "Sdk reference" text is used.
			SdkModuleInfo sdkModule = SdkModuleUtil.GetSdkModuleInfoFromManifest(path);
			var desc = new ProjectToSdkReferenceDescriptor(
				TargetFrameworkId.Default,
				sdkModule != null ? sdkModule.SdkName : "Sdk reference",
				path,
				project => project.GetComponent<SdkReferenceFactory>());
			sdkReferences.Add(Pair.Of<IProjectReferenceDescriptor, IProjectReferenceProperties>(desc, properties));
		}

		/// <summary>
		/// Empty or unparseable text gives FileSystemPath.Empty; a relative path is combined with
		/// baseDir.
		/// </summary>
		private static FileSystemPath ToPath(string pathPart, FileSystemPath baseDir)
		{
			if (string.IsNullOrEmpty(pathPart))
				return FileSystemPath.Empty;
			var path = FileSystemPath.TryParse(pathPart);
			if (path.IsNullOrEmpty())
				return FileSystemPath.Empty;
			if (!path.IsAbsolute)
				path = baseDir.Combine(path);
			return path;
		}

		private FileSystemPath GetOutputAssemblyPath(BuildManager buildManager, IMsBuildProject msBuildProject, Guid targetProjectGuid, FileSystemPath targetProjectPath)
		{
			IMsBuildSolution solution = msBuildProject.MsBuildSolution;
			// Returns Empty for a loaded project, which the caller already turns into a
			// project-to-project reference, and for a project file that does not exist on disk.
			IMsBuildProject targetProject = solution.GetProjectByGuid(targetProjectGuid) ?? solution.GetProjectByLocation(targetProjectPath);
			if (targetProject != null && targetProject.IsProjectLoaded)
				return FileSystemPath.Empty;
			if (!targetProjectPath.ExistsFile)
				return FileSystemPath.Empty;
			var outputPath = FileSystemPath.Empty;
			// The project is loaded only to read its output path and is unloaded in the callback;
			// on a load error outputPath stays Empty.
			solution.ProjectCollection.LoadProject(
				targetProjectPath,
				project =>
				{
					outputPath = project.GetProjectOutput(targetProjectPath.Directory, buildManager);
					solution.ProjectCollection.UnloadProject(project);
				},
				exception => myConsumers.LogError(new MsBuildProjectLoadError(exception))
			);
			return outputPath;
		}

		/// <summary>
		/// Adds mscorlib from the project's platform unless NoStdLib is set and an mscorlib-named
		/// reference is not already present; if the platform is unknown, a warning is logged and
		/// nothing is added.
		/// </summary>
		protected virtual void ProcessNoStdLibProperty(bool noStdLibProperty, OneToListMap<string, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> referencesByAssemblyNameIgnoreCase, IProjectProperties projectProperties)
		{
			var platformInfo = myPlatformManager.GetPlatformInfo(projectProperties.PlatformId);
			if (platformInfo == null)
			{
				Logger.LogMessage(
					LoggingLevel.WARN,
					"PlatformInfo must be found for platformId={0}",
					projectProperties.PlatformId);
				return;
			}
			if (!noStdLibProperty)
				AddReferenceIfNotExists(platformInfo.MscorlibPath, referencesByAssemblyNameIgnoreCase);
		}

		/// <summary>
		/// Removes every entry stored under the path's file name, whichever directories those
		/// entries came from.
		/// </summary>
		protected void RemoveReference(FileSystemPath referencePath, OneToListMap<string, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> referencesByAssemblyNameIgnoreCase)
		{
			referencesByAssemblyNameIgnoreCase.RemoveKey(referencePath.NameWithoutExtension);
		}

		/// <summary>
		/// Any existing entry with the same file name blocks the addition, even if it points to a
		/// different directory; new entries get default reference properties.
		/// </summary>
		protected void AddReferenceIfNotExists(FileSystemPath referencePath, OneToListMap<string, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> referencesByAssemblyNameIgnoreCase)
		{
			var existingReferenceDescriptors = referencesByAssemblyNameIgnoreCase[referencePath.NameWithoutExtension];
			if (existingReferenceDescriptors.Any()) return;
			// Falls back to an empty assembly name when the database has none for the path.
			AssemblyNameInfo assemblyName = myAssemblyInfoDatabase.GetAssemblyName(referencePath) ?? AssemblyNameInfo.Empty;
			var descriptor = new ProjectToAssemblyReferenceDescriptor(TargetFrameworkId.Default, assemblyName, referencePath);
			var properties = new ProjectReferenceProperties();
			referencesByAssemblyNameIgnoreCase.Add(referencePath.NameWithoutExtension, new Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>(descriptor, properties));
		}
	}
}
