// Stand-in for the platform's change of the code insight information of a C++ project: the project and its files whose
// information changed.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class CppIntelliSenseInfoChange
  {
    public CppIntelliSenseInfoChange(VirtualFileSystemPath projectLocation, IEnumerable<VirtualFileSystemPath> changedFiles)
    {
      ProjectLocation = projectLocation;
      ChangedFiles = changedFiles.ToList();
    }

    public VirtualFileSystemPath ProjectLocation { get; }

    public IList<VirtualFileSystemPath> ChangedFiles { get; }
  }
}
