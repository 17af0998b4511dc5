/*
 * Event data that carries a server address and a Version, both set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  public class UnsupportedServerVersionDetectedEventArgs : EventArgs
  {
    public UnsupportedServerVersionDetectedEventArgs(string serverAddress, Version version)
    {
      ServerAddress = serverAddress;
      Version = version;
    }

    public string ServerAddress { get; }
    public Version Version { get; }
  }
}
