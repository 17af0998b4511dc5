// Stand-in for the product's view model of the internal option of the multi-core fibers pool's strategy, as the
// solution-wide analysis' options page shows it and finds it by its words.
using System.Collections.Generic;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Features.Internal.MelbeTra.Options.Swea
{
  public interface IMultiCoreFibersPoolStrategyOptionsViewModel : IAutomation
  {
    IEnumerable<OptionsPageKeyword> GetKeywords();
  }
}
