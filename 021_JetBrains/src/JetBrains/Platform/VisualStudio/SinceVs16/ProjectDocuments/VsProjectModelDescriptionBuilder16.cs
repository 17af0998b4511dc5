/*
 * Works out .NET Core platform information for a Visual Studio project hierarchy, first from the
 * items under the project's references folder and otherwise through the inherited detection. The
 * references folder is walked depth-first. Each visible item either yields a framework reference
 * or has its children searched. An item yields a reference from two DTE properties, or, for a
 * virtual folder, from its path when that path sits under the project directory and ends in a
 * tfm\FrameworkDependency\platform pattern. The collected references are combined with the
 * hierarchy's SDK into one DotNetCorePlatformInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.platforms;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Caches;
using JetBrains.ProjectModel.Impl.Build;
using JetBrains.ProjectModel.DotNetCore;
using JetBrains.ProjectModel.ProjectImplementation;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Platforms;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs15.ProjectDocuments;
using JetBrains.Platform.VisualStudio.SinceVs16.Resources;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.DevEnv;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Interop.Declarations.VsShell;
using JetBrains.VsIntegration.Interop.Shim.VsShell.Shell.Hierarchy;
using JetBrains.VsIntegration.ProjectDocuments.Projects.Builder;
using JetBrains.VsIntegration.ProjectModel.HierarchyEvents;
using Microsoft.VisualStudio.Shell.Interop;
using JetBrains.VsIntegration.Shell.ActionManagement;
using JetBrains.VsIntegration.Shell.EnvDte;

// MelbeTra disable EmptyNamespace
namespace JetBrains.Platform.VisualStudio.SinceVs16.ProjectDocuments
{
    [SolutionInstanceComponent(Instantiation.DemandAnyThreadUnsafe)]
    public class VsProjectModelDescriptionBuilder16 : VsProjectModelDescriptionBuilder15
    {
        [UsedImplicitly]
        public VsProjectModelDescriptionBuilder16(
            Lifetime lifetime,
            ISolution solution,
            IPlatformManager platformManager,
            ProjectModelExtensionsContainer projectModelExtensionsContainer,
            IProjectFileExtensions projectFileExtensions,
            VsLocalizer localizer,
            ISolutionCaches solutionCachesConfiguration,
            ProjectFilePropertiesFactory projectFilePropertiesFactory,
            IVsEnvironmentInformation vsEnvironmentInformation,
            IVsModifiedHierarchyItems vsModifiedHitemCollector,
            ILogger logger,
            IVsSolutionEventsTracker solutionEventsTracker,
            RoslynAccess roslynAccess,
            ITargetFrameworkIdDetector targetFrameworkIdDetector,
            OpenFolderSynchronizer openFolderSynchronizer,
            ProjectPropertiesRequests propertiesRequests,
            [NotNull] IEnvDteWrapper dte,
            TargetFrameworkIdInProjectFile targetFrameworkIdInProjectFile,
            JetBrains.VsIntegration.ProjectModel.VsSolutionWrapper vsSolutionWrapper = null)
            : base(
                lifetime,
                solution,
                platformManager,
                projectModelExtensionsContainer,
                projectFileExtensions,
                localizer,
                solutionCachesConfiguration,
                projectFilePropertiesFactory,
                vsEnvironmentInformation,
                vsModifiedHitemCollector,
                logger,
                solutionEventsTracker,
                roslynAccess,
                targetFrameworkIdDetector,
                openFolderSynchronizer,
                propertiesRequests,
                dte,
                targetFrameworkIdInProjectFile,
                vsSolutionWrapper)
        {
        }

        /// <summary>
        /// Reference-derived info takes priority. The base detection runs only when that lookup
        /// returns null, meaning no references folder or no recognisable framework references.
        /// </summary>
        public override DotNetCorePlatformInfo GetDotNetCorePlatform(IVsHierarchy hierarchy)
        {
            var platformRanges = TryGetDotNetCorePlatformInfoFromFrameworkReferences(hierarchy);
            if (platformRanges != null)
            {
                return platformRanges;
            }
            
            return base.GetDotNetCorePlatform(hierarchy);
        }

        [CanBeNull]
        public DotNetCorePlatformInfo TryGetDotNetCorePlatformInfoFromFrameworkReferences(IVsHierarchy hierarchy)
        {
            var root      = VsHierarchyEx.GetRootItem(hierarchy);
            var dependenciesNode = VsHierarchyEx.TryFindReferenceFolderItem(root);
            if (dependenciesNode == null)
            {
                return null;
            }


            var platformRanges = new List<DotNetCoreFrameworkReference>();
            // Fills the list in depth-first order of the visible hierarchy.
            CollectDotNetCorePlatformRanges(dependenciesNode, platformRanges);
            if (!platformRanges.Any()) return null;

            // The SDK is looked up only after at least one reference is found.
            return new DotNetCorePlatformInfo(GetDotNetSdk(hierarchy), platformRanges);
        }

        /// <summary>
        /// Recurses only into items that did not themselves yield a reference, so the children of a
        /// matched item are never inspected. Hidden children are skipped because only
        /// VisibleChildren is traversed.
        /// </summary>
        private void CollectDotNetCorePlatformRanges(VsHierarchyItem hitem, IList<DotNetCoreFrameworkReference> platformRanges)
        {
            var platformRange = TryGetDotNetCorePlatformRange(hitem);
            if (platformRange != null)
            {
                platformRanges.Add(platformRange);
            }
            else
            {
                foreach (var child in hitem.VisibleChildren())
                {
                    CollectDotNetCorePlatformRanges(child, platformRanges);
                }
            }
        }

        
        [CanBeNull]
        private DotNetCoreFrameworkReference TryGetDotNetCorePlatformRange([NotNull] VsHierarchyItem hitem)
        {
            // Items whose extensibility object cannot be wrapped as a DTE project item are not
            // considered at all, including for the virtual-folder strategy.
            var envDteProjectItem = Dte.TryCreateProjectItem(hitem.GetProperty<object>(VSHPROPID.ExtObject));
            if (envDteProjectItem == null)
            {
                return null;
            }
            
            // CatchIgnore swallows exceptions from the property access, so a failing or missing
            // property becomes null and the check below falls through to the next strategy.
            var packageVersion = JetBrains.Util.Logging.Logger.CatchIgnore(()=>envDteProjectItem.Properties.TryGetProperty("TargetingPackVersion")?.Value as string); // "3.0.0-rc2-24006"
            var originalItemSpec = JetBrains.Util.Logging.Logger.CatchIgnore(()=>envDteProjectItem.Properties.TryGetProperty("OriginalItemSpec")?.Value as string);  // /usr/local/share/dotnet/store/x64/netcoreapp3.0/microsoft.aspnetcore.all/3.0.0-rc2-24006/lib/netcoreapp3.0/Microsoft.AspNetCore.All.Runtime.dll
            // Both values are needed. A version without an item spec, or the reverse, falls
            // through to the path-based strategy.
            if (!string.IsNullOrEmpty(packageVersion) && !string.IsNullOrEmpty(originalItemSpec))
            {
                return new DotNetCoreFrameworkReference(originalItemSpec, packageVersion);
            }

            if (hitem.GetGuidPropertySafe(VSHPROPID.TypeGuid) == ItemTypesGuid.VirtualFolder)
            {
                var externalPathString = hitem.TryGetPathString(); // "/usr/local/share/dotnet/shared/Microsoft.NETCore.App/2.2.8/",
                if (!externalPathString.IsNullOrEmpty())
                {
                    // TryParse gives an empty path when the project file name cannot be parsed,
                    // and that case returns null below.
                    var containingProject = FileSystemPath.TryParse(envDteProjectItem.ContainingProject.FileName); // VB demo: ~/Projects/WindowsFormsApp1/WindowsFormsApp1/WindowsFormsApp1.vbproj
                    if (!containingProject.IsEmpty)
                    {
                        return TryExtractPlatformRangeFromPath(externalPathString, containingProject.Directory);
                    }
                }
            }


            return null;
        }

        [CanBeNull]
        private DotNetCoreFrameworkReference TryExtractPlatformRangeFromPath([NotNull] string path, FileSystemPath projectDirectory)
        {
            var projectDirString = projectDirectory.FullPath;
            // The plain StartsWith overload compares culturally and case-sensitively, so a path
            // differing only in letter case from the project directory is rejected.
            if (!path.StartsWith(projectDirString))
            {
                return null;
            }

            var relativePath = path.Split('\\');
            // Fewer than four segments cannot hold the three trailing segments plus any leading
            // path.
            if (relativePath.Length < 4)
            {
                return null;
            }
            
            const string frameworkDependencyDir = "FrameworkDependency";
            if (relativePath[relativePath.Length-2] != frameworkDependencyDir)
            {
                return null;
            }

            var platformString = relativePath[relativePath.Length-1];
            if (DotNetCorePlatformDetectUtil.PlatformLikeStringToFrameworkIdentifier(platformString) == null)
            {
                return null;
            }
            
            // The segment just before FrameworkDependency is treated as the target framework
            // moniker.
            var tfm = TargetFrameworkId.Create(relativePath[relativePath.Length-3]);
            if (tfm.IsNullOrDefault())
            {
                return null;
            }

            // The reference records the platform folder name and the target framework's version as
            // a string, not the item's full path as in the DTE-property strategy.
            return new DotNetCoreFrameworkReference(platformString, tfm.Version.ToString());
        }
    }
}
