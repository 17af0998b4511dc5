// Stand-in for the platform's Option Compare of a Visual Basic project.
namespace JetBrains.ProjectModel.Build
{
  public enum OptionCompare
  {
    Binary,
    Text
  }
}
