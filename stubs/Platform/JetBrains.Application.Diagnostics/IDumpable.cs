// Stand-in for the platform's object that dumps its state in text, for internal diagnostics.
using System.IO;

namespace JetBrains.Application.Diagnostics
{
  public interface IDumpable
  {
    void Dump(TextWriter writer);
  }
}
