/*
 * Bit-flag cache sources; the distinct powers of two combine, e.g. LocalStorage|Memory is 3.
 */
using System;

namespace WelbeBex.Xplat.UI
{
	[Flags]
	public enum ImageCacheSource
	{
		None = 0,
		LocalStorage = 1,
		Memory = 2,
		Uncached = 4,
	}
}
