// Stand-in for the language engine's declaration of an action that runs in a compilation context: the action's text
// (a resource of the resource class), numeric id, shortcuts, instantiation and the kind of its context.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.MelbeTra.Psi.ActionExtensions
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ActionWithPsiContextAttribute : Attribute
  {
    public ActionWithPsiContextAttribute(Type resourceType, string textResourceName)
    {
      ResourceType = resourceType;
      TextResourceName = textResourceName;
    }

    public ActionWithPsiContextAttribute(Type resourceType, string textResourceName, Instantiation instantiation) : this(resourceType, textResourceName)
    {
      Instantiation = instantiation;
    }

    public Type ResourceType { get; }

    public string TextResourceName { get; }

    public Instantiation Instantiation { get; }

    public int Id { get; set; }

    public string[] VsShortcuts { get; set; }

    public string[] IdeaShortcuts { get; set; }

    public CompilationContextKind Kind { get; set; }
  }
}
