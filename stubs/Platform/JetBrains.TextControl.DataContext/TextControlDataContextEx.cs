// Stand-in for the platform's data context of a text control: one that holds the text control, made for a lifetime.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl.DataContext
{
  public static class TextControlDataContextEx
  {
    public static Func<Lifetime, DataContexts, IDataContext> ToDataContext(this ITextControl textControl) =>
      (lifetime, dataContexts) => dataContexts.CreateWithDataRules(lifetime,
        new DataRule<ITextControl>("TextControl", TextControlDataConstants.TEXT_CONTROL, textControl));
  }
}
