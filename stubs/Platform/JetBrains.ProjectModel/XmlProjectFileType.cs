// Stand-in for the platform's kind of a project's file: XML files.
namespace JetBrains.ProjectModel
{
  public sealed class XmlProjectFileType : ProjectFileType
  {
    public static readonly XmlProjectFileType Instance = new XmlProjectFileType();
  }
}
