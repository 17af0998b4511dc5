// Stand-in for the platform's configuration of a C++ project, with its compiler's settings.
using JetBrains.ProjectModel.Properties.Managed;

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class VCXProjectConfiguration : ManagedProjectConfigurationBase
  {
    public ConfigurationTypes ConfigurationType { get; set; }

    public UseOfATL UseOfAtl { get; set; }

    public UseOfMfc UseOfMfc { get; set; }

    public string PlatformToolset { get; set; }

    public string AndroidApiLevel { get; set; }

    public string ExecutablePath { get; set; }

    public VCCompilerToolProperties Properties { get; } = new VCCompilerToolProperties();

    private VcxDebuggerProperties myDebuggerProperties = new VcxDebuggerProperties();

    public VcxDebuggerProperties ExportDebuggerProperties() => myDebuggerProperties;

    public void ImportDebuggerProperties(VcxDebuggerProperties debuggerProperties) => myDebuggerProperties = debuggerProperties;
  }
}
