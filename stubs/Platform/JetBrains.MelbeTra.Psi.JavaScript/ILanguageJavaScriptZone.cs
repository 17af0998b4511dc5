// Stand-in for the zone of the JavaScript language's support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.JavaScript
{
  public interface ILanguageJavaScriptZone : IZone
  {
  }
}
