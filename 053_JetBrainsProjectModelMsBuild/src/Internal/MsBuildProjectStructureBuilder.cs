/*
 * Turns an evaluated MSBuild project into the folder and file tree of a project descriptor.
 * BuildProjectStructure first runs a fixed set of code-generation targets plus those named by
 * target providers, keeping only targets the project defines, then walks the instance's items.
 * Folder items add folders, and other items with a usable build action add files, both into a trie
 * of folder and file nodes rooted at the project directory. The trie is then turned into folder
 * and file descriptors under the project descriptor, with per-file properties filled by the file
 * properties builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.ProjectModel.MsBuild.Diagnostics;
using JetBrains.ProjectModel.MSBuild;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
    internal class MsBuildProjectStructureBuilder
    {
        [NotNull] private readonly ProjectDescriptor myProjectDescriptor;
        [NotNull] private readonly ProjectInstance myProjectInstance;
        [NotNull] private readonly FileSystemPath myProjectLocation;
        [NotNull] private readonly MsBuildErrorConsumers myConsumers;
        /// <summary>
        /// Creates a fresh file properties object for every file node.
        /// </summary>
        [NotNull] private readonly IProjectFilePropertiesProvider myFilePropertiesProvider;
        [NotNull] private readonly IMsBuildProjectFilePropertiesBuilder myProjectFilePropertiesBuilder;
        [NotNull] private readonly BuildManager myBuildManager;
        /// <summary>
        /// Each provider contributes names of extra targets to run before the items are read.
        /// </summary>
        [NotNull] private readonly IEnumerable<IMsBuildTargetsProvider> myTargetsProviders;

        public MsBuildProjectStructureBuilder
            ([NotNull] ProjectDescriptor projectDescriptor,
            [NotNull] ProjectInstance projectInstance,
            [NotNull] FileSystemPath projectLocation,
            [NotNull] MsBuildErrorConsumers consumers,
            [NotNull] IProjectFilePropertiesProvider filePropertiesProvider,
            [NotNull] IMsBuildProjectFilePropertiesBuilder projectFilePropertiesBuilder,
            [NotNull] BuildManager buildManager,
            [NotNull] IEnumerable<IMsBuildTargetsProvider> targetsProviders)
        {
            myFilePropertiesProvider = filePropertiesProvider;
            myProjectFilePropertiesBuilder = projectFilePropertiesBuilder;
            myBuildManager = buildManager;
            myTargetsProviders = targetsProviders;
            myProjectDescriptor = projectDescriptor;
            myProjectInstance = projectInstance;
            myProjectLocation = projectLocation;
            myConsumers = consumers;
        }

        /// <summary>
        /// Each call builds a new trie and appends its folder and file descriptors to
        /// myProjectDescriptor's items again.
        /// </summary>
        public void BuildProjectStructure()
        {
            // Provider targets are appended to the fixed four, and names the project does not
            // define are dropped before the build; a name listed twice stays twice, since no
            // duplicates are removed.
            var targets = new[]
                              {
                                  "GenerateResourcesSource",
                                  "GenerateAssemblyInfo",
                                  "GenerateAdditionalFileItems",
                                  "GenerateInternalsVisibleToFile"
                              }
                .Concat(myTargetsProviders.SelectMany(x => x.TargetsForItems))
                .Where(x => myProjectInstance.Targets.ContainsKey(x))
                .ToArray();
            
            Logger.LogMessage("MsBuild: building targets {0}", string.Join(", ", targets.ToArray()));
            // With no targets left no build runs, and only the items produced by evaluation are
            // read.
            if (targets.Any())
            {
                // LoggerX is built over the error consumers and is the only logger passed to this
                // build.
                var loggerX = new LoggerX(myConsumers);
                var loggers = new LoggerX[] {loggerX};
                var requestData = new BuildRequestData(myProjectInstance, targets);
                // The build runs on myProjectInstance itself, so items created by these targets
                // are part of the Items read below; this is why the build must come before the
                // item walk.
                myBuildManager.Build(new BuildParameters { Loggers = loggers }, requestData);
            }


            ICollection<ProjectItemInstance> items = myProjectInstance.Items;

            // The root node stands for the project directory; every file and folder path is placed
            // relative to it.
            var projectFolderTrie = new ProjectTrieNodeFolder(myProjectLocation.Name, myProjectLocation);
            foreach (var itemInstance in items)
            {
                var itemType = itemInstance.ItemType;
                // Folder items skip the build-action check and Link metadata, and each path
                // component becomes a folder node.
                if (itemInstance.ItemType == "Folder")
                {
                    // Special processing of Folder items needed to build empty folders in project tree.
                    var path = FileSystemPath.TryParse(itemInstance.EvaluatedInclude);
                    // Includes that do not parse to a non-empty path are skipped.
                    if (!path.IsNullOrEmpty())
                    {
                        projectFolderTrie.AddFolder(path);
                    }
                }
                else
                {
                    // Null means the item type is not project content (see GetBuildAction); NONE
                    // items are skipped too.
                    var buildAction = GetBuildAction(itemType);
                    if (buildAction != null && buildAction != BuildAction.NONE)
                    {
                        var path = FileSystemPath.TryParse(itemInstance.EvaluatedInclude);
                        if (!path.IsNullOrEmpty())
                        {
                            // A relative include such as Src\a.cs is resolved against the project
                            // directory; a path rooted at the drive without a drive letter is left
                            // unchanged here.
                            if (!path.IsAbsolute && !path.IsRelativeToDriveRoot())
                            {
                                path = myProjectLocation.Combine(path);
                            }
                            // Drive-root-relative paths are not added to the tree.
                            if (!path.IsRelativeToDriveRoot())
                            {
                                string link = null;
                                // The Link metadata, when present, gives the path the file shows
                                // under in the tree while its real path is kept.
                                foreach (var metadata in itemInstance.Metadata)
                                {
                                    switch (metadata.Name)
                                    {
                                        case "Link":
                                        {
                                            link = metadata.EvaluatedValue;
                                            break;
                                        }
                                    }
                                }
                                projectFolderTrie.AddFile(path, buildAction.Value, link, itemInstance);
                            }
                        }
                    }
                }
            }
            // The root gets the project descriptor as both parent and its own descriptor, so
            // top-level folders and files go straight into the project rather than into an extra
            // folder.
            projectFolderTrie.AddDescriptors(myProjectDescriptor, myProjectDescriptor, myFilePropertiesProvider,
                                             myProjectFilePropertiesBuilder);
        }

        /// <summary>
        /// Returns null for types that only bring in assemblies or imports; for every other type it
        /// returns what MSBuildProjectUtil maps the item type to, which the caller still checks for
        /// null and NONE.
        /// </summary>
        [CanBeNull]
        private BuildAction? GetBuildAction([NotNull] string itemType)
        {
            switch (itemType)
            {
                case "Import":
                case "Reference":
                case "ReferencePath":
                    // Reference dlls.
                    return null;
            }
            return MSBuildProjectUtil.GetBuildActionByItemElement(itemType);
        }

        /// <summary>
        /// Holds the node's file-system path: the folder's own path for folder nodes, the file's
        /// real path for file nodes.
        /// </summary>
        private abstract class ProjectTrieNodeBase
        {
            [NotNull] protected readonly FileSystemPath myFileSystemPath;

            protected ProjectTrieNodeBase([NotNull] FileSystemPath fileSystemPath)
            {
                myFileSystemPath = fileSystemPath;
            }
        }

        /// <summary>
        /// Folder node of the trie; children are looked up by name as items arrive, so a folder
        /// reached from many items becomes one node.
        /// </summary>
        private class ProjectTrieNodeFolder : ProjectTrieNodeBase
        {
            [NotNull] private readonly string myName;
            /// <summary>
            /// Keys ignore case, so Src and src coming from two items end up in the same folder
            /// node.
            /// </summary>
            [NotNull] private readonly Dictionary<string, ProjectTrieNodeFolder> myChildFolders = new Dictionary<string, ProjectTrieNodeFolder>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Files are keyed by build action plus real path: adding the same file twice with one
            /// build action keeps the later item, while two different build actions give two file
            /// nodes.
            /// </summary>
            [NotNull] private readonly Dictionary<Pair<BuildAction, FileSystemPath>, ProjectTrieNodeFile> myChildrenFiles = new Dictionary<Pair<BuildAction, FileSystemPath>, ProjectTrieNodeFile>();

            public ProjectTrieNodeFolder([NotNull] string name, [NotNull] FileSystemPath fileSystemPath) : base(fileSystemPath)
            {
                myName = name;
            }

            /// <summary>
            /// The link is used only when the file lies outside this folder's path; a linked file
            /// inside the project is placed by its real path.
            /// </summary>
            public void AddFile([NotNull] FileSystemPath fileSystemPath, BuildAction buildAction, string linkedPath, [NotNull] ProjectItemInstance itemInstance)
            {
                if (!linkedPath.IsNullOrEmpty() && !myFileSystemPath.IsPrefixOf(fileSystemPath))
                {
                    var path = FileSystemPath.TryParse(linkedPath);
                    if (path.IsNullOrEmpty())
                    {
                        // A link that does not parse raises an assertion, and the file is not
                        // added.
                        AssertionWithSensitiveData.Fail("Can not parse linked file path", Pair.Of("Path", (object) path));
                        return;
                    }
                    FindPathAndAddFile(fileSystemPath, path, buildAction, itemInstance);
                }
                else
                {
                    FindPathAndAddFile(fileSystemPath, fileSystemPath, buildAction, itemInstance);
                }
            }

            /// <summary>
            /// Places a file by virtualPath while storing fileSystemPath in the node. Example: root
            /// C:\P and virtual path C:\P\Src\Util\a.cs give components Src, Util, a.cs; Src and
            /// Util are found or created as folders, and a.cs becomes a file node in Util with the
            /// real path. An empty component list adds nothing.
            /// </summary>
            private void FindPathAndAddFile
                (FileSystemPath fileSystemPath, [NotNull] FileSystemPath virtualPath,
                 BuildAction buildAction, [NotNull] ProjectItemInstance itemInstance)
            {
                var relativePath = virtualPath.ConvertToRelativePath(myFileSystemPath);

                string[] relativePathComponents = relativePath.GetPathComponents();

                var parent = this;
                for (int i = 0; i < relativePathComponents.Length; i++)
                {
                    // The last component names the file itself and is not made a folder.
                    if (i == relativePathComponents.Length - 1)
                    {
                        parent.myChildrenFiles[Pair.Of(buildAction, fileSystemPath)] = new ProjectTrieNodeFile(fileSystemPath, buildAction, itemInstance);
                    }
                    else
                    {
                        parent = AddFolder(parent, relativePathComponents[i]);
                    }
                }
            }

            /// <summary>
            /// Unlike FindPathAndAddFile, every component including the last becomes a folder, so a
            /// folder with no files still shows in the tree.
            /// </summary>
            public void AddFolder([NotNull] FileSystemPath fileSystemPath)
            {
                var relativePath = fileSystemPath.ConvertToRelativePath(myFileSystemPath);

                string[] relativePathComponents = relativePath.GetPathComponents();

                var parent = this;
                for (int i = 0; i < relativePathComponents.Length; i++)
                {
                    parent = AddFolder(parent, relativePathComponents[i]);
                }
            }

            /// <summary>
            /// Returns the existing child with this name, or creates one whose path is the parent's
            /// path combined with the name and registers it so later lookups reuse it.
            /// </summary>
            private static ProjectTrieNodeFolder AddFolder
                ([NotNull] ProjectTrieNodeFolder parent, [NotNull] string folderName)
            {
                ProjectTrieNodeFolder childFolder;
                if (parent.myChildFolders.TryGetValue(folderName, out childFolder))
                {
                    return childFolder;
                }

                // create a new structure
                var oldParent = parent;
                parent = new ProjectTrieNodeFolder(folderName, oldParent.myFileSystemPath.Combine(folderName));
                oldParent.myChildFolders.Add(folderName, parent);

                return parent;
            }

            /// <summary>
            /// Recursive walk that turns the trie into descriptors: with thisDescriptor null a new
            /// folder descriptor is created and added to the parent, otherwise the given descriptor
            /// is reused. In each folder, child folders are emitted before its files.
            /// </summary>
            public void AddDescriptors
                ([NotNull] IProjectFolderDescriptor parentFolderDescriptor,
                [CanBeNull] IProjectFolderDescriptor thisDescriptor,
                [NotNull] IProjectFilePropertiesProvider filePropertiesProvider, [NotNull] IMsBuildProjectFilePropertiesBuilder projectFilePropertiesBuilder)
            {
                IProjectFolderDescriptor projectFolder;
                if (thisDescriptor == null)
                {
                    projectFolder = new ProjectFolderDescriptor(myName, myFileSystemPath, new IProjectItemDescriptor[0]);
                    parentFolderDescriptor.Items.Add(projectFolder);
                }
                else
                {
                    projectFolder = thisDescriptor;
                }

                foreach (var child in myChildFolders.Values)
                {
                    child.AddDescriptors(projectFolder, null, filePropertiesProvider, projectFilePropertiesBuilder);
                }

                foreach (var child in myChildrenFiles.Values)
                {
                    child.AddDescriptors(projectFolder, filePropertiesProvider, projectFilePropertiesBuilder);
                }
            }
        }

        /// <summary>
        /// Leaf node carrying the build action and the MSBuild item whose metadata fills the file's
        /// properties.
        /// </summary>
        private class ProjectTrieNodeFile : ProjectTrieNodeBase
        {
            private readonly BuildAction myBuildAction;
            [NotNull] private readonly ProjectItemInstance myItemInstance;

            public ProjectTrieNodeFile(FileSystemPath fileSystemPath, BuildAction buildAction, [NotNull] ProjectItemInstance itemInstance)
                : base(fileSystemPath)
            {
                myBuildAction = buildAction;
                myItemInstance = itemInstance;
            }

            public void AddDescriptors
                ([NotNull] IProjectFolderDescriptor parentFolderDescriptor, [NotNull] IProjectFilePropertiesProvider filePropertiesProvider,
                 [NotNull] IMsBuildProjectFilePropertiesBuilder projectFilePropertiesBuilder)
            {
                var projectFileProperties = filePropertiesProvider.CreateProjectFileProperties();
                projectFileProperties.BuildAction = myBuildAction;
                // Runs after BuildAction is set, so the builder receives properties that already
                // carry it.
                projectFilePropertiesBuilder.BuildProjectFileProperties(projectFileProperties, myItemInstance);
                var projectFile = new ProjectFileDescriptor(myFileSystemPath, projectFileProperties);
                parentFolderDescriptor.Items.Add(projectFile);
            }
        }
    }
}
