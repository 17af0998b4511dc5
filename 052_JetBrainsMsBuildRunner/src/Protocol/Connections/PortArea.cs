namespace JetBrains.MsBuildRunner.Protocol.Connections
{
  /// <summary>
  /// How many connection points of each kind are opened. The logger is attached to the central node
  /// only, so its events come through the one point numbered 0.
  /// </summary>
  public enum PortArea
  {
    TaskToController = 1
  }
}
