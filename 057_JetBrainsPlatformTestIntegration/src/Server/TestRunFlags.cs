/*
 * Data-contract-serializable bit flags for a test run; the only flag asks to run on the main
 * thread.
 */
using System;
using System.Runtime.Serialization;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  [Serializable, DataContract(Namespace = "http://JetBrains/Platform/IntegrationTestsServer"), Flags]
  public enum TestRunFlags : int
  {
    [EnumMember(Value = "RunOnMainThread")]
    RunOnMainThread = 1
  }
}
