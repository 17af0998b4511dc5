namespace JetBrains.Rider.Model
{
  /// <summary>
  /// One signature that parameter info shows. No file of this part names its fields, so it carries none.
  /// </summary>
  public class SignatureItem : FieldlessValue<SignatureItem>
  {
  }
}
