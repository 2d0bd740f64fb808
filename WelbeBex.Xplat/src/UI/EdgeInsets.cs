using System;

namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// Integer insets per edge. Equality compares all four edges, and None is all zeros.
	/// </summary>
	public struct EdgeInsets
	{
		public EdgeInsets (int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public static EdgeInsets None {
			get {
				return new EdgeInsets (0, 0, 0, 0);
			}
		}

		/// <summary>
		/// Gets or sets the top edge inset.
		/// </summary>
		/// <value>The top inset.</value>
		public int Top { get; set; }

		/// <summary>
		/// Gets or sets the left edge inset.
		/// </summary>
		/// <value>The left inset.</value>
		public int Left { get; set; }

		/// <summary>
		/// Gets or sets the bottom edge inset.
		/// </summary>
		/// <value>The bottom inset.</value>
		public int Bottom { get; set; }

		/// <summary>
		/// Gets or sets the right edge inset.
		/// </summary>
		/// <value>The right inset.</value>
		public int Right { get; set; }

		/// <summary>
		/// Gets the total EdgeInsets horizontal (left, right).
		/// </summary>
		/// <value>The horizontal.</value>
		public int Horizontal {
			get {
				// Example: Left 8 and Right 12 give 20.
				return Left + Right;
			}
		}

		/// <summary>
		/// Gets the total EdgeInsets vertical (top, bottom).
		/// </summary>
		/// <value>The vertical.</value>
		public int Vertical {
			get {
				return Top + Bottom;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[EdgeInsets: Top={0}, Left={1}, Bottom={2}, Right={3}]", Top, Left, Bottom, Right);
		}

		public override bool Equals (object obj)
		{
			if (!(obj is EdgeInsets))
				return false;

			var insets = (EdgeInsets)obj;
			return insets.Top == this.Top && insets.Left == this.Left && insets.Bottom == this.Bottom && insets.Right == this.Right;
		}

		public override int GetHashCode ()
		{
			// Combines the fields in the same order as Equals, with a seed of 23 and multiplier of
			// 31. Overflow wraps in an unchecked context.
			var hash = 23;
			hash = (hash * 31) + Top.GetHashCode ();
			hash = (hash * 31) + Left.GetHashCode ();
			hash = (hash * 31) + Bottom.GetHashCode ();
			return (hash * 31) + Right.GetHashCode ();
		}

		public static bool operator == (EdgeInsets insets1, EdgeInsets insets2)
		{
			// Value equality, not identity; the struct is boxed on the way into Equals.
			return insets1.Equals (insets2);
		}

		public static bool operator != (EdgeInsets insets1, EdgeInsets insets2)
		{
			return !insets1.Equals (insets2);
		}
	}
}
