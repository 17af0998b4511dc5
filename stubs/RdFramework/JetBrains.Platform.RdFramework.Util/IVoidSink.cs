// Stand-in for the protocol framework's sink of events that carry no value.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Util
{
  public interface IVoidSink
  {
    void Advise(Lifetime lifetime, Action handler);
  }
}
