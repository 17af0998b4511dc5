// Stand-in for the platform's builder of data rule lists: AddRule starts a list or adds to one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.DataContext
{
  public static class DataRules
  {
    public static IEnumerable<IDataRule> AddRule<T>(string name, DataConstant<T> dataConstant, T value)
    {
      return AddRule(name, dataConstant, context => value);
    }

    public static IEnumerable<IDataRule> AddRule<T>(string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue)
    {
      return new IDataRule[] {new DataRule<T>(name, dataConstant, getValue)};
    }

    public static IEnumerable<IDataRule> AddRule<T>(this IEnumerable<IDataRule> rules, string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue)
    {
      return rules.Concat(AddRule(name, dataConstant, getValue)).ToArray();
    }
  }
}
