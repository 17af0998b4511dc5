namespace sPgj
{
	/// <summary>
	/// An internal interface of void operations consuming an FETz, a BEpr, an object list, a QEpA,
	/// or nothing.
	/// </summary>
	internal interface OETf
	{
		void WSvS(FETz param0);

		void BSv3(BEpr param0);

		void bSvx(System.Collections.Generic.IList<object> param0);

		void BSvV(QEpA param0);

		void tSvg();
	}
}
