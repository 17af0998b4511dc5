// Stand-in for the platform's kind of C++ files.
namespace JetBrains.ProjectModel
{
  public sealed class CppProjectFileType : KnownProjectFileType
  {
    public static readonly CppProjectFileType Instance = new CppProjectFileType();
  }
}
