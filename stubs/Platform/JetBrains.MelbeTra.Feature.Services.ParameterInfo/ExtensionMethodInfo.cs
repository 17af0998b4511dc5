// Stand-in for the product's ranges, in an extension method's signature, of its receiver parameter and of its this
// keyword (invalid where not shown).
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.ParameterInfo
{
  public class ExtensionMethodInfo
  {
    public ExtensionMethodInfo(TextRange firstParameterRange, TextRange thisKeywordRange)
    {
      FirstParameterRange = firstParameterRange;
      ThisKeywordRange = thisKeywordRange;
    }

    public TextRange FirstParameterRange { get; }

    public TextRange ThisKeywordRange { get; }
  }
}
