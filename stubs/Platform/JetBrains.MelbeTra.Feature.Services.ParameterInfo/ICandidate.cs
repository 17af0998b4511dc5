// Stand-in for the product's candidate of parameter info (a signature that the call may be of), which the language's
// engine (not rebuilt) makes: its text with its parameters' ranges, its description and its parameters' descriptions.
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.ParameterInfo
{
  public interface ICandidate
  {
    bool IsObsolete { get; }

    /// <summary>What the obsolete mark says; null for none.</summary>
    RichTextBlock ObsoleteDescription { get; }

    /// <summary>Null for none.</summary>
    RichTextBlock GetDescription(ParameterInfoSettings settings);

    /// <summary>The parameters' presentations, and the index of the params parameter (negative for none).</summary>
    void GetParametersInfo(out ParamPresentationInfo[] paramInfos, out int paramsParameterIndex);

    /// <summary>The signature as the named arguments order its parameters: each shown parameter's range in it, the index
    /// of each shown parameter among the declared ones, and the ranges of an extension method's receiver.</summary>
    RichText GetSignature(string[] namedArguments, ParameterInfoSettings settings, out TextRange[] parameterRanges, out int[] mapToOriginal,
      out ExtensionMethodInfo extensionMethodInfo);
  }
}
