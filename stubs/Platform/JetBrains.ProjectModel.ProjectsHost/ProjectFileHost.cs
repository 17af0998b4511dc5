// Stand-in for the platform's host of MSBuild projects, in its plainest form: a project file is read as XML, not
// evaluated. Its files are the Compile, None, Content, EmbeddedResource and Page items (a pattern's files found on
// disk), and for a project of an SDK also the .cs files under its folder (but bin and obj), less those that the
// projects host's modificators filter out; each file's folders come with it. Its references to other projects are its ProjectReference items. References are written back as
// Reference items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PlatformID = JetBrains.Application.platforms.PlatformID;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel.ProjectsHost
{
  internal sealed class ProjectFileHost : IProjectHost
  {
    private static readonly string[] ourFileItems = {"Compile", "None", "Content", "EmbeddedResource", "Page"};

    public ProjectHostChange Read(IProjectMark mark, SolutionLoaderArgs args)
    {
      var path = FileSystemPath.Parse(mark.Location.FullPath);
      var project = XDocument.Load(path.FullPath).Root;
      var folder = path.Directory;
      var items = project.Descendants().Where(element => element.Parent?.Name.LocalName == "ItemGroup").ToList();

      var files = new Dictionary<string, BuildAction>(StringComparer.OrdinalIgnoreCase);
      if (project.Attribute("Sdk") != null)
        foreach (var file in Directory.EnumerateFiles(folder.FullPath, "*.cs", SearchOption.AllDirectories))
        {
          var relative = file.Substring(folder.FullPath.Length).TrimStart(Path.DirectorySeparatorChar);
          var top = relative.Split(Path.DirectorySeparatorChar)[0];
          if (relative.Contains(Path.DirectorySeparatorChar) && (top.Equals("bin", StringComparison.OrdinalIgnoreCase) || top.Equals("obj", StringComparison.OrdinalIgnoreCase)))
            continue;
          files[file] = BuildAction.COMPILE;
        }
      foreach (var item in items.Where(item => ourFileItems.Contains(item.Name.LocalName)))
      {
        var action = item.Name.LocalName == "Compile" ? BuildAction.COMPILE : item.Name.LocalName == "None" ? BuildAction.NONE
          : item.Name.LocalName == "Content" ? BuildAction.CONTENT : item.Name.LocalName == "Page" ? BuildAction.PAGE : BuildAction.EMBEDDED_RESOURCE;
        foreach (var file in Expand(folder, (string) item.Attribute("Include")))
          files[file] = action;
        foreach (var file in Expand(folder, (string) item.Attribute("Remove")))
          files.Remove(file);
      }

      var framework = (string) project.Descendants().FirstOrDefault(element => element.Name.LocalName == "TargetFramework")
                      ?? (string) project.Descendants().FirstOrDefault(element => element.Name.LocalName == "TargetFrameworkVersion");
      var properties = new UnknownProjectProperties(new List<Guid>(), PlatformOf(framework), null);
      var descriptor = ProjectDescriptor.CreateByProjectFile(mark.Guid, properties, null, new ProjectFileDescriptor(path, new ProjectFileProperties()));
      var modificators = args.ProjectsHostContainer.GetComponents<MsBuild.IMsBuildDescriptorStructureModificator>().ToList();
      foreach (var file in files.Where(file => !modificators.Any(modificator => modificator.Filter(new VirtualFileSystemPath(file.Key), new VirtualFileSystemPath(file.Key))))
                 .OrderBy(pair => pair.Key, StringComparer.Ordinal))
        Add(descriptor.Items, folder, FileSystemPath.Parse(file.Key), new ProjectFileProperties {BuildAction = file.Value});

      var references = new List<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>();
      foreach (var reference in items.Where(item => item.Name.LocalName == "ProjectReference"))
      {
        var location = FileSystemPath.ParseRelativelyTo(((string) reference.Attribute("Include")).Replace('\\', Path.DirectorySeparatorChar), folder);
        var guid = args.ProjectMarks.FirstOrDefault(other => string.Equals(other.Location.FullPath, location.FullPath, StringComparison.OrdinalIgnoreCase))?.Guid ?? Guid.Empty;
        references.Add(Pair.Of<IProjectReferenceDescriptor, IProjectReferenceProperties>(
          new ProjectToProjectReferenceByGuidDescriptor(null, location.NameWithoutExtension, guid, location), new ProjectReferenceProperties()));
      }
      return new ProjectHostChange(mark, descriptor, new ProjectReferencesDescriptor(references));
    }

    /// <summary>The platform of a target framework: netX.Y (or vX.Y) as the .NET Framework's, netcoreappX.Y and netX.Y
    /// from 5 on as .NET's.</summary>
    private static PlatformID PlatformOf(string framework)
    {
      var text = (framework ?? "v4.0").Trim().ToLowerInvariant();
      if (text.StartsWith("v"))
        return PlatformID.CreateFromName(".NETFramework", Version.Parse(text.Substring(1)));
      if (text.StartsWith("netcoreapp"))
        return PlatformID.CreateFromName(".NETCoreApp", Version.Parse(text.Substring("netcoreapp".Length)));
      var digits = text.StartsWith("net") ? text.Substring(3) : text;
      if (digits.Contains('.'))
      {
        var version = Version.Parse(digits);
        return PlatformID.CreateFromName(version.Major >= 5 ? ".NETCoreApp" : ".NETFramework", version);
      }
      return PlatformID.CreateFromName(".NETFramework", new Version(digits[0] - '0', digits.Length > 1 ? digits[1] - '0' : 0));
    }

    /// <summary>The files of the include, relative to the folder; a name with * or ? is a pattern of files in one folder
    /// (** for all below it).</summary>
    private static IEnumerable<string> Expand(FileSystemPath folder, string include)
    {
      if (string.IsNullOrEmpty(include))
        yield break;
      foreach (var part in include.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
      {
        var relative = part.Trim().Replace('\\', Path.DirectorySeparatorChar);
        if (relative.IndexOfAny(new[] {'*', '?'}) < 0)
        {
          yield return FileSystemPath.ParseRelativelyTo(relative, folder).FullPath;
          continue;
        }
        var recursive = relative.Contains("**");
        var directory = relative.Substring(0, Math.Max(0, relative.IndexOf(recursive ? "**" : Path.GetFileName(relative), StringComparison.Ordinal))).TrimEnd(Path.DirectorySeparatorChar);
        var root = directory.Length == 0 ? folder.FullPath : Path.Combine(folder.FullPath, directory);
        if (!Directory.Exists(root))
          continue;
        foreach (var file in Directory.EnumerateFiles(root, Path.GetFileName(relative), recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
          yield return file;
      }
    }

    /// <summary>Puts the file into the items, in the folders of its path from the project's folder (made as needed).</summary>
    private static void Add(IList<IProjectItemDescriptor> items, FileSystemPath folder, FileSystemPath file, IProjectFileProperties properties)
    {
      var current = items;
      var currentFolder = folder;
      if (file.FullPath.StartsWith(folder.FullPath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
        foreach (var name in file.Directory.FullPath.Substring(folder.FullPath.Length).Split(new[] {Path.DirectorySeparatorChar}, StringSplitOptions.RemoveEmptyEntries))
        {
          currentFolder = currentFolder.Combine(name);
          var existing = current.OfType<ProjectFolderDescriptor>().FirstOrDefault(candidate => candidate.Name == name);
          if (existing == null)
            current.Add(existing = new ProjectFolderDescriptor(name, currentFolder, new IProjectItemDescriptor[0]));
          current = existing.Items;
        }
      current.Add(new ProjectFileDescriptor(file, properties));
    }

    public void AddReference(IProjectMark projectMark, IProjectToModuleReference reference) => Edit(projectMark, project =>
    {
      var group = new XElement(project.Name.Namespace + "ItemGroup", new XElement(project.Name.Namespace + "Reference", new XAttribute("Include", reference.Name)));
      project.Add(group);
    });

    public void RemoveReference(IProjectMark projectMark, IProjectToModuleReference reference) => Edit(projectMark, project =>
      project.Descendants().Where(element => element.Name.LocalName == "Reference" && (string) element.Attribute("Include") == reference.Name).ToList()
        .ForEach(element => element.Remove()));

    /// <summary>A file that the project doesn't take by its patterns (an SDK project's .cs files) gets an item of its build
    /// action.</summary>
    public void AddItem(IProjectMark projectMark, IProjectItem projectItem) => Edit(projectMark, project =>
    {
      var compiled = (projectItem as IProjectFile)?.Properties.BuildAction == BuildAction.COMPILE;
      if (!(projectItem is IProjectFile) || compiled && project.Attribute("Sdk") != null && projectItem.Location.ExtensionNoDot == "cs")
        return;
      project.Add(new XElement(project.Name.Namespace + "ItemGroup",
        new XElement(project.Name.Namespace + (compiled ? "Compile" : "None"), new XAttribute("Include", Relative(projectMark, projectItem.Location)))));
    });

    /// <summary>The items of the file, or of the folder and what it holds, are removed.</summary>
    public IProjectHostEditItemSession RemoveItem(IProjectMark projectMark, IProjectItem projectItem)
    {
      var relative = Relative(projectMark, projectItem.Location);
      return new EditItemSession(() => Edit(projectMark, project => Includes(project, relative).ToList().ForEach(pair => pair.Item.Remove())));
    }

    /// <summary>The items of the file, or of the folder and what it holds, name its new place.</summary>
    public IProjectHostEditItemSession UpdateItem(IProjectMark projectMark, IProjectItem projectItem)
    {
      var oldRelative = Relative(projectMark, projectItem.Location);
      return new EditItemSession(() =>
      {
        var newRelative = Relative(projectMark, projectItem.Location);
        Edit(projectMark, project =>
        {
          foreach (var (item, include) in Includes(project, oldRelative).ToList())
            item.SetAttributeValue("Include", newRelative + include.Substring(oldRelative.Length));
        });
      });
    }

    private static string Relative(IProjectMark projectMark, VirtualFileSystemPath location) =>
      location.FullPath.Substring(projectMark.Location.Directory.FullPath.Length).TrimStart('/', '\\').Replace('/', '\\');

    /// <summary>The file items that name the place or what is below it, with the place they name.</summary>
    private static IEnumerable<(XElement Item, string Include)> Includes(XElement project, string relative) =>
      project.Descendants().Where(element => element.Parent?.Name.LocalName == "ItemGroup" && ourFileItems.Contains(element.Name.LocalName))
        .Select(element => (element, include: ((string) element.Attribute("Include") ?? "").Replace('/', '\\')))
        .Where(pair => pair.include.Equals(relative, StringComparison.OrdinalIgnoreCase) ||
                       pair.include.StartsWith(relative + "\\", StringComparison.OrdinalIgnoreCase));

    /// <summary>An edit of the project file, made when it commits.</summary>
    private sealed class EditItemSession : IProjectHostEditItemSession
    {
      private readonly Action myEdit;

      public EditItemSession(Action edit) => myEdit = edit;

      public void Commit() => myEdit();
    }

    private static void Edit(IProjectMark projectMark, Action<XElement> edit)
    {
      var document = XDocument.Load(projectMark.Location.FullPath);
      edit(document.Root);
      document.Save(projectMark.Location.FullPath);
    }
  }
}
