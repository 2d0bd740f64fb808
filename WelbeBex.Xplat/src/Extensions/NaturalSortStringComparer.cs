/*
 * Compares strings run by run, reading runs of digits by their value and using the given
 * comparison elsewhere.
 */
using System;
using System.Collections.Generic;

namespace WelbeBex.Xplat.Extensions
{
	/// <summary>
	/// Orders strings as people read them: runs of digits compare by their number, so "Walk 2"
	/// comes before "Walk 10"; other runs compare with the given comparison.
	/// </summary>
	public class NaturalSortStringComparer : IComparer<string>
	{
		private readonly StringComparison comparison;

		public NaturalSortStringComparer (StringComparison comparison)
		{
			this.comparison = comparison;
		}

		public int Compare (string x, string y)
		{
			// Null sorts before any string, and two nulls are equal.
			if (x == null || y == null)
				return x == null ? (y == null ? 0 : -1) : 1;

			int i = 0, j = 0;
			while (i < x.Length && j < y.Length) {
				// A digit run is taken only when both sides are at a digit; otherwise each side
				// takes its current character plus the non-digits after it.
				var digits = char.IsDigit (x [i]) && char.IsDigit (y [j]);
				var endX = Run (x, i, digits);
				var endY = Run (y, j, digits);
				var a = x.AsSpan (i, endX - i);
				var b = y.AsSpan (j, endY - j);
				int result;
				if (digits) {
					a = a.TrimStart ('0');
					b = b.TrimStart ('0');
					// Once leading zeros are trimmed, the longer run is the bigger number, so "10"
					// beats "9". Runs of equal length compare digit by digit. "007" and "7" come
					// out equal.
					result = a.Length != b.Length ? a.Length.CompareTo (b.Length) : a.CompareTo (b, StringComparison.Ordinal);
				} else {
					result = a.CompareTo (b, comparison);
				}
				if (result != 0)
					return result;
				i = endX;
				j = endY;
			}
			return (x.Length - i).CompareTo (y.Length - j);
		}

		private static int Run (string s, int start, bool digits)
		{
			var end = start + 1;
			while (end < s.Length && (digits ? char.IsDigit (s [end]) : !char.IsDigit (s [end])))
				end++;
			return digits ? end : Math.Max (end, start + 1);
		}
	}
}
