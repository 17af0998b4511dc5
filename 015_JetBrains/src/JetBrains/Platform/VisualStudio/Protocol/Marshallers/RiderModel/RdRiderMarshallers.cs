/*
 * Adds the TextControlConstant model type to the Rd types catalog whenever the reflection
 * serializer facade is created. The component itself is an on-demand shell component.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers.RiderModel
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class RdRiderMarshallers : IRdConfigurator
  {
    public void OnCreated(ReflectionSerializersFacade instance)
    {
      instance.TypesCatalog.AddType(typeof(Rider.Model.TextControlConstant));
    }
  }
}
