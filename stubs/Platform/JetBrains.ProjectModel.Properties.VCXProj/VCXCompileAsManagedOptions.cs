// Stand-in for the platform's C++ compilation for the CLR (CLRSupport of a configuration, CompileAsManaged of a file).
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum VCXCompileAsManagedOptions
  {
    None,
    False,
    True,
    Pure,
    Safe,
    OldSyntax,
    ManagedExtensions,
    SafeMSIL,
    PureMSIL,
    BackwardsCompatibleManaged
  }
}
