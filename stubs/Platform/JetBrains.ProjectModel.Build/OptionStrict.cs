// Stand-in for the platform's Option Strict of a Visual Basic project.
namespace JetBrains.ProjectModel.Build
{
  public enum OptionStrict
  {
    Off,
    On
  }
}
