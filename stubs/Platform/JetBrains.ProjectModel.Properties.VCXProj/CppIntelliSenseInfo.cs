// Stand-in for the platform's code insight information of a C++ project.

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class CppIntelliSenseInfo
  {
  }
}
