// Stand-in for the platform's name of a .NET type: its full name, as metadata writes it.
namespace JetBrains.Metadata.Reader.API
{
  public interface IClrTypeName
  {
    string FullName { get; }
  }
}
