/*
 * Exception for a remote coverage server whose version is too old. It keeps the server address and
 * the reported version so callers can read them without parsing the message.
 */
using System;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
    public class UnsupportedRemoteCoverageServerVersionException : Exception
    {
        public string ServerAddress { get; }

        public Version Version { get; }

        public UnsupportedRemoteCoverageServerVersionException(string serverAddress, Version version)
            : base($"Remote Coverage Server on {serverAddress} has an out of date version ({version})")
        {
            ServerAddress = serverAddress;
            Version = version;
        }
    }
}
