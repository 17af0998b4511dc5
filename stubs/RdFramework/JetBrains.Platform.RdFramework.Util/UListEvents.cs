// Stand-in for the platform's list whose changes can be followed and which is kept in step over the protocol.
using JetBrains.Rd.Impl;

namespace JetBrains.Platform.RdFramework.Util
{
  public class UListEvents<T> : RdList<T>
  {
  }
}
