// Stand-in for the platform's builder of data rule lists: AddRule starts a list or adds to one (a new list each time).
using System;
using System.Collections.Generic;

namespace JetBrains.Application.DataContext
{
  public static class DataRules
  {
    public static List<IDataRule> AddRule<T>(string name, DataConstant<T> dataConstant, T value)
    {
      return AddRule(name, dataConstant, context => value);
    }

    public static List<IDataRule> AddRule<T>(string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue)
    {
      return new List<IDataRule> {new DataRule<T>(name, dataConstant, getValue)};
    }

    public static List<IDataRule> AddRule<T>(this IEnumerable<IDataRule> rules, string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue)
    {
      return new List<IDataRule>(rules) {new DataRule<T>(name, dataConstant, getValue)};
    }

    public static List<IDataRule> AddRule<T>(this IEnumerable<IDataRule> rules, string name, DataConstant<T> dataConstant, T value)
    {
      return rules.AddRule(name, dataConstant, context => value);
    }
  }
}
