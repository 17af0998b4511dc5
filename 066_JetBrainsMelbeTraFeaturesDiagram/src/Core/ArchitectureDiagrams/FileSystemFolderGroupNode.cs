/*
 * Groups diagram elements under one file-system folder of a solution. The node is identified by
 * its path alone: equality and hash code use only that path, so two instances made for the same
 * folder act as the same key in sets and dictionaries. Nested members live in a hash set that
 * callers fill through NestedElements. The group has no edges of its own, and asking for them or
 * dumping it throws.
 */
namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping;
  using JetBrains.UI.Diagramming;
  using JetBrains.UI.Diagramming.API;
  using JetBrains.Util;

  public class FileSystemFolderGroupNode : IDiagramGroupNode, ISolutionHolderNode
  {
    private readonly FileSystemPath myFileSystemPath;
    private int myLevel;
    private readonly ISolution mySolution;
    /// <summary>
    /// Handed out by reference through NestedElements, so callers add straight into this set; an
    /// element added twice is kept once.
    /// </summary>
    private readonly JetHashSet<IDiagramGraphElement> myNestedElements = new JetHashSet<IDiagramGraphElement>();

    public FileSystemFolderGroupNode(FileSystemPath fileSystemPath, ISolution solution)
    {
      myFileSystemPath = fileSystemPath;
      mySolution = solution;
    }

    public string Name
    {
      get { return myFileSystemPath.Name; }
    }

    /// <summary>
    /// Always reports valid, and the setter discards its value, so the group can never be marked
    /// invalid.
    /// </summary>
    public bool IsValid
    {
      get
      {
        return true;
      }
      set
      {
      }
    }

    public ElementKind Kind { get; set; }

    public ICollection<IDiagramGraphElement> NestedElements
    {
      get
      {
        return myNestedElements;
      }
    }

    public int Level
    {
      get
      {
        return myLevel;
      }
      set
      {
        myLevel = value;
      }
    }

    public FileSystemPath FileSystemPath
    {
      get
      {
        return myFileSystemPath;
      }
    }

    protected bool Equals(FileSystemFolderGroupNode other)
    {
      return Equals(myFileSystemPath, other.myFileSystemPath);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Exact type match, so a derived node never equals a base node for the same path.
      if (obj.GetType() != GetType()) return false;
      return Equals((FileSystemFolderGroupNode)obj);
    }

    public override int GetHashCode()
    {
      // A null path hashes to 0, in line with Equals treating two null paths as equal.
      return myFileSystemPath != null
               ? myFileSystemPath.GetHashCode()
               : 0;
    }

    public ICollection<IDiagramGraphEdge> Outcoming
    {
      // A group only collects nested elements, so code that walks edges must skip group nodes or
      // it hits this exception.
      get { throw new InvalidOperationException("getting outcoming references from FSFGroupNode"); }
    }

    public ICollection<IDiagramGraphEdge> Incoming
    {
      get { throw new InvalidOperationException("getting incoming references from FSFGroupNode"); }
    }

    public void Dump(TextWriter writer)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Corresponds to solution of the project, which path is held in FileSystemPath.
    /// </summary>
    public ISolution Solution
    {
      get
      {
        return mySolution;
      }
    }
  }
}
