/*
 * Feature presenter that supplies a sequence of data context rules.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IDataRulesProvidingFeaturePresenter : IFeaturePresenter
  {
    IEnumerable<IDataRule> GetDataRules();
  }
}
