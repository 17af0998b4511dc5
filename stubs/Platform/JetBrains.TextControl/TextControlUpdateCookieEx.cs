// Stand-in for the platform's update cookie of a text control: while a cookie of it stands, the text control holds its
// updates back (the stand-in's controls paint nothing); the descriptions of the cookies that stand are kept here.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;

namespace JetBrains.TextControl
{
  public static class TextControlUpdateCookieEx
  {
    private static readonly ConditionalWeakTable<ITextControl, List<string>> ourCookies =
      new ConditionalWeakTable<ITextControl, List<string>>();

    extension(ITextControl textControl)
    {
      /// <summary>Holds the text control's updates back until the cookie is disposed.</summary>
      public IDisposable GetUpdateCookie(string description)
      {
        var cookies = ourCookies.GetOrCreateValue(textControl);
        lock (cookies)
          cookies.Add(description);
        return Disposable.CreateAction(() =>
        {
          lock (cookies)
            cookies.Remove(description);
        });
      }

      /// <summary>The descriptions of the update cookies that stand.</summary>
      public IReadOnlyList<string> UpdateCookies
      {
        get
        {
          var cookies = ourCookies.GetOrCreateValue(textControl);
          lock (cookies)
            return cookies.ToArray();
        }
      }
    }
  }
}
