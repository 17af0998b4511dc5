// Stand-in for the language engine's zone of the XAML language.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.Xaml
{
  public interface ILanguageXamlZone : IZone
  {
  }
}
