// Stand-in for the platform's C++ compiler's exception handling models.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum CppExceptionHandling
  {
    False,
    Sync
  }
}
