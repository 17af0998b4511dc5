// Stand-in for the platform's data rules that every data context takes: a named rule of a key, registered with the data
// contexts like any other.
using System;

namespace JetBrains.Application.DataContext
{
  public abstract class AmbientDataRule<T> where T : class
  {
    protected AmbientDataRule(string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue)
    {
      Name = name;
      Constant = dataConstant;
      GetValue = getValue;
    }

    public string Name { get; }
    public DataConstant<T> Constant { get; }
    public Func<IDataContext, T> GetValue { get; }
  }
}
