using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// A filter of item types that is on or off as its setting says; a change of the setting shows the history again.
  /// </summary>
  public abstract class LocalHistoryFilterBase : ILocalHistoryFilterByItemType
  {
    private readonly IProperty<bool> myState;

    protected LocalHistoryFilterBase(Lifetime lifetime, ISolution solution, ISettingsStore settingsStore)
    {
      myState = settingsStore.BindToContextLive(lifetime, ContextRange.Smart(solution.ToDataContext()))
        .GetValueProperty(lifetime, SettingsExpression);
      myState.Change.Advise(lifetime, () => solution.GetComponent<IFilteredHistory>().FiltersChanged());
    }

    public abstract string Name { get; }
    public abstract IconId Icon { get; }
    protected abstract Expression<Func<LocalHistorySettingsKey, bool>> SettingsExpression { get; }

    public bool State => myState.Value;

    public abstract IEnumerable<ILocalHistoryItem> Filter(IEnumerable<ILocalHistoryItem> items);

    public abstract bool Accepts(ILocalHistoryItem item);
  }
}
