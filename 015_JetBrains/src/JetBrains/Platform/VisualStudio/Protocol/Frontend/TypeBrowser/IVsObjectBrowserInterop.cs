/*
 * Opens the object browser, either plainly or positioned on a described type with optional
 * activation; ShowInObjectBrowser reports success as a bool.
 */
using System.Threading.Tasks;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IVsObjectBrowserInterop
  {
    Task<bool> ShowInObjectBrowser(VsObjectBrowserTypeDescription typeDescription, bool activate);

    Task ShowObjectBrowser();
  }
}
