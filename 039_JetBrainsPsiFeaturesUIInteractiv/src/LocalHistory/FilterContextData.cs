/*
 * Holds the scope that a local-history filter is limited to: a file, a project, or a declaration
 * inside a file, tagged with the FilterContext it was built for. Each constructor asserts that the
 * context matches the data it receives, so a CurrentFile instance fills only File, a
 * CurrentProject instance fills only Project, and member or type instances fill File and
 * DeclarationRange. Equality compares only the fields that the context fills, which lets callers
 * tell when the scope has moved.
 */
using System;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public class FilterContextData
  {
    public FilterContextData(FilterContext context, [NotNull] IProjectFile file)
    {
      Assertion.Assert(context == FilterContext.CurrentFile, "context == FilterContext.CurrentFile");
      Context = context;
      File = file;
    }

    public FilterContextData(FilterContext context, [NotNull] IProject project)
    {
      Assertion.Assert(context == FilterContext.CurrentProject, "context == FilterContext.CurrentProject");
      Context = context;
      Project = project;
    }

    public FilterContextData(FilterContext context, TextRange declarationRange, [NotNull] IProjectFile file)
    {
      Assertion.Assert(context == FilterContext.CurrentMember || context == FilterContext.CurrentType,
                       "context == FilterContext.CurrentMember || context == FilterContext.CurrentType");
      Context = context;
      DeclarationRange = declarationRange;
      File = file;
    }

    public IProjectFile File { get; private set; }
    public IProject Project { get; private set; }
    public TextRange? DeclarationRange { get; private set; }
    public FilterContext Context { get; private set; }

    /// <summary>
    /// The other instance must be non-null; the contexts must match first, and then only the fields
    /// that context fills are compared.
    /// </summary>
    protected bool Equals(FilterContextData other)
    {
      if (Context != other.Context)
        return false;

      switch (Context)
      {
        case FilterContext.CurrentMember:
        case FilterContext.CurrentType:
        {
          if (!File.Equals(other.File))
            return false;

          // A range on only one side makes the two unequal; with both present the ranges must
          // match, so the same file with a moved or resized declaration counts as a new context.
          if (DeclarationRange.HasValue || other.DeclarationRange.HasValue)
          {
            if (!DeclarationRange.HasValue && other.DeclarationRange.HasValue)
              return false;
            if (DeclarationRange.HasValue && !other.DeclarationRange.HasValue)
              return false;
            if (!DeclarationRange.HasValue && !other.DeclarationRange.HasValue)
              return true;
            return DeclarationRange.Value.Equals(other.DeclarationRange.Value);
          }
          break;
        }
        case FilterContext.CurrentFile:
          return File.Equals(other.File);
        case FilterContext.CurrentProject:
          return Project.Equals(other.Project);
        // None carries no data, so any two None instances are equal.
        case FilterContext.None:
          return true;
        default:
          throw new ArgumentOutOfRangeException();
      }

      return true;
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      if (obj.GetType() != GetType())
        return false;
      return Equals((FilterContextData)obj);
    }

    /// <summary>
    /// Only File, or else Project, feeds the hash, so member contexts in one file share a hash and
    /// Equals tells them apart by range.
    /// </summary>
    public override int GetHashCode()
    {
      if (File != null)
        return File.GetHashCode();

      if (Project != null)
        return Project.GetHashCode();

      return base.GetHashCode();
    }
  }
}
