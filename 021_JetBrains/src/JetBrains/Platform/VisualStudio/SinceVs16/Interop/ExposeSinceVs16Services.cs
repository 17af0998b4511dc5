/*
 * Adds IFeatureServiceFactory to the Visual Studio service map as a MEF-provided service, through
 * the explicitly implemented Register method of the service-exposing interface.
 */
using Microsoft.VisualStudio.Utilities;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop;
using VsInterop = JetBrains.VsIntegration.Interop;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Interop
{
  [VsInterop.WrapVsInterfaces]
  public class ExposeSinceVs16Services : VsInterop.IExposeVsServices
  {
    void VsInterop.IExposeVsServices.Register(VsInterop.VsServiceProviderResolver.VsServiceMap map)
    {
      map.Mef<IFeatureServiceFactory>(); // Microsoft.VisualStudio.Utilities
    }
  }
}
