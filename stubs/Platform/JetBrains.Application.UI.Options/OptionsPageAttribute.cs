// Stand-in for the platform's mark of an options page of the options dialog.
using System;

namespace JetBrains.Application.UI.Options
{
  /// <summary>Marks an options page: its id, its name, its icon, and where it stands among the pages.</summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class OptionsPageAttribute : Attribute
  {
    public OptionsPageAttribute(string id, string name, Type icon)
    {
      Id = id;
      Name = name;
      Icon = icon;
    }

    public string Id { get; }

    public string Name { get; }

    public Type Icon { get; }

    public string ParentId { get; set; }

    public OptionPageNestingType NestingType { get; set; }

    /// <summary>Whether an inline page lines its options up with its parent's.</summary>
    public bool IsAlignedWithParent { get; set; }

    public double Sequence { get; set; }

    public string HelpKeyword { get; set; }

    /// <summary>The resource class and the name of its string that give the page's name in the current culture.</summary>
    public Type NameResourceType { get; set; }

    public string NameResourceName { get; set; }

    /// <summary>Whether the page is shown only in the product's internal mode.</summary>
    public bool Internal { get; set; }

    /// <summary>Words that find the page in the options dialog's search.</summary>
    public string[] SearchTags { get; set; }
  }
}
