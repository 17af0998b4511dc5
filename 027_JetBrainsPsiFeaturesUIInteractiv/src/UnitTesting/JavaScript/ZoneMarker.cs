/*
 * Declares that the components in this namespace require the JavaScript language zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Psi.JavaScript;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Features.UnitTesting.JavaScript
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone>
  {
  }
}
