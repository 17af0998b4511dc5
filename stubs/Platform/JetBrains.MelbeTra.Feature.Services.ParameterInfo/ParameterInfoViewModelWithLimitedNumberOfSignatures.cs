// Stand-in for the product's view model of a parameter info popup that shows at most a number of candidates at once.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.ParameterInfo
{
  public class ParameterInfoViewModelWithLimitedNumberOfSignatures : ParameterInfoViewModel
  {
    public ParameterInfoViewModelWithLimitedNumberOfSignatures(IList<ICandidate> candidates, ParameterInfoSettings settings, int maxCandidates,
      bool[] enabled = null) : base(candidates, settings, enabled, maxCandidates)
    {
    }
  }
}
