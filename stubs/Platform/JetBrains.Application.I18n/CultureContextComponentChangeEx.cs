// Stand-in for the platform's changes of the culture as its component's: each change gives the component while a culture
// is set, null when none is.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.I18n
{
  public static class CultureContextComponentChangeEx
  {
    public static void Advise(this Signal<CultureContextComponent.CultureChange> change, Lifetime lifetime,
      Action<PropertyChangedEventArgs<CultureContextComponent>> handler) =>
      change.Advise(lifetime, args => handler(new PropertyChangedEventArgs<CultureContextComponent>(args.HasNew ? CultureContextComponent.Instance : null)));
  }
}
