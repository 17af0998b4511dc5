// Stand-in for the platform's data rule of the selection that every data context takes.
using System;

namespace JetBrains.Application.DataContext
{
  public sealed class AmbientSelectionDataRule<T> : AmbientDataRule<T> where T : class
  {
    public AmbientSelectionDataRule(string name, DataConstant<T> dataConstant, Func<IDataContext, T> getValue) : base(name, dataConstant, getValue)
    {
    }
  }
}
