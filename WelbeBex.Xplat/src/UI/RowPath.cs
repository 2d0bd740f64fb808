namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A row's place in a sectioned list. Empty is before the first row of the first section.
	/// </summary>
	public struct RowPath
	{
		public RowPath (int section, int row)
		{
			Section = section;
			Row = row;
		}

		public static RowPath Empty => new RowPath (-1, -1);

		public int Section { get; set; }

		public int Row { get; set; }

		public override bool Equals (object obj) => obj is RowPath other && this == other;

		public override int GetHashCode () => (Section, Row).GetHashCode ();

		public override string ToString () => $"{Section}:{Row}";

		public static bool operator == (RowPath a, RowPath b) => a.Section == b.Section && a.Row == b.Row;

		public static bool operator != (RowPath a, RowPath b) => !(a == b);
	}
}
