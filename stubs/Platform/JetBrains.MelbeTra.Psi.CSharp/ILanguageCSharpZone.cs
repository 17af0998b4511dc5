// Stand-in for the zone of the C# language's support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.CSharp
{
  public interface ILanguageCSharpZone : IZone
  {
  }
}
