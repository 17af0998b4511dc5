// Stand-in for the platform's kind of a project's file: C# source files.
namespace JetBrains.ProjectModel
{
  public sealed class CSharpProjectFileType : ProjectFileType
  {
    public static readonly CSharpProjectFileType Instance = new CSharpProjectFileType();
  }
}
