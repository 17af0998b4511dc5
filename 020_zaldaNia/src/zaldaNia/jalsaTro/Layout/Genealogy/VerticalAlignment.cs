namespace zaldaNia.jalsaTro.Layout.Genealogy {
	/// <summary>
	/// Three vertical alignments coded -1, 0 and 1, with Center as the default.
	/// </summary>
	public enum VerticalAlignment
    {
        Top = -1,
        Center = 0,
        Bottom = 1
	}
}
