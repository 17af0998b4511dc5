// Stand-in for the platform's code insight information of a C++ project's files: the information of each of its
// configurations, and which one each file takes.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class CppProjectIntelliSenseInfo
  {
    public CppProjectIntelliSenseInfo(List<CppIntelliSenseInfo> intelliSenseInfos, Dictionary<VirtualFileSystemPath, CppIntelliSenseInfo> fileToIntelliSenseInfoMap)
    {
      IntelliSenseInfos = intelliSenseInfos;
      FileToIntelliSenseInfoMap = fileToIntelliSenseInfoMap;
    }

    /// <summary>No information, of no file.</summary>
    public static readonly CppProjectIntelliSenseInfo EmptyInstance =
      new CppProjectIntelliSenseInfo(new List<CppIntelliSenseInfo>(), new Dictionary<VirtualFileSystemPath, CppIntelliSenseInfo>());

    public List<CppIntelliSenseInfo> IntelliSenseInfos { get; }

    public Dictionary<VirtualFileSystemPath, CppIntelliSenseInfo> FileToIntelliSenseInfoMap { get; }
  }
}
