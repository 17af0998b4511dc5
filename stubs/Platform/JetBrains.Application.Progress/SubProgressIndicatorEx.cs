// Stand-in for the platform's progress of a part of a work: its units, however many it is started with, advance so many
// units of the parent's work in all.
namespace JetBrains.Application.Progress
{
  public static class SubProgressIndicatorEx
  {
    public static IProgressIndicator CreateSubProgress(this IProgressIndicator parent, double parentWorkUnits) =>
      new SubProgressIndicator(parent, parentWorkUnits);

    private sealed class SubProgressIndicator : IProgressIndicator
    {
      private readonly IProgressIndicator myParent;
      private readonly double myParentWorkUnits;
      private int myTotalWorkUnits = 1;

      public SubProgressIndicator(IProgressIndicator parent, double parentWorkUnits)
      {
        myParent = parent;
        myParentWorkUnits = parentWorkUnits;
      }

      public string TaskName
      {
        get => myParent.TaskName;
        set => myParent.TaskName = value;
      }

      public void Start(int totalWorkUnits) => myTotalWorkUnits = totalWorkUnits > 0 ? totalWorkUnits : 1;

      public void Advance(double workUnits = 1) => myParent.Advance(myParentWorkUnits * workUnits / myTotalWorkUnits);

      public string CurrentItemText
      {
        get => myParent.CurrentItemText;
        set => myParent.CurrentItemText = value;
      }

      public bool IsCanceled => myParent.IsCanceled;

      /// <summary>Ends the part's work; the parent's goes on.</summary>
      public void Stop()
      {
      }

      public void Dispose()
      {
      }
    }
  }
}
