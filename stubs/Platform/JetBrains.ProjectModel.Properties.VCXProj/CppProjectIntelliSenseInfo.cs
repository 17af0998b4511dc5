// Stand-in for the platform's code insight information of a C++ project's files.

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class CppProjectIntelliSenseInfo
  {
  }
}
