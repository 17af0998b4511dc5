// Stand-in for the platform's zone of the symbols (PDB) implementation.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Symbols
{
  [ZoneDefinition]
  public interface SymbolsImplZone : IZone
  {
  }
}
