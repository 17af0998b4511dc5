/*
 * Holds one language's editor preferences. The language Guid is fixed at construction, while the
 * tab, indent and completion settings stay freely writable.
 */
using System;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend
{
  public class LanguagePreferences
  {
    public readonly Guid LangGuid;
    public bool AutoListMembers;
    public bool AutoListParams;
    public int IndentSize;
    public bool InsertTabs;
    public bool ShowCompletion;
    public int TabSize;

    public LanguagePreferences(Guid langGuid)
    {
      LangGuid = langGuid;
    }
  }
}
