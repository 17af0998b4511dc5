// Stand-in for the refactoring engine's extract method of a language (the engine is not rebuilt; it hands one to the
// page): the new method's name, access rights, staticness, return value and parameters, the rules of its names and
// the preview of its declaration.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Refactorings.ExtractMethod
{
  public interface IExtractMethod
  {
    string Name { get; set; }

    AccessRights AccessRights { get; set; }

    bool MakeStatic { get; set; }

    bool CanBeStatic { get; }

    bool CanBeInstance { get; }

    IEnumerable<string> ReturnValueChoices { get; }

    string ReturnValue { get; set; }

    ExtractMethodParameters Parameters { get; }

    /// <summary>Whether the extract can be made as it stands.</summary>
    bool IsValid { get; }

    bool IsValidName(string name);

    bool IsSupportedAccessRights(AccessRights accessRights);

    /// <summary>The new method's declaration as it would be written.</summary>
    string PreviewDeclaration();
  }
}
