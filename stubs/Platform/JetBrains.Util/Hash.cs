// Stand-in for the platform's incremental hash: values put in one after another (FNV-1a over their bytes), read as one
// number once finished.
using System;

namespace JetBrains.Util
{
  public class Hash
  {
    private uint myValue = 2166136261;
    private bool myFinished;

    public void PutInt(int value)
    {
      for (var i = 0; i < 4; i++)
        PutByte((byte)(value >> (i * 8)));
    }

    public void PutString(string value)
    {
      PutInt(value == null ? -1 : value.Length);
      if (value != null)
        foreach (var c in value)
          PutInt(c);
    }

    public void PutHash(Hash hash) => PutInt(hash.Value);

    public void Finish() => myFinished = true;

    public int Value
    {
      get
      {
        if (!myFinished)
          throw new InvalidOperationException("The hash is not finished.");
        return unchecked((int)myValue);
      }
    }

    private void PutByte(byte value)
    {
      if (myFinished)
        throw new InvalidOperationException("The hash is finished.");
      myValue = unchecked((myValue ^ value) * 16777619);
    }
  }
}
