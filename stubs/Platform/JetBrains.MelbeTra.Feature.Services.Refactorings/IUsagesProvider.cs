// Stand-in for the refactoring engine's provider of the usages that a refactoring found (the engine is not rebuilt).
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public interface IUsagesProvider
  {
    /// <summary>The usages found: references and declarations.</summary>
    ICollection<IOccurrence> Usages { get; }
  }
}
