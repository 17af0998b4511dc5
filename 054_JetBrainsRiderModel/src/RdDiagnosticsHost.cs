namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of diagnostics: a submodel of the solution model (member "diagnosticsHost"). No file of this
  /// part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdDiagnosticsHost : FieldlessModel<RdDiagnosticsHost>
  {
  }
}
