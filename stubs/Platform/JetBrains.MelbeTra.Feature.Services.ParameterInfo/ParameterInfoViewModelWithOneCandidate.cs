// Stand-in for the product's view model of a parameter info popup that shows the chosen candidate only.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.ParameterInfo
{
  public class ParameterInfoViewModelWithOneCandidate : ParameterInfoViewModel
  {
    public ParameterInfoViewModelWithOneCandidate(IList<ICandidate> candidates, ParameterInfoSettings settings, bool[] enabled = null)
      : base(candidates, settings, enabled, 1)
    {
    }
  }
}
