/*
 * Signs and verifies XML messages with an HMAC-SHA256 over the serialized text. While hashing, the
 * signature element holds the placeholder 0000. MsgSignatureBase supplies the date, ident and
 * signature fields that every signed message carries, so CreateXmlSignature and CheckXmlSignature
 * agree on exactly what text was hashed.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using static EvtaDor.Xml.XmlSerialization02;

//---------------------------------------------------------------------------
namespace EvtaDor.Security
{
  //---------------------------------------------------------------------------
  public class SecuritySignature
  {
    //-------------------------------------------------------------------------
    public static String CreateXmlSignature<T>(T t, String key)
        where T : MsgSignatureBase, new()
    {
      // The hash is taken over XML that has 0000 in place of the signature. CheckXmlSignature
      // rebuilds that exact text before it rehashes, so both sides must use the same placeholder.
      t.MsgSignature = "0000";

      String xmlInStr = ClassToXmlString(t, EnumParams.Mini);
      //-----
      String msgSignature = HashAndSignatureStatic.CreateHashHMACSHA256AsString(key, xmlInStr);
      //-----
      xmlInStr = Regex.Replace(xmlInStr, "<MsgSignature>0000</MsgSignature>", "<MsgSignature>" + msgSignature + "</MsgSignature>");
      //-----
      return xmlInStr;
    }

    //-------------------------------------------------------------------------
    public static Boolean CheckXmlSignature(String xml, String key)
    {
      try
      {
        // If the tags are missing, IndexOf returns -1, giving from = 13 and til = -1. Substring
        // then throws and the catch returns false; a null xml ends the same way.
        Int32 from = xml.IndexOf("<MsgSignature>") + "<MsgSignature>".Length;
        Int32 til = xml.IndexOf("</MsgSignature>");
        String inMsgSignatureStr = xml.Substring(from, til - from);
        //-----
        xml = Regex.Replace(xml, inMsgSignatureStr, "0000");
        //-----
        return (HashAndSignatureStatic.CreateHashHMACSHA256AsString(key, xml)) == inMsgSignatureStr;
      }
      catch
      {
        return false;
      }
    }
  }

  //---------------------------------------------------------------------------
  public class MsgSignatureBase
  {
    //-------------------------------------------------------------------------
    public String MsgDate { get; set; }
    /// <summary>
    /// XmlIgnore keeps this parsed view out of the serialized, signed text. A blank value, or one
    /// not in yyyy-MM-dd form, gives null.
    /// </summary>
    [XmlIgnore]
    public DateTime? MsgDateExt { get { if (String.IsNullOrWhiteSpace(MsgDate)) { return null; } try { return DateTime.ParseExact(MsgDate, "yyyy-MM-dd", null); } catch { return null; } } }
    public String MsgIdent { get; set; }
    public String MsgSignature { get; set; }
  }
}
