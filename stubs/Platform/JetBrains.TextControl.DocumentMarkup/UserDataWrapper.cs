// Stand-in for the platform's data carried by a highlighter for whoever handles it (a gutter mark's click).
namespace JetBrains.TextControl.DocumentMarkup
{
  public sealed class UserDataWrapper
  {
    public UserDataWrapper(object data)
    {
      Data = data;
    }

    public object Data { get; }
  }
}
