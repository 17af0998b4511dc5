// Stand-in for the platform's data rule of the selection, evaluated on the main thread, that every data context takes.
using System;
using JetBrains.Application.Threading;

namespace JetBrains.Application.DataContext
{
  /// <summary>The value is evaluated where the context is asked; the stand-ins' contexts are asked on the main thread.</summary>
  public sealed class AmbientSelectionMainThreadDataRule<T> : AmbientDataRule<T> where T : class
  {
    public AmbientSelectionMainThreadDataRule(string name, DataConstant<T> dataConstant, IThreading threading, Func<IDataContext, T> getValue)
      : base(name, dataConstant, getValue)
    {
    }
  }
}
