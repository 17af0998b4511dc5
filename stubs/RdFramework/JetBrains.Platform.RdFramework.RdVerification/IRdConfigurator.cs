// Stand-in for the platform's configurator of the protocol's reflection serializers: told once they are made, before
// any model is bound, so that it registers its readers and writers and catalog types.
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.RdFramework.RdVerification
{
  public interface IRdConfigurator
  {
    void OnCreated(ReflectionSerializersFacade instance);
  }
}
