// Stand-in for the platform's installer data: a shortcut that the installer makes, in a folder, to a file of the
// product's folder.
using JetBrains.Util;

namespace JetBrains.Application.Install.InstallationData
{
  public sealed class InstalledShellLink
  {
    public InstalledShellLink(string name, InstallationTargetDirRoot root, RelativePath folder, string target)
    {
      Name = name;
      Root = root;
      Folder = folder;
      Target = target;
    }

    public string Name { get; }
    public InstallationTargetDirRoot Root { get; }
    public RelativePath Folder { get; }
    public string Target { get; }
  }
}
