// Stand-in for the platform's owner project of a descriptor of a project's item.
namespace JetBrains.ProjectModel.Search
{
  public static class ProjectItemSearchDescriptorOwnerEx
  {
    extension(IProjectItemSearchDescriptor descriptor)
    {
      /// <summary>Null for a descriptor of no known project.</summary>
      public IProjectSearchDescriptor OwnerProject => descriptor switch
      {
        ProjectFileSearchDescriptor file => file.OwnerProject,
        ProjectFolderSearchDescriptor folder => folder.OwnerProject,
        _ => null
      };
    }
  }
}
