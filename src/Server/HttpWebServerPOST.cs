/*
 * Sends a set of key-value pairs as a URL-encoded form POST to one script address, built from a
 * base address, a folder and a script name. Callers fill the pairs with ValuesOutSet, after
 * ValuesOutClear, then call Action. Action writes the body, reads the reply as text or bytes, and
 * hands the result to a delegate, or hands it null when the server cannot be reached or the reply
 * fails.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using System.Net;
using System.Web;

using EvtaDor.Xml;
using EvtaDor.Delegates;

namespace EvtaDor.Server
{    
    public class HttpWebServerPOST
    {
        public void ValuesOutClear()
        {
            valuesOut.Clear();
        }
        
        public void ValuesOutSet(string key, string value)
        {
            valuesOut[key] = value;
        }

        string srvBaseAddress = string.Empty;
        string srvDirName = string.Empty;
        string srvScriptName = string.Empty;
        /// <summary>
        /// Holds the fields of the next POST. Setting the same key again replaces the old value,
        /// and the fields persist until ValuesOutClear.
        /// </summary>
        Dictionary<string, string> valuesOut = new Dictionary<string, string>();
        Uri srvAddressScriptURI;

        /// <summary>
        /// Leaves the script address null, so Action needs an instance made with the three-argument
        /// constructor.
        /// </summary>
        public HttpWebServerPOST()
        {
        }

        public HttpWebServerPOST(string baseAddress, string dirName, string scriptName)
        {
            srvBaseAddress = baseAddress;
            srvDirName = dirName;
            srvScriptName = scriptName;

            // The address must be absolute, or the Uri constructor throws here.
            srvAddressScriptURI = new Uri(Path.Combine(srvBaseAddress, srvDirName, srvScriptName), UriKind.Absolute);
        }

        public delegate void DelegateActionDone(object dataFirst);

        public enum EnumDataType { Text, Binary };

        public void Action(EnumDataType dataType, DelegateActionDone delegateOnResponseDone, bool wait = false)
        {
            StringBuilder sb = new StringBuilder();

            foreach(KeyValuePair<string, string> item in valuesOut)
            {
                // Keys are written as they are and values are URL-encoded, and each pair ends with
                // '&'. Example: Action=ListOfFiles and Directory="a b" give
                // "Action=ListOfFiles&Directory=a+b&".
                sb.AppendFormat("{0}={1}&", item.Key, HttpUtility.UrlEncode(item.Value));
            }
            

             HttpWebRequest ASRequest = (HttpWebRequest)WebRequest.Create(srvAddressScriptURI);

            ASRequest.Method = "POST";
            ASRequest.ContentType = "application/x-www-form-urlencoded";

            // The request object is passed as the async state so that the callback can reach it.
            ASRequest.BeginGetRequestStream(asyncResultStream =>
            {
                var req = asyncResultStream.AsyncState as HttpWebRequest;
                try
                {
                    // The body must be written and the stream closed before the response is requested.
                    var streamWriter = new StreamWriter(req.EndGetRequestStream(asyncResultStream));

                                streamWriter.Write(sb.ToString());
                                streamWriter.Flush();
                                streamWriter.Close();
                }
                catch
                {
                    // A refused or unreachable server reaches the delegate as a null result too.
                    if (delegateOnResponseDone != null)
                    {
                        delegateOnResponseDone(null);
                    }
                    return;
                }
                                
                                // The response is read in a completion callback, so the delegate
                                // runs on a background thread and not on the caller's.
                                req.BeginGetResponse(asyncResultResponse =>
                                {
                                    try
                                    {
                                        var response = (asyncResultResponse.AsyncState as HttpWebRequest).EndGetResponse(asyncResultResponse) as HttpWebResponse;
                                        var stream = response.GetResponseStream();
                                        object objectOut = null;

                                        switch (dataType)
                                        {
                                            case EnumDataType.Text:
                                                using (StreamReader sr = new StreamReader(stream))
                                                {
                                                    objectOut = sr.ReadToEnd();
                                                }
                                                break;


                                            case EnumDataType.Binary:
                                                using (MemoryStream ms = new MemoryStream())
                                                {
                                                    stream.CopyTo(ms);
                                                    stream.Close();
                                                    objectOut = ms.ToArray();
                                                }
                                                break;
                                        }

                                        if (delegateOnResponseDone != null)
                                        {
                                            delegateOnResponseDone(objectOut);
                                        }
                                    }
                                    catch
                                    {
                                        // Any exception while getting or reading the response,
                                        // including an HTTP error status, reaches the delegate as
                                        // a null result.
                                        if (delegateOnResponseDone != null)
                                        {
                                            delegateOnResponseDone(null);
                                        }
                                    }


                                }, req);

            }, ASRequest);
        }

        /// <summary>
        /// Joins base address, folder, path and name with Path.Combine, which uses the same joining
        /// rules as the script address.
        /// </summary>
        public string GetTotalStringPathAndFileName(string path, string name)
        {
            return Path.Combine(srvBaseAddress, srvDirName, path, name);
        }

        public Uri GetTotalUriPathAndFileName(string path, string name)
        {
            return new Uri(GetTotalStringPathAndFileName(path, name), UriKind.Absolute);
        }
    }
}
