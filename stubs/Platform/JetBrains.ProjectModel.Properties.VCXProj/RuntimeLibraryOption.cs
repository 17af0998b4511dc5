// Stand-in for the platform's C runtime libraries a C++ file is compiled against.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum RuntimeLibraryOption
  {
    MultiThreaded,
    MultiThreadedDebug,
    MultiThreadedDLL,
    MultiThreadedDebugDLL
  }
}
