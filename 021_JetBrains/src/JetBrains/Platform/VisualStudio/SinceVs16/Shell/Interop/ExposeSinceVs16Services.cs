/*
 * Registers no extra Visual Studio services: its Register implementation leaves the service map
 * unchanged.
 */
using JetBrains.VsIntegration.Shell;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.Interop
{
  [WrapVsInterfaces]
  public class ExposeSinceVs16Services : IExposeVsServices
  {
    #region IExposeVsServices Members

    void IExposeVsServices.Register(VsServiceProviderResolver.VsServiceMap map)
    {
    }

    #endregion
  }
}
