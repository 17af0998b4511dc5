// Stand-in for the platform's data rule of one typed key: a fixed value or a value computed from the context.
using System;

namespace JetBrains.Application.DataContext
{
  public sealed class DataRule<T> : IDataRule
  {
    private readonly Func<IDataContext, T> myGetValue;

    public DataRule(string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue)
    {
      Name = name;
      Constant = dataConstant;
      myGetValue = getValue;
    }

    /// <summary>A rule of a fixed value.</summary>
    public DataRule(string name, DataConstant<T> dataConstant, T value) : this(name, dataConstant, context => value)
    {
    }

    public string Name { get; }
    public DataConstant<T> Constant { get; }
    object IDataRule.DataConstant => Constant;

    public T GetValue(IDataContext context) => myGetValue(context);
    object IDataRule.Evaluate(IDataContext context) => GetValue(context);
  }
}
