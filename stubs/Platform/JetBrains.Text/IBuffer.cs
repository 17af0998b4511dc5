// Stand-in for the platform's text buffer: a read-only sequence of characters.
namespace JetBrains.Text
{
  public interface IBuffer
  {
    int Length { get; }

    void CopyTo(int sourceIndex, char[] destinationArray, int destinationIndex, int length);
  }
}
