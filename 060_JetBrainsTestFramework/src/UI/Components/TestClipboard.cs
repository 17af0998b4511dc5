/*
 * Keeps clipboard contents in a private field instead of passing them on, so tests can set and
 * read clipboard data in isolation.
 */
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using Clipboard = JetBrains.Application.UI.Components.Clipboard;
using JetBrains.Lifetimes;

namespace JetBrains.TestFramework.UI.Components
{
  [ShellComponent]
  public class TestClipboard : Clipboard
  {
    /// <summary>
    /// Null until SetText or SetDataObject runs; until then every getter returns null.
    /// </summary>
    private IDataObject myDataObject;
    public TestClipboard(Lifetime lifetime, [NotNull] IThreading threading) : base(lifetime, threading)
    {
    }

    public override IDataObject GetDataObject()
    {
      return myDataObject;
    }

    public override void SetText(string text)
    {
      // Reuses the existing object, so SetText adds string data alongside formats already stored.
      if (myDataObject == null)
      {
        myDataObject = new DataObject();
      }

      myDataObject.SetData(DataFormats.StringFormat, text);
    }

    public override string GetText()
    {
      return (string) myDataObject?.GetData(DataFormats.StringFormat);
    }

    public override object GetData(string format)
    {
      return myDataObject == null ? null : myDataObject.GetData(format);
    }

    public override IDataObject SetDataObject(object data)
    {
      // Data that is not already an IDataObject is wrapped in a new DataObject.
      myDataObject = (data as IDataObject) ?? new DataObject(data);
      return GetDataObject();
    }
  }
}
