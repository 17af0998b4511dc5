/*
 * Turns solution entries into projects of the project model. For an ordinary entry,
 * MsBuildProjectUpdater takes the evaluated MSBuild instance and builds a project descriptor and a
 * references descriptor through the descriptor builder service. It passes both to the
 * ProjectModelUpdater, and for WinJS projects it first adds a Windows SDK reference. A web site
 * entry has no project file, so WebSiteProjectUpdater reads its location, target framework and
 * language from the solution file's WebsiteProperties section. It then fills the descriptor with
 * the site's folders and files, found by scanning the disk and skipping version control folders.
 * IsApplicable tells whether an updater takes an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.changes;
using JetBrains.Application.Extensibility;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.platforms;
using JetBrains.DataFlow;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.MsBuild.Internal;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.WebSite;
using JetBrains.ProjectModel.References;
using JetBrains.ProjectModel.References.Impl;
using JetBrains.ProjectModel.SolutionFileParser;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Caches;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  /// <summary>
  /// Updater for entries loaded as MSBuild projects; it accepts any entry, and derived updaters
  /// narrow that through IsApplicable.
  /// </summary>
  [MsBuildProjectLoaderAttribute]
  internal class MsBuildProjectUpdater : IMsBuildProjectUpdater
  {
    [NotNull]private readonly ProjectModelUpdater myProjectModelUpdater;
    [NotNull]private readonly ProjectPropertiesFactory myProjectPropertiesFactory;
    [NotNull]private readonly ProjectFilePropertiesFactory myProjectFilePropertiesFactory;
    private readonly MsBuildDescriptorBuilderService myDescriptorBuilderService;
    private readonly SdkReferenceFactory mySDKReferenceFactory;

    public MsBuildProjectUpdater([NotNull] ProjectModelUpdater projectModelUpdater, [NotNull] ProjectPropertiesFactory projectPropertiesFactory,
      [NotNull] ProjectFilePropertiesFactory projectFilePropertiesFactory, [NotNull] MsBuildDescriptorBuilderService descriptorBuilderService,
      [NotNull] SdkReferenceFactory sdkReferenceFactory)
    {
      myProjectFilePropertiesFactory = projectFilePropertiesFactory;
      myDescriptorBuilderService = descriptorBuilderService;
      mySDKReferenceFactory = sdkReferenceFactory;
      myProjectModelUpdater = projectModelUpdater;
      myProjectPropertiesFactory = projectPropertiesFactory;
    }

    [NotNull]
    public ProjectModelUpdater ProjectModelUpdater
    {
      get { return myProjectModelUpdater; }
    }

    [NotNull]
    public ProjectFilePropertiesFactory ProjectFilePropertiesFactory
    {
      get { return myProjectFilePropertiesFactory; }
    }

    [NotNull]
    public ProjectPropertiesFactory ProjectPropertiesFactory
    {
      get { return myProjectPropertiesFactory; }
    }

    /// <summary>
    /// Always true, so this updater takes any entry a more specific updater does not.
    /// </summary>
    public virtual bool IsApplicable(MsBuildProject msBuildProject, BuildManager buildManager)
    {
      return true;
    }

    /// <summary>
    /// Returns null when the entry has no evaluated instance or no descriptor could be built. If no
    /// references descriptor comes back, the project is still returned, with its references left
    /// untouched.
    /// </summary>
    public virtual IProject UpdateOrCreateProject(MsBuildProject msBuildProject, IProject parentProject, ISolution solution, BuildManager buildManager)
    {
      var projectInstance = msBuildProject.GetProjectInstance(buildManager);
      if (projectInstance == null) return null;
      var projectDescriptor = myDescriptorBuilderService.BuildProjectDescriptor(msBuildProject, projectInstance, buildManager);

      if (projectDescriptor == null) return null;

      // The parent pointer is set before the model update, so the created or updated project is
      // nested under parentProject in the same step.
      projectDescriptor.SetParentProjectPointer(new ProjectPointer(parentProject));
      var project = myProjectModelUpdater.UpdateOrCreateProject(projectDescriptor, UpdateFlags.IsLoadUpdate);

      // Built from the same instance and descriptor, after the project exists, because the
      // references are applied to that project.
      var projectReferencesDescriptor = myDescriptorBuilderService.BuildProjectReferencesDescriptor(msBuildProject, projectInstance, buildManager,
        projectDescriptor);
      if (projectReferencesDescriptor == null) return project;

      // For WinJS projects the Windows SDK reference comes from the target platform data and not
      // from MSBuild. When any link in that chain is missing, no SDK reference is added.
      if (project.IsWinJSProjectKind())
      {
        var sdkConsumerProperties = project.ProjectProperties as ISdkConsumerProperties;
        if (sdkConsumerProperties != null)
        {
          var targetPlatformData = sdkConsumerProperties.TargetPlatformData;
          if (targetPlatformData != null)
          {
            var sdkReference = SdkModuleUtil.GetWindowsSdkReference(mySDKReferenceFactory, targetPlatformData);
            if (sdkReference != null)
              projectReferencesDescriptor.ProjectReferences.Add(new Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>(sdkReference, new ProjectReferenceProperties()));
          }
        }
      }
      
      // The SDK reference was added to the list just above, so one call applies it together with
      // the MSBuild references.
      myProjectModelUpdater.UpdateProjectReferences(project, projectReferencesDescriptor.ProjectReferences, syncPersistentItems: false);
      return project;
    }
  }


  /// <summary>
  /// Updater for web site entries, which are matched by project type guid and built from solution
  /// file data and the disk, not from an MSBuild project.
  /// </summary>
  [MsBuildProjectLoaderAttribute]
  internal class WebSiteProjectUpdater : MsBuildProjectUpdater
  {
    private readonly PlatformManager myPlatformManager;
    /// <summary>
    /// A moniker such as ".NETFramework,Version%3Dv4.5", with "=" URL-encoded as %3D, gives
    /// frameworkName ".NETFramework" and frameworkVersion "4.5".
    /// </summary>
    private static readonly Regex ourReTargetFrameworkMoniker = new Regex(@"(?<frameworkName>.+),Version%3Dv(?<frameworkVersion>.+)");

    public WebSiteProjectUpdater(
      [NotNull] PlatformManager platformManager, 
      [NotNull] ProjectModelUpdater projectModelUpdater,
      [NotNull] ProjectPropertiesFactory projectPropertiesFactory, 
      [NotNull] ProjectFilePropertiesFactory projectFilePropertiesFactory, 
      [NotNull] MsBuildDescriptorBuilderService descriptorBuilderService,
      [NotNull] SdkReferenceFactory sdkReferenceFactory)
      : base(projectModelUpdater, projectPropertiesFactory, projectFilePropertiesFactory, descriptorBuilderService, sdkReferenceFactory)
    {
      myPlatformManager = platformManager;
    }

    public override bool IsApplicable(MsBuildProject msBuildProject, BuildManager buildManager)
    {
      // Only entries whose project type guid is the web site one.
      return msBuildProject.ProjectTypeGuid == WebSiteProjectPropertiesFactory.ProjectTypeGuid;
    }

    public override IProject UpdateOrCreateProject(MsBuildProject msBuildProject, IProject parentProject, ISolution solution, BuildManager buildManager)
    {
      var projectStructure = msBuildProject.SlnProject;

      var solutionFile = msBuildProject.SlnFile;

      // Without a location there is no folder to scan, so the site is not loaded; it logs an error
      // and returns null.
      var webSiteLocation = GetWebSiteProjectLocation(projectStructure);
      if (webSiteLocation.IsNullOrEmpty())
      {
        Logger.LogMessage(LoggingLevel.ERROR, "Can not load web site: {0}. Web site location not found.", msBuildProject.SlnProject.SolutionFilePath);
        return null;
      }
      
      var targetFramework = GetTargetFramework(projectStructure);
      // With no usable moniker, the framework is .NET Framework, using the highest platform
      // version the solution file gives or else the default platform's version, with the default
      // profile.
      if (targetFramework == null)
        targetFramework = new PlatformID(FrameworkIdentifier.NetFramework, solutionFile.GetMaxPlatformVersion() ?? myPlatformManager.GetDefaultPlatformInfo().Version, ProfileIdentifier.Default);

      var projectLanguage = DefaultWebSiteLanguage(projectStructure);

      var projectProperties = WebSiteProjectPropertiesFactory.CreateWebSiteProjectProperties(targetFramework, projectLanguage, EmptyList<Guid>.InstanceList);

      // The descriptor is made from the site's folder rather than from a project file.
      var projectDescriptor = ProjectDescriptor.CreateByProjectLocation(projectStructure.ProjectGuid, projectProperties, new ProjectPointer(parentProject), webSiteLocation, null);
      // The descriptor is filled with the site's files before the model update, so the project
      // gets its contents in the same update.
      UpdateProjectStructure(webSiteLocation, projectDescriptor);

      return ProjectModelUpdater.UpdateOrCreateProject(projectDescriptor, UpdateFlags.IsLoadUpdate);
    }

    /// <summary>
    /// The entry's own location wins. Otherwise the first non-empty
    /// Debug.AspNetCompiler.PhysicalPath from the WebsiteProperties sections is used, with its
    /// quotes removed. A relative path is joined to the solution file's folder, so "..\Site" next
    /// to C:\Src\a.sln gives C:\Site. When neither is found, the empty location is returned and the
    /// caller gives up.
    /// </summary>
    public static FileSystemPath GetWebSiteProjectLocation(SlnFileProject slnProject)
    {
      var projectLocation = slnProject.GetLocation();
      if (!projectLocation.IsNullOrEmpty()) return projectLocation;

      var debugLocation =
        slnProject.ProjectSections["WebsiteProperties"].SelectMany(section => section.Properties["Debug.AspNetCompiler.PhysicalPath"]).Select(x => RemoveQuotes(x)).Select(FileSystemPath.TryParse).Where(x => !x.IsNullOrEmpty()).FirstOrDefault();

      if (!debugLocation.IsNullOrEmpty())
      {
        if (debugLocation.IsAbsolute)
        {
          return debugLocation;
        }
        return slnProject.SolutionFilePath.Directory.Combine(debugLocation);
      }
      return projectLocation;
    }

    /// <summary>
    /// Drops at most one quote at each end, each end on its own: "\"abc" becomes "abc", and a lone
    /// "\"" becomes an empty string.
    /// </summary>
    private static string RemoveQuotes(string s)
    {
      if (s.StartsWith("\""))
      {
        s = s.Substring(1);
      }

      if (s.EndsWith("\""))
      {
        s = s.Substring(0, s.Length - 1);
      }

      return s;
    }

    /// <summary>
    /// Reads only the first WebsiteProperties section; no section gives UNKNOWN, and a missing
    /// property passes an empty string to the language mapping.
    /// </summary>
    private ProjectLanguage DefaultWebSiteLanguage(SlnFileProject slnProject)
    {
      var websiteProperties = slnProject.ProjectSections["WebsiteProperties"].FirstOrDefault();
      if (websiteProperties == null) return ProjectLanguage.UNKNOWN;

      var language = websiteProperties.Properties["DefaultWebSiteLanguage"].FirstOrDefault("");
      language = RemoveQuotes(language);

      return ProjectLanguageUtil.GetLanguageTypeForWebSite(language);
    }

    /// <summary>
    /// Null when there is no section or moniker, or the moniker does not match the pattern, and
    /// also when building the platform id throws; in those cases the caller falls back.
    /// </summary>
    private PlatformID GetTargetFramework(SlnFileProject slnProject)
    {
      var websiteProperties = slnProject.ProjectSections["WebsiteProperties"].FirstOrDefault();
      if (websiteProperties == null) return null;

      var targetFrameworkValue = websiteProperties.Properties["TargetFrameworkMoniker"].FirstOrDefault();
      if (targetFrameworkValue == null)
        return null;

      targetFrameworkValue = RemoveQuotes(targetFrameworkValue);
      var match = ourReTargetFrameworkMoniker.Match(targetFrameworkValue);
      if (!match.Success)
      {
        Logger.LogMessage(LoggingLevel.WARN, "Can't parse TargetFrameworkMoniker '{0}'", targetFrameworkValue);
        return null;
      }

      try
      {
        var framework = match.Groups["frameworkName"].Value;
        Version version;
        var versionString = match.Groups["frameworkVersion"].Value;
        // TryParse leaves version null on failure, which is what the check below relies on;
        // "4.5.x", for example, then falls back to 4.0.
        Version.TryParse(versionString, out version);
        if (version == null)
        {
          Logger.LogMessage(LoggingLevel.WARN, "Cannot parse version '{0}' in TargetFrameworkMoniker '{1}'", versionString, targetFrameworkValue);
        }
        var platformVersion = version ?? Version.Parse("4.0");
        return PlatformID.CreateFromName(framework, platformVersion);
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
        return null;
      }
    }

    /// <summary>
    /// Scans every file under the site folder except .svn, .git and .hg trees, then visits each
    /// child of the folder's own node. The folder itself is not added, since it stands for the
    /// project. If the scan found no node for the folder, nothing is added.
    /// </summary>
    private void UpdateProjectStructure(FileSystemPath directory, ProjectDescriptor projectDescriptor)
    {
      var scanner = new FileSystemScanner(new[] { new Pattern(directory, "**/*.*") }, new[] { new Pattern(directory, "**/.svn/**"), new Pattern(directory, "**/.git/**"), new Pattern(directory, "**/.hg/**") });
      scanner.Scan();

      var node = scanner.Trie.FindTrieNode(directory);
      if (node == null) return;
      foreach (var child in node.GetChildren())
      {
        // A fresh appender per top-level child starts its stack at the project descriptor, so each
        // child is added straight to the project.
        child.TrieNode.Accept(new WebSiteProjectStructureAppender(projectDescriptor, ProjectFilePropertiesFactory));
      }
    }

    /// <summary>
    /// Copies the trie into nested folder and file descriptors. The top of the stack is always the
    /// folder that receives the current node, starting with the project itself.
    /// </summary>
    private class WebSiteProjectStructureAppender : RecursiveQualifiedNamesTrieVisitior<FileSystemEntryInfo>
    {
      private readonly IProjectFilePropertiesProvider myProjectFilePropertiesProvider;
      private readonly Stack<IProjectFolderDescriptor> myDescriptorsStack = new Stack<IProjectFolderDescriptor>();

      public WebSiteProjectStructureAppender(ProjectDescriptor projectDescriptor, ProjectFilePropertiesFactory projectFilePropertiesFactory)
      {
        myProjectFilePropertiesProvider = projectFilePropertiesFactory.CreateFilePropertiesProvider(projectDescriptor.ProjectProperties);
        myDescriptorsStack.Push(projectDescriptor);
      }

      protected override void ProcessBeforeChildren(QualifiedNamesTrie<FileSystemEntryInfo>.ITrieNode trieNode)
      {
        base.ProcessBeforeChildren(trieNode);
        // Taken before this node pushes its own entry, so the node goes into its parent folder.
        var descriptor = myDescriptorsStack.Peek();

        var fileSystemEntry = trieNode.Data;
        // Nodes without data push nothing, and ProcessAfterChildren pops nothing for them, so
        // pushes and pops stay paired.
        if (fileSystemEntry == null) return;

        var filePath = fileSystemEntry.Path;
        // Entries gone from disk since the scan push null, so the pop afterwards stays in step.
        if (fileSystemEntry.IsDirectory && filePath.ExistsDirectory)
        {
          // A folder is pushed so that the nodes under it are added into it and not into its
          // parent.
          var folderDescriptor = new ProjectFolderDescriptor(filePath);
          descriptor.Items.Add(folderDescriptor);
          myDescriptorsStack.Push(folderDescriptor);
        }
        else if (fileSystemEntry.IsFile && filePath.ExistsFile)
        {
          var properties = myProjectFilePropertiesProvider.CreateProjectFileProperties();
          var fileDescriptor = new ProjectFileDescriptor(filePath, properties);
          descriptor.Items.Add(fileDescriptor);
          // A file has no descriptor children, but it still pushes so that the pop after its
          // children matches.
          myDescriptorsStack.Push(null);
        }
        else
        {
          myDescriptorsStack.Push(null);
        }
      }

      protected override void ProcessAfterChildren(QualifiedNamesTrie<FileSystemEntryInfo>.ITrieNode trieNode)
      {
        base.ProcessAfterChildren(trieNode);
        var fileSystemEntry = trieNode.Data;
        if (fileSystemEntry == null) return;
        // Undoes this node's push, restoring the parent folder as the one receiving its later
        // siblings.
        myDescriptorsStack.Pop();
      }
    }
  }
}
