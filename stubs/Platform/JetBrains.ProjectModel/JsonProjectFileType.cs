// Stand-in for the platform's kind of a project's file: JSON files.
namespace JetBrains.ProjectModel
{
  public sealed class JsonProjectFileType : ProjectFileType
  {
    public static readonly JsonProjectFileType Instance = new JsonProjectFileType();
  }
}
