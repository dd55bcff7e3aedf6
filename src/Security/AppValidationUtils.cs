/*
 * Asks the validation server about the current application build and keeps its signed answer.
 * Validate clears the previous result, builds an AppValidation with the app info and a Check
 * state, and signs it with the validation key. It posts the message under the action "Validation"
 * and maps transport or server errors into ValidationState. Only a correctly signed reply that
 * deserializes is stored, in AppValidationRec, and its InfoValid is exposed through ValidationInfo
 * and Msg.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using EvtaDor.Controls;
using EvtaDor.Device;
using EvtaDor.Delegates;
using EvtaDor.Infos;
using EvtaDor.Store;
using EvtaDor.Xml;
using static EvtaDor.Store.DirUtils02;
using static EvtaDor.Store.FileUtils02;
using static EvtaDor.Xml.XmlSerialization02;
using System.Threading.Tasks;

namespace EvtaDor.Security
{
  //---------------------------------------------------------------------------
  public class AppValidationUtils
  {
    //-------------------------------------------------------------------------
    public static EnumValidationState ValidationState { get; set; }
    //---
    public static AppValidation AppValidationRec;
    /// <summary>
    /// Non-null only after a successful Validate; every error path leaves it null.
    /// </summary>
    public static InfoValidation ValidationInfo;

    //-------------------------------------------------------------------------
    public static String Msg
    {
      get
      {
        // Returns an empty string, never null, so callers can display the value directly.
        if (ValidationInfo == null || String.IsNullOrWhiteSpace(ValidationInfo.Msg))
        {
          return string.Empty;
        }
        return ValidationInfo.Msg;
      }
    }

    //-------------------------------------------------------------------------
    public static async Task Validate(Boolean check = true)
    {
      // Each call starts from a cleared result, so an earlier success does not survive a later
      // failure.
      ValidationState = EnumValidationState.None;
      AppValidationRec = null;
      ValidationInfo = null;

      // Calling with check set to false only clears the result, leaving the state at None without
      // contacting the server.
      if (!check)
      {
        return;
      }

      //-------------------------------------------------------------------------
      AppValidation appValidation = new AppValidation();
      appValidation.InfoApp = InfoAppStatic.Info.Base;
      //----
      appValidation.InfoValid = new InfoValidation() { State = InfoValidation.EnumValidation.Check };
      //-------------------------------------------------------------------------
      StringBuilder msgIdent = new StringBuilder();
      Random rand = new Random();
      for (Int32 i = 0; i < 10; i++)
      {
        // Each digit is 0 to 8, because the upper bound of Next is exclusive.
        msgIdent.Append(rand.Next(0, 9).ToString());
      }
      appValidation.MsgIdent = msgIdent.ToString();
      //-------------------------------------------------------------------------
      String xmlInStr = SecuritySignature.CreateXmlSignature(appValidation, InfoAppStatic.Info.AppValidation.SignKey);
      //-----
      String xmlOutStr;
      try
      {
        xmlOutStr = await SecurityUtils.ServerSendReceieive(InfoAppStatic.Info.AppValidation.ServerAddress, InfoAppStatic.Info.Base.AppNameShort, InfoAppStatic.Info.AppValidation.ServerPsw, "Validation", xmlInStr);
      }
      catch (ServSecWWWException ssdex)
      {
        // The exception types map the same way as in activation: bad HTTP status, failed request
        // and unreadable body.
        ValidationState = EnumValidationState.ErrValWWW;
        return;
      }
      catch (ServSecWebException ssdex)
      {
        ValidationState = EnumValidationState.ErrValWeb;
        return;
      }
      catch (ServSecSerException ssdex)
      {
        ValidationState = EnumValidationState.ErrValSer;
        return;
      }
      catch (ServSecErrException ssdex)
      {
        try
        {
          // For example, "DoneERR(XmlInSign)" selects ErrSrvXmlInSign. A code with no matching
          // name makes Enum.Parse throw and gives ErrValOther.
          ValidationState = (EnumValidationState)System.Enum.Parse(typeof(EnumValidationState), "ErrSrv" + ssdex.ErrStr);
          return;
        }
        catch
        {
          ValidationState = EnumValidationState.ErrValOther;
          return;
        }
      }
      //-------------------------------------------------------------------------
      if (!SecuritySignature.CheckXmlSignature(xmlOutStr, InfoAppStatic.Info.AppValidation.SignKey))
      {
        // The reply must carry a valid HMAC under the validation key, which is separate from the
        // activation key.
        ValidationState = EnumValidationState.ErrSrvXmlOutSign;
        return;
      }
      //-------------------------------------------------------------------------
      AppValidationRec = XmlStringToClass<AppValidation>(xmlOutStr);
      // A reply that does not deserialize gives ErrSrvXmlOutContent.
      if (AppValidationRec == null)
      {
        ValidationState = EnumValidationState.ErrSrvXmlOutContent;
        return;
      }
      //---------------------------------------------------------------------------
      ValidationState = EnumValidationState.DataOK;
      // DataOK only means a signed, readable answer arrived; the verdict itself lies in
      // ValidationInfo.State.
      ValidationInfo = AppValidationRec.InfoValid;
    }
  }

  //---------------------------------------------------------------------------
  public class InfoValidation
  {
    //-------------------------------------------------------------------------
    [Flags]
    public enum EnumValidation { None = 0, NoUsed = 1 << 0, IsNewVer = 1 << 1, Active = 1 << 2, Check = NoUsed | Active };

    //-------------------------------------------------------------------------
    public InfoValidation.EnumValidation State { get; set; }
    //-------------------------------------------------------------------------
    [XmlIgnore]
    public DateTime? DateEndExt { get { if (String.IsNullOrWhiteSpace(DateEnd)) { return null; } try { return DateTime.ParseExact(DateEnd, "yyyy-MM-dd", null); } catch { return null; } } }
    //---
    public String DateEnd { get; set; } = string.Empty;
    //-------------------------------------------------------------------------
    public String Msg { get; set; } = string.Empty;
  }

  //---------------------------------------------------------------------------
  public class AppValidation : MsgSignatureBase
  {
    public Infos.InfoApp.InfoAppBase InfoApp { get; set; }
    /// <summary>
    /// The request sends State Check, which is NoUsed | Active = 1 | 4 = 5. DateEndExt parses
    /// DateEnd as yyyy-MM-dd, giving null when it is blank or in another form.
    /// </summary>
    public InfoValidation InfoValid { get; set; }
  }
}
