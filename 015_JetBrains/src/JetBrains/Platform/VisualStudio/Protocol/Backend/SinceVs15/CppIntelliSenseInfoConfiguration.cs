/*
 * Immutable pair of a flag for using the IntelliSense info API and a default C++ IntelliSense
 * info, both set once in the constructor.
 */
using JetBrains.ProjectModel.Properties.VCXProj;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.SinceVs15
{
  public class CppIntelliSenseInfoConfiguration
  {
    public CppIntelliSenseInfoConfiguration(bool useIntelliSenseInfoApi, CppIntelliSenseInfo defaultIntelliSenseInfo)
    {
      UseIntelliSenseInfoApi = useIntelliSenseInfoApi;
      DefaultIntelliSenseInfo = defaultIntelliSenseInfo;
    }

    public bool UseIntelliSenseInfoApi { get; }

    public CppIntelliSenseInfo DefaultIntelliSenseInfo { get; }
  }
}
