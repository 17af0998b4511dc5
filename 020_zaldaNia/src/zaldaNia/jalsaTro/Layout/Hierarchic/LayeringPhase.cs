namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	/// <summary>
	/// Two phases a hierarchic marker can run, coded 1 and 2; no member is 0.
	/// </summary>
	public enum LayeringPhase : sbyte {
		Layering = 1,
		Sequencing = 2,
	}
}
