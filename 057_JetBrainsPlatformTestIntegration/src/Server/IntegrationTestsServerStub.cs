/*
 * Shared WCF settings for reaching the integration test server. It holds factories for unsecured
 * named-pipe and TCP bindings with identical quotas and timeouts, builders for their service URIs,
 * and string helpers for test names and arguments.
 */
using System;
using System.Linq;
using System.ServiceModel;

using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  /// <summary>
  /// Semantically this class represents the server.
  /// It doesn't depend on server, so to be placed within this (server) assembly.
  /// </summary>
  public static class IntegrationTestsServerStub
  {
    public static readonly string IntegrationTestsServerPluginAssemblyName = "JetBrains.IntegrationTestsServerPlugin";
    public const  string IntegrationTestsServerModeCommandLineSwitchName = "IntegrationTestsServerMode";

    [NotNull]
    public static NetNamedPipeBinding CreateNamedPipeBinding()
    {
      // Uses streamed transfer, reader quotas of 1 MiB, a 1 GiB message limit and 30-minute
      // timeouts; the TCP binding below mirrors these.
      return new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
      {
        ReaderQuotas =
        {
          MaxStringContentLength = 1048576,
          MaxBytesPerRead        = 1048576,
          MaxArrayLength         = 1048576
        },
        TransferMode = TransferMode.Streamed,
        MaxReceivedMessageSize = 1073741824,
        ReceiveTimeout = TimeSpan.FromMinutes(30),
        SendTimeout = TimeSpan.FromMinutes(30)
      };
    }

    [NotNull]
    public static Uri GetPipeWcfServiceAddress(string pathValue)
    {
      var serviceAddress = ("net.pipe://localhost/" + pathValue);
      var uriBuilder = new UriBuilder(serviceAddress);
      return uriBuilder.Uri;
    }

    [NotNull]
    public static NetTcpBinding CreateServiceBinding()
    {
      return new NetTcpBinding(SecurityMode.None)
      {
        ReaderQuotas =
        {
          MaxStringContentLength = 1048576,
          MaxBytesPerRead = 1048576,
          MaxArrayLength = 1048576
        },
        TransferMode = TransferMode.Streamed,
        MaxReceivedMessageSize = 1073741824,
        ReceiveTimeout = TimeSpan.FromMinutes(30),
        SendTimeout = TimeSpan.FromMinutes(30),
        PortSharingEnabled = true
      };
    }

    [NotNull]
    public static Uri GetNetTcpWcfServiceAddress([CanBeNull] string ip, [CanBeNull] string pathValue)
    {
      // Port 8330 and the InTestService segment are fixed; a null ip or pathValue concatenates as
      // an empty string.
      var serviceAddress = "net.tcp://" + ip + ":8330/InTestService/" + pathValue;
      var uriBuilder = new UriBuilder(serviceAddress);
      return uriBuilder.Uri;
    }

    /// <summary>
    /// Order matters: dots become dashes first, so the dots produced from "::" and "&gt;" survive.
    /// For example, "A.B::C&lt;T&gt;" becomes "A-B.CT." once the quote, bracket, backslash and
    /// leftover-colon rules have run.
    /// </summary>
    [NotNull]
    [Pure]
    public static string ReplaceInvalidChars([NotNull] string strIn)
    {
      // Replace invalid characters.
      return strIn
        .Replace('.', '-')
        .Replace("::", ".")
        .Replace("“", "")
        .Replace("”", "")
        .Replace("<", String.Empty)
        .Replace(">", ".")
        .Replace("\\", "-")
        .Replace(":", "");
    }

    /// <summary>
    /// Null or empty input gives an empty string. Otherwise the elements are joined with '+' inside
    /// parentheses: {1, "x"} gives "(1+x)", and a single element {5} gives "(5)".
    /// </summary>
    [NotNull]
    [Pure]
    public static string FormatParameters([CanBeNull] object[] methodParameters)
    {
      var strParams = "";
      if (methodParameters != null && methodParameters.Any())
        strParams = "(" + methodParameters.Aggregate((a, b) => a.ToString() + "+" + b.ToString()) + ")";

      return strParams;
    }
  }
}
