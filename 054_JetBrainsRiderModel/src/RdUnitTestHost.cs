namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of unit tests: a submodel of the solution model (member "unitTestHost"). No file of this part
  /// names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdUnitTestHost : FieldlessModel<RdUnitTestHost>
  {
  }
}
