// Stand-in for the platform's signal that is both a protocol signal and a platform signal.
using JetBrains.Rd.Impl;

namespace JetBrains.Platform.RdFramework.Util
{
  public class USignal<T> : RdSignal<T>
  {
  }
}
