/*
 * Payload types for the signed activation message. AppActivation combines app, user and activation
 * details with the inherited date, ident and signature fields, and InfoActivation records when, on
 * which device and in which state activation happened.
 */
using System;
using static EvtaDor.Security.AppActivationUtils;

//---------------------------------------------------------------------------
namespace EvtaDor.Security
{
  //---------------------------------------------------------------------------
  public class InfoActivation
  {
    /// <summary>
    /// Kept as text in the AppActivationUtils DateTimeFormat layout rather than as a DateTime.
    /// </summary>
    public String DateTime { get; set; }
    public String DeviceModel { get; set; }
    /// <summary>
    /// Holds the HMAC-SHA256 of the device ident under the activation sign key, not the raw ident.
    /// </summary>
    public String DeviceIdent { get; set; }
    /// <summary>
    /// Check accepts a stored activation only when this is DoneActive.
    /// </summary>
    public EnumActivationState State { get; set; }
  }

  //---------------------------------------------------------------------------
  public class AppActivation : MsgSignatureBase
  {
    public Infos.InfoApp.InfoAppBase InfoApp { get; set; }
    public Infos.InfoUser InfoUser { get; set; }
    public InfoActivation InfoActiv { get; set; }
  }
}
