// Stand-in for the Avalon WPF controls' task dialog (a third-party control library that no registry serves): a button or
// command link of a task dialog, its value, text and explanation.
namespace Avalon.Windows.Controls
{
  public class TaskDialogButtonData
  {
    public TaskDialogButtonData(object value, string content, string explanation)
    {
      Value = value;
      Content = content;
      Explanation = explanation;
    }

    public object Value { get; }
    public string Content { get; }
    public string Explanation { get; }
  }
}
