// Stand-in for the platform's provider of the code insight information of C++ projects.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public interface ICppIntelliSenseInfoProvider
  {
  }
}
