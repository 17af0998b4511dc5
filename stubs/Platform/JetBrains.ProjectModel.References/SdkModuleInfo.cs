// Stand-in for the platform's description of an extension SDK, as its manifest gives it.
namespace JetBrains.ProjectModel.References
{
  public class SdkModuleInfo
  {
    public SdkModuleInfo(string sdkName)
    {
      SdkName = sdkName;
    }

    public string SdkName { get; }
  }
}
