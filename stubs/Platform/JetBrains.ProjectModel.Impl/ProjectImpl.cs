// Stand-in for the platform's project of the project model: what the last descriptor of it gave (properties, files
// and folders, the project it nests in) and its references; the tree of its files and folders as the descriptor gave it.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Impl
{
  public class ProjectImpl : IProject
  {
    private readonly IComponentContainer mySolutionContainer;

    public ProjectImpl(IProjectDescriptor descriptor, IComponentContainer solutionContainer)
    {
      mySolutionContainer = solutionContainer;
      Update(descriptor);
    }

    public string Name { get; private set; }

    public Guid Guid { get; private set; }

    public FileSystemPath Location { get; private set; }

    public IProjectProperties ProjectProperties { get; private set; }

    public IProjectFile ProjectFile { get; private set; }

    public FileSystemPath ProjectFileLocation => Location;

    /// <summary>Null for a project at the top of the solution.</summary>
    public IProject ParentProject { get; private set; }

    public IList<IProjectItemDescriptor> Items { get; private set; }

    public IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> References { get; internal set; } =
      new List<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>();

    public T GetComponent<T>() where T : class => mySolutionContainer.GetComponents<T>().Single();

    private List<IProjectItem> myItems = new List<IProjectItem>();

    public IProjectFolder ParentFolder => null;
    public IProject GetProject() => this;
    public bool IsLinked => false;
    /// <summary>False once the project is removed from the solution it was made for.</summary>
    public bool IsValid() => Solution == null || Solution.Projects.Contains(this);

    /// <summary>The solution whose updater made the project; null for one made otherwise.</summary>
    internal SolutionElement Solution { get; set; }

    /// <summary>The last description of the project.</summary>
    internal IProjectDescriptor Descriptor { get; private set; }

    /// <summary>False for a project that is unloaded.</summary>
    public bool IsOpened { get; set; } = true;

    /// <summary>Whether the IDE reads the project's references through Roslyn.</summary>
    public bool IsRoslynUsedToObtainReferences { get; set; }
    public IEnumerable<IProjectFile> Files => GetSubItems().OfType<IProjectFile>();

    public IList<IProjectItem> GetSubItems()
    {
      lock (myItems)
        return myItems.ToArray();
    }

    public void Add(IProjectFile file) => Add((IProjectItem) file);
    public void Remove(IProjectFile file) => Remove((IProjectItem) file);

    public void Add(IProjectItem item)
    {
      lock (myItems)
        myItems.Add(item);
    }

    public void Remove(IProjectItem item)
    {
      lock (myItems)
        myItems.Remove(item);
    }

    public void DoRename(string newName) => Name = newName;

    /// <summary>Nests the project in another one; null puts it at the top of the solution.</summary>
    internal void MoveTo(IProject parent) => ParentProject = parent;
    public void DoMove(IProjectFolder newParent) => throw new InvalidOperationException("A project is not moved into a folder");
    public void Accept(RecursiveProjectVisitor visitor) => visitor.VisitProject(this);

    /// <summary>The files and folders that the descriptors name, in the folder.</summary>
    private static void AddItems(IProject project, IProjectFolder folder, IEnumerable<IProjectItemDescriptor> descriptors)
    {
      foreach (var descriptor in descriptors)
        if (descriptor is ProjectFileDescriptor file)
          folder.Add(new ProjectFileImpl(folder, file.Location) {Properties = file.Properties ?? new ProjectFileProperties()});
        else if (descriptor is ProjectFolderDescriptor folderDescriptor)
        {
          var subFolder = new ProjectFolderImpl(project, folder, folderDescriptor.Location);
          folder.Add(subFolder);
          AddItems(project, subFolder, folderDescriptor.Items);
        }
    }

    internal void Update(IProjectDescriptor descriptor)
    {
      Descriptor = descriptor;
      Name = descriptor.Name;
      Guid = descriptor.ProjectGuid;
      Location = descriptor.ProjectFile?.Location ?? descriptor.Location;
      ProjectProperties = descriptor.ProjectProperties;
      ProjectFile = descriptor.ProjectFile == null ? null : new ProjectFileImpl(descriptor.ProjectFile.Location);
      ParentProject = descriptor.ParentProjectPointer?.Project;
      Items = descriptor.Items.ToList();
      lock (myItems)
        myItems = new List<IProjectItem>();
      AddItems(this, this, Items);
    }
  }
}
