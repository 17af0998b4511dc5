// Stand-in for the IDE's clipboard component (a host, not rebuilt): the system clipboard, through Windows Forms.
using System.Windows.Forms;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Components
{
  public class Clipboard
  {
    public Clipboard(Lifetime lifetime, IThreading threading)
    {
    }

    public virtual IDataObject GetDataObject() => System.Windows.Forms.Clipboard.GetDataObject();

    public virtual void SetText(string text) => System.Windows.Forms.Clipboard.SetText(text);

    public virtual string GetText() => System.Windows.Forms.Clipboard.GetText();

    public virtual object GetData(string format) => System.Windows.Forms.Clipboard.GetData(format);

    public virtual IDataObject SetDataObject(object data)
    {
      System.Windows.Forms.Clipboard.SetDataObject(data);
      return GetDataObject();
    }
  }
}
