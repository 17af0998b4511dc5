/*
 * Makes these XAML refactoring components require the XAML language zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Psi.Xaml;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Xaml
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageXamlZone>
  {}
}
