/*
 * Activates the application and later re-checks that activation from a signed file. Activate
 * validates the current user, then builds a signed AppActivation holding app, user and hashed
 * device data. Unless the user counts as a developer, it sends that message to the server and
 * accepts only a signed reply that echoes every sent field. It then writes the result to
 * AppActivation.xml under SetupDirectory. Check reloads that file and verifies its signature,
 * state, device hash, app fields and target lists, then restores and rechecks the stored user.
 * Results are left in the shared static ActivationState and ActivationError, and successes are
 * announced through OnActivatonEvent. SetupDirectory must be set before any of these calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using EvtaDor.Controls;
using EvtaDor.Device;
using EvtaDor.Delegates;
using EvtaDor.Infos;
using EvtaDor.Store;
using EvtaDor.Xml;
using System.IO;
using static EvtaDor.Store.DirUtils02;
using static EvtaDor.Store.FileUtils02;
using static EvtaDor.Xml.XmlSerialization02;
using System.Threading.Tasks;

//---------------------------------------------------------------------------
namespace EvtaDor.Security
{
  //---------------------------------------------------------------------------
  public class AppActivationUtils
  {
    //-------------------------------------------------------------------------

    public enum EnumActivationError
    {
      /// <summary>
      /// The Err values fall into three groups: ErrAct values are local and transport failures in
      /// Activate, ErrSrv values are codes reported by the server or found in its reply, and
      /// ErrFile values come from checking the stored file in Check.
      /// </summary>
      [Description(Name = "---")] None,

      [Description(Name = "Aplikace(Uživatel)")] ErrActUsr,
      [Description(Name = "Aplikace(Internet1)")] ErrActWWW,
      [Description(Name = "Aplikace(Internet2)")] ErrActWeb,
      [Description(Name = "Aplikace(Server)")] ErrActSer,

      /// <summary>
      /// ErrSrv names are matched by text. For example, a server reply "DoneERR(InPsw)" yields
      /// ErrStr "InPsw", and Enum.Parse of "ErrSrvInPsw" selects this value, so each suffix must
      /// equal the code the server sends.
      /// </summary>
      [Description(Name = "Server(Heslo)")] ErrSrvInPsw,
      [Description(Name = "Server(Akce)")] ErrSrvAction,
      [Description(Name = "Server(InPodpis)")] ErrSrvXmlInSign,
      [Description(Name = "Server(InObsah)")] ErrSrvXmlInContent,
      [Description(Name = "Server(InStatus)")] ErrSrvXmlInState,
      [Description(Name = "Server(InAplikaceTyp)")] ErrSrvXmlInAppType,
      [Description(Name = "Server(InAplikaceVer)")] ErrSrvXmlInAppVer,
      [Description(Name = "Server(InInitNevytvoren)")] ErrSrvInitNoFound,
      [Description(Name = "Server(InPswNegistrovane)")] ErrSrvPswNoFound,
      [Description(Name = "Server(InPswNeaktivni)")] ErrSrvPswNoActive,
      [Description(Name = "Server(StPodpis)")] ErrSrvXmlStSign,
      [Description(Name = "Server(StZařízení)")] ErrSrvXmlStDev,
      [Description(Name = "Server(JinaChyba)")] ErrSrvOther,
      [Description(Name = "Server(OutPodpis)")] ErrSrvXmlOutSign,
      [Description(Name = "Server(OutObsah)")] ErrSrvXmlOutContent,
      [Description(Name = "Server(OutStatus)")] ErrSrvXmlOutStatus,
      [Description(Name = "Server(OutStatus)")] ErrSrvXmlOutData,

      [Description(Name = "Soubor(Není)")] ErrFileNone,
      [Description(Name = "Soubor(Podpis)")] ErrFileSig,
      [Description(Name = "Soubor(Obsah)")] ErrFileContent,
      [Description(Name = "Soubor(Nekativní)")] ErrFileStatus,
      [Description(Name = "Soubor(Zařízení)")] ErrFileDevice,
      [Description(Name = "Soubor(Data)")] ErrFileData,
    }

    /// <summary>
    /// Passed to OnActivatonEvent: Activated after Activate succeeds, DeActivated after DeActivate,
    /// and CheckValid after Check succeeds.
    /// </summary>
    public enum EnumActivationEvent
    {
      None,
      Activated,
      DeActivated,
      CheckValid,
    }

    /// <summary>
    /// On failure, Activate and Check leave the state at the step they reached (CheckUser,
    /// CheckServer or CheckFile), with ActivationError set. Only success moves the state to
    /// DoneActive.
    /// </summary>
    public enum EnumActivationState
    {
      [Description(Name = "Aplikace neaktivována")] NoActive,
      [Description(Name = "Kontrola uživatele")] CheckUser,
      [Description(Name = "Kontrola od serveru")] CheckServer,
      [Description(Name = "Kontrola uložené aktivace")] CheckFile,
      [Description(Name = "Aplikace aktivována")] DoneActive,
    }

    //-------------------------------------------------------------------------
    private const string DateTimeFormat = "yyyy'y'MM'm'dd'd' HH'h'mm'm'ss's'";
    /// <summary>
    /// Quoted segments are emitted as literal text, so day, month and year appear with Czech unit
    /// labels. The short form is day.month.year.
    /// </summary>
    public const string TimeValidFormat = "dd'(den) 'MM'(měsíc)' yyyy'(rok)'";
    public const string TimeValidFormatShort = "dd'.'MM'.'yyyy";

    /// <summary>
    /// Folder that holds AppActivation.xml; Activate creates it when it is missing.
    /// </summary>
    public static string SetupDirectory { get; set; }
    /// <summary>
    /// Callers read these two after awaiting Activate or calling Check. The setters are private, so
    /// only this class changes them.
    /// </summary>
    public static EnumActivationState ActivationState { get; private set; }
    public static EnumActivationError ActivationError { get; private set; }

    //-------------------------------------------------------------------------
    private const string activationFileName = "AppActivation.xml";

    //-------------------------------------------------------------------------
    public static DelegatesUniversal.DelegateUniversalGenerToVoid<EnumActivationEvent> OnActivatonEvent;

    //-------------------------------------------------------------------------
    public static async Task Activate()
    {
      //-------------------------------------------------------------------------
      ActivationState = EnumActivationState.CheckUser;
      ActivationError = EnumActivationError.None;
      //-----
      UserIdentAndPsw.CheckUserParams(InfoAppStatic.Info, InfoUserStatic.Info, InfoAppStatic.Info.AppActivation.SignKey, true);

      // CheckUserParams reports its result through UserError on the shared user info instead of a
      // return value.
      if (InfoUserStatic.Info.UserError != UserIdentAndPsw.EnumUserErr.None)
      {
        ActivationError = EnumActivationError.ErrActUsr;
        return;
      }

      // Only the first seven characters of the password are kept, followed by "---". For example,
      // "ABCDEFGHIJ" becomes "ABCDEFG---". This value is signed and later compared with the
      // server's echo; a password shorter than seven characters would make Substring throw.
      InfoUserStatic.Info.Psw = InfoUserStatic.Info.Psw.Substring(0, 7) + "---";
      // User parameters are derived again from the shortened info. The second test rejects the
      // user if no user type results.
      UserIdentAndPsw.SetUserParams(InfoUserStatic.Info, true);

      if (InfoUserStatic.Info.UserType == UserIdentAndPsw.EnumUserType.None || InfoUserStatic.Info.UserError != UserIdentAndPsw.EnumUserErr.None)
      {
        ActivationError = EnumActivationError.ErrActUsr;
        return;
      }
      //-------------------------------------------------------------------------
      Boolean isDeveloper = InfoUserStatic.Info.UserType > UserIdentAndPsw.EnumUserType.Developer || InfoUserStatic.Info.Ident.StartsWith("0000");
      //-------------------------------------------------------------------------
      AppActivation appActivation = new AppActivation();
      appActivation.InfoApp = InfoAppStatic.Info.Base;
      appActivation.InfoUser = InfoUserStatic.Info;
      // The raw device ident is never stored, only its HMAC under the sign key, which Check can
      // recompute on the same device. The initial CheckServer state is replaced by DoneActive for
      // developers, meaning a user type ranked above Developer or an ident starting with 0000.
      appActivation.InfoActiv = new InfoActivation()
      {
        DateTime = DateTime.Now.ToString(AppActivationUtils.DateTimeFormat),
        DeviceModel = DeviceInfoStatic.DeviceModel,
        DeviceIdent = HashAndSignatureStatic.CreateHashHMACSHA256AsString(InfoAppStatic.Info.AppActivation.SignKey, DeviceInfoStatic.DeviceIdent),
        State = EnumActivationState.CheckServer
      };
      //-------------------------------------------------------------------------
      appActivation.InfoActiv.State = isDeveloper ? EnumActivationState.DoneActive : EnumActivationState.CheckServer;
      //-------------------------------------------------------------------------
      StringBuilder msgIdent = new StringBuilder();
      Random rand = new Random();
      for (Int32 i = 0; i < 10; i++)
      {
        // Next(0, 9) excludes its upper bound, so each of the ten digits is 0 to 8. The resulting
        // MsgIdent must come back unchanged in the server reply.
        msgIdent.Append(rand.Next(0, 9).ToString());
      }
      appActivation.MsgIdent = msgIdent.ToString();
      //-------------------------------------------------------------------------
      String xmlInStr = SecuritySignature.CreateXmlSignature(appActivation, InfoAppStatic.Info.AppActivation.SignKey);
      //-----
      if (!isDeveloper)
      {
        // Developers skip this whole block, so their locally signed request is saved as the
        // activation file.
        ActivationState = EnumActivationState.CheckServer;
        //-----
        String xmlOutStr;
        try
        {
          xmlOutStr = await SecurityUtils.ServerSendReceieive(InfoAppStatic.Info.AppActivation.ServerAddress, InfoAppStatic.Info.Base.AppNameShort, InfoAppStatic.Info.AppActivation.ServerPsw, "Activation", xmlInStr);
        }
        catch (ServSecWWWException ssdex)
        {
          // ServSecWWWException means a non-success HTTP status, ServSecWebException means the
          // request itself failed, and ServSecSerException means the response body could not be
          // read.
          ActivationError = EnumActivationError.ErrActWWW;
          return;
        }
        catch (ServSecWebException ssdex)
        {
          ActivationError = EnumActivationError.ErrActWeb;
          return;
        }
        catch (ServSecSerException ssdex)
        {
          ActivationError = EnumActivationError.ErrActSer;
          return;
        }
        catch (ServSecErrException ssdex)
        {
          try
          {
            // An ErrStr with no matching enum name makes Enum.Parse throw, which falls back to
            // ErrSrvOther.
            ActivationError = (EnumActivationError)System.Enum.Parse(typeof(EnumActivationError), "ErrSrv" + ssdex.ErrStr);
            return;
          }
          catch
          {
            ActivationError = EnumActivationError.ErrSrvOther;
            return;
          }
        }
        //-------------------------------------------------------------------------
        if (!SecuritySignature.CheckXmlSignature(xmlOutStr, InfoAppStatic.Info.AppActivation.SignKey))
        {
          // The reply must carry a valid HMAC under the same sign key as the request.
          ActivationError = EnumActivationError.ErrSrvXmlOutSign;
          return;
        }
        //-------------------------------------------------------------------------
        AppActivation inAppActiv = XmlStringToClass<AppActivation>(xmlOutStr);
        if (inAppActiv == null)
        {
          ActivationError = EnumActivationError.ErrSrvXmlOutContent;
          return;
        }
        else if (inAppActiv.InfoActiv.State != EnumActivationState.DoneActive)
        {
          // The server must grant the activation explicitly by returning DoneActive.
          ActivationError = EnumActivationError.ErrSrvXmlOutStatus;
          return;
        }
        else if (inAppActiv.InfoApp.Language != appActivation.InfoApp.Language || inAppActiv.InfoApp.System != appActivation.InfoApp.System ||
            inAppActiv.InfoApp.AppNameFull != appActivation.InfoApp.AppNameFull || inAppActiv.InfoApp.AppNameShort != appActivation.InfoApp.AppNameShort ||
            inAppActiv.InfoApp.AppIdent != appActivation.InfoApp.AppIdent || inAppActiv.InfoApp.ProgVer != appActivation.InfoApp.ProgVer ||
            inAppActiv.InfoUser.TargetArea != appActivation.InfoUser.TargetArea || inAppActiv.InfoUser.TargetLocation != appActivation.InfoUser.TargetLocation ||
            inAppActiv.InfoUser.Ident != appActivation.InfoUser.Ident || inAppActiv.InfoUser.Psw != appActivation.InfoUser.Psw ||
            inAppActiv.InfoActiv.DeviceIdent != appActivation.InfoActiv.DeviceIdent || inAppActiv.MsgIdent != appActivation.MsgIdent)
        {
          // Every echoed field must equal what was sent, including the shortened password, the
          // hashed device ident and the MsgIdent digits. This ties the reply to this request, app
          // build and device.
          ActivationError = EnumActivationError.ErrSrvXmlOutData;
          return;
        }                      
        //-------------------------------------------------------------------------
        xmlInStr = xmlOutStr;
      }
      //-------------------------------------------------------------------------
      if (!DirUtils02.Exists(SetupDirectory))
      {
        // After a server round trip, xmlInStr holds the server's signed reply; otherwise it holds
        // the locally signed request. That text is what gets saved.
        DirUtils02.Create(SetupDirectory);
      }
      //-------------------------------------------------------------------------
      FileUtils02.SaveAsText(Path.Combine(SetupDirectory, activationFileName), xmlInStr);
      //-------------------------------------------------------------------------
      ActivationState = EnumActivationState.DoneActive;
      ActivationError = EnumActivationError.None;
      // Listeners are invoked only on this successful path; failures return earlier without
      // raising any event.
      OnActivatonEvent?.Invoke(EnumActivationEvent.Activated);
    }

    //-------------------------------------------------------------------------
    public static void DeActivate()
    {
      // Check then finds no file, resets the user info and records ErrFileNone. The lines that
      // follow overwrite that error and force NoActive.
      FileUtils02.Delete(Path.Combine(SetupDirectory, activationFileName));
      Check();
      //-----
      ActivationState = EnumActivationState.NoActive;
      ActivationError = EnumActivationError.None;
      OnActivatonEvent?.Invoke(EnumActivationEvent.DeActivated);
    }

    //-------------------------------------------------------------------------
    public static void Check()
    {
      // The user info is reset first, so a failed check leaves no user from an earlier session in
      // place.
      InfoUserStatic.Info.Reset();

      AppActivation inAppActivation = null;

      ActivationState = EnumActivationState.CheckFile;
      //---
      ActivationError = EnumActivationError.None;
      String xmlInString = FileUtils02.LoadAsText(Path.Combine(SetupDirectory, activationFileName));
      //---
      if (String.IsNullOrWhiteSpace(xmlInString))
      {
        // Null, empty or whitespace-only text counts as no activation file.
        ActivationError = EnumActivationError.ErrFileNone;
        return;
      }

      if (!SecuritySignature.CheckXmlSignature(xmlInString, InfoAppStatic.Info.AppActivation.SignKey))
      {
        ActivationError = EnumActivationError.ErrFileSig;
        return;
      }

      inAppActivation = XmlStringToClass<AppActivation>(xmlInString);

      if (inAppActivation == null)
      {
        ActivationError = EnumActivationError.ErrFileContent;
        return;
      }
      else if (inAppActivation.InfoActiv.State != EnumActivationState.DoneActive)
      {
        // A file saved without DoneActive, or whose state was edited, is rejected. Edits would
        // already fail the signature check.
        ActivationError = EnumActivationError.ErrFileStatus;
        return;
      }

      // Unless NoDevIdent is set, the device hash is recomputed from the current device. A file
      // copied to another device then fails with ErrFileDevice.
      if (!(InfoAppStatic.Info.AppActivation.Flags.HasFlag(AppActConstants.EnumAppActFlags.NoDevIdent)))
      {
        var doIdent = HashAndSignatureStatic.CreateHashHMACSHA256AsString(InfoAppStatic.Info.AppActivation.SignKey, DeviceInfoStatic.DeviceIdent);
        if (inAppActivation.InfoActiv.DeviceIdent != doIdent)
        {
          ActivationError = EnumActivationError.ErrFileDevice;
          return;
        }
      }

      // ProgVer is not among these fields. Target area and location are '|'-separated lists, and
      // the stored value must equal one entry; for example, "A|B" accepts "B" but rejects "C".
      if (inAppActivation.InfoApp.Language != InfoAppStatic.Info.Base.Language ||
          inAppActivation.InfoApp.System != InfoAppStatic.Info.Base.System ||
          inAppActivation.InfoApp.AppNameFull != InfoAppStatic.Info.Base.AppNameFull ||
          inAppActivation.InfoApp.AppNameShort != InfoAppStatic.Info.Base.AppNameShort ||
          inAppActivation.InfoApp.AppIdent != InfoAppStatic.Info.Base.AppIdent ||
          !InfoAppStatic.Info.Ext.TargetArea.Split('|').ToArray().Contains(inAppActivation.InfoUser.TargetArea) ||
          !InfoAppStatic.Info.Ext.TargetLocation.Split('|').ToArray().Contains(inAppActivation.InfoUser.TargetLocation))
      {
        ActivationError = EnumActivationError.ErrFileData;
        return;
      }

      //-------------------------------------------------------------------------
      InfoUserStatic.Info = inAppActivation.InfoUser;
      // The user from the file becomes the current user and is validated again, this time with the
      // last argument set to false.
      UserIdentAndPsw.CheckUserParams(InfoAppStatic.Info, InfoUserStatic.Info, InfoAppStatic.Info.AppActivation.SignKey, false);

      if (InfoUserStatic.Info.UserError != UserIdentAndPsw.EnumUserErr.None)
      {
        ActivationError = EnumActivationError.ErrActUsr;
        return;
      }

      UserIdentAndPsw.SetUserParams(InfoUserStatic.Info, true);
      if (InfoUserStatic.Info.UserType == UserIdentAndPsw.EnumUserType.None || InfoUserStatic.Info.UserError != UserIdentAndPsw.EnumUserErr.None)
      {
        ActivationError = EnumActivationError.ErrActUsr;
        return;
      }
      //-------------------------------------------------------------------------
      ActivationState = EnumActivationState.DoneActive;
      ActivationError = EnumActivationError.None;
      // State and error are set before the event, so listeners see DoneActive and None.
      OnActivatonEvent?.Invoke(EnumActivationEvent.CheckValid);
    }
  }
}
