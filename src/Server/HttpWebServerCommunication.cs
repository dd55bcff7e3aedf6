using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using EvtaDor.Delegates;

namespace EvtaDor.Server
{                        	
	public class HttpWebServerCommunication
	{

		// -- Javascript
		Dictionary<string, string> valuesOut = new Dictionary<string, string>();



		Uri serverAddress;
		public string ServerAddress
		{
			set { serverAddress = new Uri(value, UriKind.Absolute); }		
		}

		// ***********************************************************************
		// *************************** JavaScript ********************************
		public void ValuesOutClear()
		{
			valuesOut.Clear();
		}

		public void ValuesOutSet(string key, string value)
		{
			valuesOut[key] = value;
		}

		public bool EventOnUIDispatcher { get; set; }

		public void Start(
			EnumDataType dataType,
			DelegatesUniversal.DelegateUniversalObjectObjectToVoid delegateOnResponseDone,
			bool wait = false, // Not implemented yet
			object tag = null
		)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// ---
			foreach (KeyValuePair<string, string> kv in valuesOut)
			{
				sb.AppendFormat("{0}={1}&", kv.Key, Uri.EscapeDataString(kv.Value ?? string.Empty));
			}


			// Create an HttpWebRequest  for this particular Uri specified
			HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(serverAddress);

			httpRequest.Method = "POST";
			httpRequest.ContentType = "application/x-www-form-urlencoded";



			//Start fetching the request stream asynchronously
			httpRequest.BeginGetRequestStream((asyncResultStream) =>
			{
				HttpWebRequest httpRequest_out = (HttpWebRequest)asyncResultStream.AsyncState;

				try
				{
					//Fetch the requestStream for out current request
					Stream requestStream = httpRequest_out.EndGetRequestStream(asyncResultStream);

					//Write the packedData into the requestStream we got
					StreamWriter streamWriter = new StreamWriter(requestStream);
					streamWriter.Write(sb.ToString());
					streamWriter.Flush();
					streamWriter.Close();
				}
				catch
				{
					// An unreachable server gives null data, handed on as a reply is
					Done(null);
					return;
				}


				// ---------------- Receive -------------------------------------
				//Now start fetching the response having fed the requestStream
				httpRequest_out.BeginGetResponse((asyncResultResponse) =>
				{
					// Note that the result can be data as byte or text. For the texnt is used e.g. java script located in strings 
					// An error status or a failed read gives null data
					object data = null;

					try
					{
						//Get the web response
						HttpWebResponse httpResponse = (HttpWebResponse)((HttpWebRequest)asyncResultResponse.AsyncState).EndGetResponse(asyncResultResponse);

						//Fetch the response stream
						Stream responseStream = httpResponse.GetResponseStream();

						//Now read the response from the responseStream
						switch (dataType)
						{
							case EnumDataType.Text:
								using (StreamReader streamReader = new StreamReader(responseStream))
								{
									data = streamReader.ReadToEnd();
								}
								break;

							case EnumDataType.Binary:
								using (MemoryStream ms = new MemoryStream())
								{
									responseStream.CopyTo(ms);
									responseStream.Close();
									data = ms.ToArray();
								}
								break;
						}
					}
					catch
					{
						data = null;
					}

					// Done 
					Done(data);

				}, httpRequest_out);
			}, httpRequest);

			void Done(object data)
			{
				if (delegateOnResponseDone != null)
				{
					if (!EventOnUIDispatcher)
					{
						delegateOnResponseDone(data, tag);
					}
					else
					{
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							delegateOnResponseDone(data, tag);
						}));
					}
				}
			}
		}
	}
}
