// Stand-in for the protocol framework's pretty printer: indented text of a model's values, to a depth.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using JetBrains.Platform.RdFramework.Base;

namespace JetBrains.Platform.RdFramework.Util
{
  public class PrettyPrinter
  {
    private readonly StringBuilder myText = new StringBuilder();
    private int myIndent;
    private bool myLineStart = true;

    /// <summary>Values nested deeper than this print as "...".</summary>
    public int MaxDepth { get; set; } = 10;

    public void Print(string text)
    {
      if (myLineStart)
        myText.Append(' ', myIndent * 2);
      myLineStart = false;
      myText.Append(text);
    }

    public virtual void Println()
    {
      myText.AppendLine();
      myLineStart = true;
    }

    public void Println(string text)
    {
      Print(text);
      Println();
    }

    public IDisposable IndentCookie()
    {
      myIndent++;
      return new Cookie(() => myIndent--);
    }

    /// <summary>null, text, numbers and enums as they read; lists item by item; other objects field by field.</summary>
    public void PrintValue(object value)
    {
      if (value == null)
        Print("<null>");
      else if (value is string text)
        Print("\"" + text + "\"");
      else if (myIndent >= MaxDepth)
        Print("...");
      else if (value is IPrintable printable)
        printable.Print(this);
      else if (value is IEnumerable items)
      {
        Println("[");
        using (IndentCookie())
          foreach (var item in items)
          {
            PrintValue(item);
            Println();
          }
        Print("]");
      }
      else if (value.GetType().IsPrimitive || value is Enum || value is DateTime)
        Print(value.ToString());
      else
        PrintFields(value);
    }

    /// <summary>The class name and its public properties, leaving out those of the binding machinery.</summary>
    public void PrintFields(object value)
    {
      Println(value.GetType().Name + " (");
      using (IndentCookie())
        foreach (var property in value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                   .Where(x => x.GetIndexParameters().Length == 0 && x.DeclaringType.Assembly != typeof(RdBindableBase).Assembly))
        {
          Print(property.Name + " = ");
          PrintValue(property.GetValue(value, null));
          Println();
        }
      Print(")");
    }

    public override string ToString() => myText.ToString();

    private class Cookie : IDisposable
    {
      private readonly Action myDispose;

      public Cookie(Action dispose)
      {
        myDispose = dispose;
      }

      public void Dispose() => myDispose();
    }
  }
}
