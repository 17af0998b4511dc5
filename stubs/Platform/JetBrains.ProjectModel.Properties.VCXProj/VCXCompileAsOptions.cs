// Stand-in for the platform's languages a C++ file is compiled as.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum VCXCompileAsOptions
  {
    Default,
    CompileAsC,
    CompileAsCpp
  }
}
