// Stand-in for the platform's opener of addresses: the system opens the address with its own handler (a browser).
using System;

namespace JetBrains.Application.Communication
{
  public class OpensUri
  {
    public void OpenUri(Uri uri) => System.Diagnostics.Process.Start(uri.AbsoluteUri);
  }
}
