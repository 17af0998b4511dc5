// Stand-in for the IDE integration's contract of a class (marked WrapVsInterfaces) that adds Visual Studio's services
// to the map of where each is taken from.
namespace JetBrains.VsIntegration.Interop
{
  public interface IExposeVsServices
  {
    void Register(VsServiceProviderResolver.VsServiceMap map);
  }
}
