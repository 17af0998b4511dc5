// Stand-in for the platform's properties of a file of a C++ project: whether the compiler takes it, and its settings.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class VCProjectFileProperties : ProjectFileProperties
  {
    public bool HasCompilerTool { get; set; }

    public VCCompilerToolProperties Properties { get; } = new VCCompilerToolProperties();
  }
}
