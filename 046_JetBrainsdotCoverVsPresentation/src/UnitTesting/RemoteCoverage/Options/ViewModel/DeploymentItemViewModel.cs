/*
 * Represents one deployment entry in the options UI: a numbered source folder that the user can
 * pick again in a folder browser or ask to remove. Path edits raise PropertyChanged so bound views
 * refresh, while removal is only announced through a signal to whoever owns the list.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;
using JetBrains.Application.UI.Commands;
using JetBrains.Common.Util;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel
{
  public class DeploymentItemViewModel: INotifyPropertyChanged
  {
    private string mySourcePath;

    public DeploymentItemViewModel(Lifetime lifetime, int id, string sourcePath, bool canBeRemoved)
    {
      Id = id;
      mySourcePath = sourcePath;
      CanBeRemoved = canBeRemoved;

      EditPathCommand = new DelegateCommand(EditPathCommandHandler);
      RemoveItemCommand = new DelegateCommand(RemoveItemCommandHandler);

      RemovingRequested = new SimpleSignal(lifetime, "DeploymentItemViewModel.RemovingRequested");
    }


    public int Id { get; private set; }

    public string SourcePath
    {
      get
      {
        return mySourcePath;
      }
      set
      {
        // Assigning the same path raises no notification, which also covers a folder dialog
        // confirmed without a change.
        if (mySourcePath == value)
        {
          return;
        }

        mySourcePath = value;
        PropertyChanged.Raise(this, () => SourcePath);
      }
    }

    public bool CanBeRemoved { get; private set; }

    public ICommand EditPathCommand { get; private set; }

    public ICommand RemoveItemCommand { get; private set; }

    public ISimpleSignal RemovingRequested { get; private set; }


    private void EditPathCommandHandler()
    {
      var fb = new FolderBrowserDialog { Description = "Select folder", SelectedPath = mySourcePath };
      // Cancelling leaves the path untouched; OK goes through the setter.
      if (fb.ShowDialog() != DialogResult.OK)
      {
        return;
      }
      SourcePath = fb.SelectedPath;
    }

    private void RemoveItemCommandHandler()
    {
      // The item does not remove itself; listeners of this signal do.
      RemovingRequested.Fire();
    }


    public event PropertyChangedEventHandler PropertyChanged;
  }
}
