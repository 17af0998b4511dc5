// Stand-in for the platform's text buffer over a string.
namespace JetBrains.Text
{
  public class StringBuffer : IBuffer
  {
    private readonly string myText;

    public StringBuffer(string text)
    {
      myText = text;
    }

    public int Length => myText.Length;

    public void CopyTo(int sourceIndex, char[] destinationArray, int destinationIndex, int length)
    {
      myText.CopyTo(sourceIndex, destinationArray, destinationIndex, length);
    }
  }
}
