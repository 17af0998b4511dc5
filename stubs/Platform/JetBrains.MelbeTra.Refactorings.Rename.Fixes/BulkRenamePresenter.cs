// Stand-in for the rename refactoring's presenter of the members that a bulk rename renames (the engine is not
// rebuilt): a member is shown by its new name.
using System.Collections.Generic;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.MelbeTra.Refactorings.Rename.Fixes
{
  public class BulkRenamePresenter : StructuredPresenter<TreeModelNode, IPresentableItem>
  {
    public BulkRenamePresenter(IEnumerable<MemberInfo> memberInfos)
    {
      MemberInfos = memberInfos;
      Present<MemberInfo>((info, item, node, state) => item.RichText = new JetBrains.UI.RichText.RichText(info.NewName));
    }

    public IEnumerable<MemberInfo> MemberInfos { get; }
  }
}
