// Stand-in for the platform's hash of a highlighting attribute's id: 128 bits of the MD5 of its UTF-8 text.
using System;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Util.Maths;

namespace JetBrains.TextControl.DocumentMarkup
{
  public static class HighlighterAttributeIdHash
  {
    public static OWORD GetAttributeIdHashCode(string attributeId)
    {
      using (var md5 = MD5.Create())
      {
        var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(attributeId));
        return new OWORD(BitConverter.ToUInt64(hash, 0), BitConverter.ToUInt64(hash, 8));
      }
    }
  }
}
