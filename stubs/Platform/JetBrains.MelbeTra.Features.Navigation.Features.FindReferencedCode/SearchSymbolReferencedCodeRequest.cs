// Stand-in for the product's request of a search of the code that a type's declarations use from elsewhere (the language
// engine's search, not rebuilt: the stand-ins' types are read from assemblies and hold no code, so it finds nothing).
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Navigation.Features.FindReferencedCode
{
  public class SearchSymbolReferencedCodeRequest : SearchRequest
  {
    public SearchSymbolReferencedCodeRequest(IDeclaredElement element) : base("Code referenced by " + element.ShortName)
    {
      Element = element;
    }

    public IDeclaredElement Element { get; }

    /// <summary>The uses of other code in the element's declarations, as the language engine resolves them.</summary>
    public ICollection<IOccurrence> Search() => new List<IOccurrence>();
  }
}
