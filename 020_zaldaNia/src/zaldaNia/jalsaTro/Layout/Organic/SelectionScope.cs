namespace zaldaNia.jalsaTro.Layout.Organic{public enum SelectionScope:sbyte{All,MainlySelection,OnlySelection}}
