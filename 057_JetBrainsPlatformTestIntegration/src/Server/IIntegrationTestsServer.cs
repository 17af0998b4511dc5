using System;
using System.ServiceModel;
using JetBrains.Annotations;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  /// <summary>
  /// The namespace must match on client and server, or WCF calls will not dispatch.
  /// </summary>
  [ServiceContract(Namespace = "http://JetBrains/Platform/IntegrationTestsServer")]
  [ServiceKnownType(typeof(CustomSerializationContainer))]
  public interface IIntegrationTestsServer
  {
    [OperationContract]
    [CanBeNull]
    System.Reflection.MethodBase GetRunningTestMethod();

    [OperationContract]
    [CanBeNull]
    string GetRunningTestName();

    /// <summary>
    /// Lets the client wait as long as the server will allow a test to run.
    /// </summary>
    [OperationContract]
    TimeSpan GetTimeoutForTest();

    /// <summary>
    ///   Runs the specified test in the server
    /// </summary>
    /// <param name="sTestName">The test name.</param>
    /// <param name="classInfo">The class info.</param>
    /// <param name="methodInfo">The method info.</param>
    /// <param name="flags">The flags.</param>
    /// <returns>The result of the test.</returns>
    [OperationContract]
    [NotNull]
    TaskResult RunTest([NotNull] string sTestName, [NotNull] TestClassInfo classInfo,
      [NotNull] TestMethodInfo methodInfo, TestRunFlags flags, TimeSpan timeoutForTest);
  }
}
