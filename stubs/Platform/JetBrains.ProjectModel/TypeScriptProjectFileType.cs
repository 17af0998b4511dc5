// Stand-in for the platform's kind of a project's file: TypeScript files.
namespace JetBrains.ProjectModel
{
  public sealed class TypeScriptProjectFileType : ProjectFileType
  {
    public static readonly TypeScriptProjectFileType Instance = new TypeScriptProjectFileType();
  }
}
