namespace JetBrains.Rider.Model.ExampleModel
{
  /// <summary>
  /// A bindable value of the example model. No file of this part names its members, so it is bound with its
  /// owner and carries nothing of its own.
  /// </summary>
  public class Foo : FieldlessModel<Foo>
  {
  }
}
