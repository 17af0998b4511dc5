// Stand-in for the platform's setting of whether the code insight information of C++ projects comes from Visual
// Studio's IntelliSense API.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public interface IIntelliSenseInfoSettingAccessor
  {
    bool UseIntelliSenseInfoApi { get; }
  }
}
