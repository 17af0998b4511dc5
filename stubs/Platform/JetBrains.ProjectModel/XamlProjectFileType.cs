// Stand-in for the platform's kind of a project's file: XAML files.
namespace JetBrains.ProjectModel
{
  public sealed class XamlProjectFileType : ProjectFileType
  {
    public static readonly XamlProjectFileType Instance = new XamlProjectFileType();
  }
}
