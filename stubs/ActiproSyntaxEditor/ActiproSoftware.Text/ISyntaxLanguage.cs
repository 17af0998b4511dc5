// Stand-in for the commercial code editor's language: the services registered on it, by key or by their type.
namespace ActiproSoftware.Text
{
  public interface ISyntaxLanguage
  {
    void RegisterService<T>(T service) where T : class;

    void RegisterService<T>(object key, T service) where T : class;

    T GetService<T>(object key) where T : class;

    T GetService<T>() where T : class;
  }
}
