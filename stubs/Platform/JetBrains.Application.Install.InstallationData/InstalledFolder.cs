// Stand-in for the platform's installer data: a file of the product that the installer puts in a folder, with the
// shortcuts made to it.
using System.Collections.Generic;

namespace JetBrains.Application.Install.InstallationData
{
  public sealed class InstalledFolder
  {
    private readonly List<InstalledShellLink> myLinks = new List<InstalledShellLink>();

    public InstalledFolder(string file, InstallationTargetDirRoot root)
    {
      File = file;
      Root = root;
    }

    public string File { get; }
    public InstallationTargetDirRoot Root { get; }
    public IList<InstalledShellLink> Links => myLinks.AsReadOnly();

    /// <summary>Adds a shortcut to the file; gives this folder back.</summary>
    public InstalledFolder AddFile(InstalledShellLink link)
    {
      myLinks.Add(link);
      return this;
    }
  }
}
