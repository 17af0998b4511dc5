// Stand-in for the platform's target machines of the C++ compiler.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum TargetMachine
  {
    MachineX86
  }
}
