// Stand-in for the platform's data rule of the application that every data context takes.
using System;

namespace JetBrains.Application.DataContext
{
  public sealed class AmbientApplicationDataRule<T> : AmbientDataRule<T> where T : class
  {
    public AmbientApplicationDataRule(string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue) : base(name, dataConstant, getValue)
    {
    }
  }
}
