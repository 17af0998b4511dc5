// Stand-in for the platform's list of classes that must not travel over the protocol.
using System;

namespace JetBrains.Platform.RdFramework.RdVerification
{
  public interface IRdBlackListProvider
  {
    bool IsBlackListed(Type type);
  }
}
