namespace JetBrains.Rider.Model
{
  /// <summary>
  /// What a goto search session is given. No file of this part names its fields, so it carries none.
  /// </summary>
  public class GotoInput : FieldlessValue<GotoInput>
  {
  }
}
