// Stand-in for the platform's configuration of a Visual Basic project.
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.Properties.Managed;

namespace JetBrains.ProjectModel.Properties.VB
{
  public class VBProjectConfiguration : ManagedProjectConfigurationBase
  {
    public bool DefineDebug { get; set; }

    public bool DefineTrace { get; set; }

    public DebugType DebugType { get; set; }

    public string Platform { get; set; }
  }
}
