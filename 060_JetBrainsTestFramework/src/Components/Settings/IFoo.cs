namespace JetBrains.TestFramework.Components.Settings
{
  /// <summary>
  /// A value known by its id, stored in the settings as that id.
  /// </summary>
  public interface IFoo
  {
    string Id { get; }
  }
}
