// Stand-in for the platform's Option Infer of a Visual Basic project.
namespace JetBrains.ProjectModel.Build
{
  public enum OptionInfer
  {
    On,
    Off
  }
}
