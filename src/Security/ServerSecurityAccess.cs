/*
 * Posts a command and a signed XML string to a security server, then turns the reply into either
 * the XML payload or a typed exception. The HTTP status, request failure, unreadable body and a
 * "DoneERR(code)" reply each raise a distinct exception type, which the activation and validation
 * callers map to their own error values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static EvtaDor.Xml.XmlSerialization02;
using static System.Net.WebUtility;
using System.Net.Http;

//---------------------------------------------------------------------------
namespace EvtaDor.Security
{
  //---------------------------------------------------------------------------
  public class ServSecWWWException : Exception { }
  public class ServSecWebException : Exception { }
  public class ServSecSerException : Exception { }
  /// <summary>
  /// ErrStr carries the code found between the parentheses of a DoneERR reply.
  /// </summary>
  public class ServSecErrException: Exception { public String ErrStr { get; set; } = string.Empty; }

  //---------------------------------------------------------------------------
  public class SecurityUtils
  {
    //-------------------------------------------------------------------------
    public static async Task<String> ServerSendReceieive(String servAddress, String servIdent, String servPsw, String servCmd, String servData)
    {
      // A new HttpClient is created for each call and disposed when the call ends.
      using (HttpClient http = new HttpClient())
      {
        // No Expect: 100-continue header is sent, so the body goes out with the request. The Data
        // field is URL-encoded here and encoded again by FormUrlEncodedContent.
        http.DefaultRequestHeaders.ExpectContinue = false;
        HttpRequestMessage httpRequestMessage = new HttpRequestMessage();
        //---
        FormUrlEncodedContent formUrlEncodedContent = new FormUrlEncodedContent(new[]
        {
          new KeyValuePair<String, String>("Ident", servIdent),
          new KeyValuePair<String, String>("Password", servPsw),
          new KeyValuePair<String, String>("Action", servCmd),
          new KeyValuePair<String, String>("Data", UrlEncode(servData))
        });
        //---
        HttpResponseMessage response;
        try
        {
          // A non-success status raises ServSecWWWException. The filter below lets that exception
          // pass through rather than rewrapping it.
          response = await http.PostAsync(servAddress, formUrlEncodedContent);
          if (!response.IsSuccessStatusCode)
          {
            throw new ServSecWWWException();
          }
        }
        catch (Exception ex) when (!(ex is ServSecWWWException))
        {
          // Any other failure, such as an unreachable address or a timeout, becomes
          // ServSecWebException.
          throw new ServSecWebException();
        }
        //-------------------------------------------------------------------------
        String xmlInStr;
        try
        {
          xmlInStr = await response.Content.ReadAsStringAsync();
        }
        catch (Exception ex)
        {
          throw new ServSecSerException();
        }
        //-----
        xmlInStr = UrlDecode(xmlInStr);
        // After decoding, only characters from 0x20 to 0x7F survive. Line breaks, tabs and
        // non-ASCII characters are removed, so these must not matter to the signed text.
        xmlInStr = Regex.Replace(xmlInStr, @"[^\x20-\x7F]", "");
        xmlInStr = xmlInStr.Trim(' ', '\n', '\r');
        //-----
        if (xmlInStr.StartsWith("DoneERR"))
        {
          // For "DoneERR(InPsw)", from points just after '(', til finds the next ')', and ErrStr
          // becomes "InPsw".
          Int32 from = xmlInStr.IndexOf("(") + 1;
          Int32 til = xmlInStr.IndexOf(")", from);
          String ErrStr = xmlInStr.Substring(from, til - from);
          throw new ServSecErrException() { ErrStr = ErrStr };
        }
        else if (xmlInStr.EndsWith("DoneOK"))
        {
          // Removes the six-character "DoneOK" marker. A reply with neither marker is returned as
          // it stands.
          xmlInStr = xmlInStr.Substring(0, xmlInStr.Length - 6);
        }
        //---
        return xmlInStr;
      }
    }
  }
}
