// Stand-in for the platform's debugger properties of a C++ project.

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class VcxDebuggerProperties
  {
  }
}
