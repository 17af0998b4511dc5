// Stand-in for the platform's kind of a project's file: XML schemas.
namespace JetBrains.ProjectModel
{
  public sealed class XsdProjectFileType : ProjectFileType
  {
    public static readonly XsdProjectFileType Instance = new XsdProjectFileType();
  }
}
