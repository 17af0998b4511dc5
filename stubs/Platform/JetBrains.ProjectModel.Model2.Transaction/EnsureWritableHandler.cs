// Stand-in for the platform's handler of making the project model's files writable: the files of a collection to make
// writable go to OnMakingWritable (the base keeps those that exist and are read-only), its result makes the cookie, and
// OnModificationFinished is told when the cookie ends; the files made writable that are not to be skipped are told to
// those who follow them (the editors' sync, which opens them).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;

namespace JetBrains.ProjectModel.Model2.Transaction
{
  public abstract class EnsureWritableHandler : IEnsureWritableHandler
  {
    protected EnsureWritableHandler(ISolution solution, IShellLocks locks)
    {
      Solution = solution;
    }

    protected ISolution Solution { get; }

    /// <summary>Fires the files made writable that may be opened, each time files are made writable.</summary>
    public JetBrains.DataFlow.Signal<IList<IProjectFile>> FilesMadeWritable { get; } =
      new JetBrains.DataFlow.Signal<IList<IProjectFile>>("EnsureWritableHandler.FilesMadeWritable");

    /// <summary>Drops the files that need nothing: those missing on the disk or writable already.</summary>
    protected virtual void OnMakingWritable(MakingWritableEventArgs args) =>
      args.FilesToMakeWritable.RemoveAll(file => !(new FileInfo(file.Location.FullPath) is {Exists: true, IsReadOnly: true}));

    protected virtual void OnModificationFinished(ModificationFinishedEventArgs args)
    {
    }

    protected abstract QueryIsWritableResult QueryIsWritable(IProjectFile projectFile);

    /// <summary>Makes the files writable; the cookie ends the modification.</summary>
    internal ModificationCookie MakeWritable(IList<IProjectFile> files)
    {
      var args = new MakingWritableEventArgs(files);
      OnMakingWritable(args);
      if (!args.IsEmpty && args.Result == EnsureWritableResult.SUCCESS)
      {
        var opened = args.FilesToMakeWritable.Where(file => !args.SkipOpen.Contains(file)).ToList();
        if (opened.Count > 0)
          FilesMadeWritable.Fire(opened);
      }
      return new ModificationCookie(args.IsEmpty ? EnsureWritableResult.NOP : args.Result,
        () => OnModificationFinished(new ModificationFinishedEventArgs()));
    }

    public enum QueryIsWritableResult
    {
    }
  }
}
