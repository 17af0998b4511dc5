// Stand-in for the platform's Option Explicit of a Visual Basic project.
namespace JetBrains.ProjectModel.Build
{
  public enum OptionExplicit
  {
    On,
    Off
  }
}
