/*
 * Declares bit-flag enums for activation, validation and user-validation options. Only the
 * activation enum defines a real option, NoDevIdent, which AppActivationUtils.Check reads to skip
 * matching the stored device hash.
 */
using System;

//---------------------------------------------------------------------------
namespace EvtaDor.Security
{
  //---------------------------------------------------------------------------
  public class AppActConstants
  {
    [Flags]
    public enum EnumAppActFlags { None = 0, NoDevIdent = 1 << 0 };
  }

  //---------------------------------------------------------------------------
  public class AppValidConstants
  {
    [Flags]
    public enum EnumAppValidFlags { None = 0 };
  }

  //---------------------------------------------------------------------------
  public class UserValidConstants
  {
    [Flags]
    public enum EnumUserValidFlags { None = 0 };
  }
}
