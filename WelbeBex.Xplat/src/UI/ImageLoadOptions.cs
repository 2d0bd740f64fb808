/*
 * Per-request settings for URL image loads; UrlImageLoader sends RequestHeaders and applies no
 * cancellation when CancellationToken is null.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace WelbeBex.Xplat.UI
{
	public class ImageLoadOptions
	{
		public CancellationToken? CancellationToken { get; set; }

		public Action<object> PreRequestAction { get; set; }

		public IDictionary<string, string> RequestHeaders { get; } = new Dictionary<string, string> ();
	}
}
