// Stand-in for the platform's place of the file that a descriptor finds: the stand-ins' descriptor's own; null for a
// descriptor of another class.
using JetBrains.Util;

namespace JetBrains.ProjectModel.Search
{
  public static class ProjectFileSearchDescriptorLocationEx
  {
    extension(IProjectFileSearchDescriptor descriptor)
    {
      public VirtualFileSystemPath Location => (descriptor as ProjectFileSearchDescriptor)?.Location;
    }
  }
}
