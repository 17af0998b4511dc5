// Stand-in for the platform's indentation of an indented text writer for a scope: one level more until disposed.
using System;
using System.CodeDom.Compiler;

namespace JetBrains.Util
{
  public static class IndentedTextWriterEx
  {
    public static IDisposable Indent(this IndentedTextWriter writer)
    {
      writer.Indent++;
      return new Outdent(writer);
    }

    private sealed class Outdent : IDisposable
    {
      private IndentedTextWriter myWriter;

      public Outdent(IndentedTextWriter writer) => myWriter = writer;

      public void Dispose()
      {
        if (myWriter != null)
          myWriter.Indent--;
        myWriter = null;
      }
    }
  }
}
