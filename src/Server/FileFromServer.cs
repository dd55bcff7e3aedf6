/*
 * Fetches a resource from an absolute URI and hands it to a caller-supplied callback, either as
 * raw bytes or as text. The byte variant downloads synchronously and calls back on the calling
 * thread. The string variant downloads asynchronously and reports through the WebClient completion
 * event.
 */
using System;
using System.Net;
using System.Windows.Controls;
using EvtaDor.Delegates;


namespace EvtaDor.Server
{
	public class FileFromServer
	{
		public static void GetFileFromServerAsBytes(string uri, DelegatesUniversal.DelegateUniversalBytesToVoid delegateOnFileDone, Control userControl)
		{
			WebClient wc = new WebClient();

			// Blocks until the whole body has arrived; a relative or malformed uri throws here,
			// before any callback.
			byte[] bytes = wc.DownloadData(new Uri(uri, UriKind.Absolute));

			if (delegateOnFileDone != null)
			{
				delegateOnFileDone(bytes);
			}            
		}

		//============================
		public static void GetFileFromServerAsString(string uri, DelegatesUniversal.DelegateUniversalStringToVoid delegateOnFileDone,
												   Control userControl)

		{
			WebClient wc = new WebClient();

			wc.DownloadStringCompleted += ((sender, e) =>
			{
				try
				{
					string str = e.Result;

					if (userControl == null)
					{
						if (delegateOnFileDone != null)
						{
							delegateOnFileDone(str);
						}
					}
					else if (delegateOnFileDone != null)
					{
						// With a control supplied, the callback is queued on that control's
						// Dispatcher so it can touch the UI.
						userControl.Dispatcher.BeginInvoke(new Action(() => delegateOnFileDone(str)));
					}
				}
				catch
				{
					// A failed download makes e.Result throw, so the callback gets null instead of
					// text.
					if (delegateOnFileDone != null) delegateOnFileDone(null);
				}
			});

			wc.DownloadStringAsync(new Uri(uri, UriKind.Absolute));
		}
	}
}
