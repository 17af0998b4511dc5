namespace JetBrains.Rider.Model
{
  /// <summary>
  /// What a debugger session is started with. No file of this part names its fields, so it carries none.
  /// </summary>
  public class SessionStartDescriptor : FieldlessValue<SessionStartDescriptor>
  {
  }
}
