// Stand-in for the platform's settings store bound to a context whose values can be followed.
using System;
using System.Linq.Expressions;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Settings
{
  public interface IContextBoundSettingsStoreLive : IContextBoundSettingsStore
  {
    /// <summary>A property that has the entry's value and follows each value set, while the lifetime lives; a value set on it
    /// is the entry's.</summary>
    IProperty<TValue> GetValueProperty2<TKey, TValue>(Lifetime lifetime, Expression<Func<TKey, TValue>> entry, ApartmentForNotifications apartment);
  }
}
