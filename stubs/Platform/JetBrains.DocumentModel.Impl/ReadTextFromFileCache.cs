// Stand-in for the platform's cache of files' texts: the text of a file as read (with the encoding it was read in,
// detected from its mark or the one given), read again only when the file changed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JetBrains.Util;

namespace JetBrains.DocumentModel.Impl
{
  public class ReadTextFromFileCache
  {
    private static readonly ReadTextFromFileCache ourCache = new ReadTextFromFileCache();
    private readonly Dictionary<string, (DateTime Time, string Text, Encoding Encoding)> myTexts = new Dictionary<string, (DateTime, string, Encoding)>();

    public static ReadTextFromFileCache GetCache() => ourCache;

    public (string, Encoding) GetOrCreateFileTextAndEncoding(VirtualFileSystemPath path, Encoding encoding)
    {
      var time = File.GetLastWriteTimeUtc(path.FullPath);
      lock (myTexts)
        if (myTexts.TryGetValue(path.FullPath, out var cached) && cached.Time == time && (encoding == null || Equals(encoding, cached.Encoding)))
          return (cached.Text, cached.Encoding);
      string text;
      Encoding detected;
      using (var reader = new StreamReader(path.FullPath, encoding ?? Encoding.UTF8, true))
      {
        text = reader.ReadToEnd();
        detected = reader.CurrentEncoding;
      }
      lock (myTexts)
        myTexts[path.FullPath] = (time, text, detected);
      return (text, detected);
    }
  }
}
