/*
 * Declares an empty class tagged with the ZoneMarker attribute; its only content is the IRequire
 * interfaces it implements, which name three required zones.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive
{
  [Application.BuildScript.Application.Zones.ZoneMarker]
  public class ZoneMarker : Application.BuildScript.Application.Zones.IRequire<MelbeTra.Resources.Shell.PsiFeaturesImplZone>, Application.BuildScript.Application.Zones.IRequire<Application.BuildScript.Application.Zones.IWpfUIEnvZone>, Application.BuildScript.Application.Zones.IRequire<MelbeTra.Psi.IWebPsiLanguageZone>
  {
  }
}
