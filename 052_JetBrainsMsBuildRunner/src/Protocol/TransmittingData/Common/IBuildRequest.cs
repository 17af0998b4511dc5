using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  /// <summary>
  /// Id pairs each request with the result that carries the same Id.
  /// </summary>
  public interface IBuildRequest
  {
    Guid Id { get; set; }
  }

  public interface IInitRequest : IBuildRequest
  {
    System.Collections.Generic.List<ProjectWithGlobalProperties> ProjectsWithGlobalProperties { get; set; }
    System.Collections.Generic.IDictionary<string, string> GlobalProperties { get; set; }
    string ToolsVersion { get; }
    /// <summary>
    /// How long the build waits for the finishing project events.
    /// </summary>
    int TimeoutForFinishProjectEvents { get; }
  }

  /// <summary>
  /// Ends the controller task in the build process, and with it the build process.
  /// </summary>
  public interface IStopRequest : IBuildRequest
  {
  }
}
