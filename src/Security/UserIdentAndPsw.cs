/*
 * Checks and decodes a user's ident and password for activation. CheckUserParams normalizes both
 * and requires ten characters each. It then matches the app letter at password position 2,
 * compares positions 7-9 with a three-letter checksum from an HMAC-SHA256 over app and user data,
 * and tests the expiry encoded in positions 0-1. It records the first failure in UserError and
 * stops there. SetUserParams maps the last six ident digits to a user type and password letters
 * 3-6 to two group bit sets; the remaining helpers filter characters and format values for
 * display.
 */
using System;
using System.Linq;
using System.Text;
using EvtaDor.Infos;

namespace EvtaDor.Security
{
    /// <summary>
    /// Identifikace a ověření
    /// </summary>
    public class UserIdentAndPsw
    {
        /// <summary>
        /// CheckUserParams.
        /// Zpracování uživatele ze dat v rámci exe
        /// </summary>
        public static void CheckUserParams(
            InfoApp appInfoItems
            , InfoUser userInfoItems
            , string keySign
            , bool checkCRC = true)
        {
            // Both results are reset up front. On any early return UserError holds the single
            // reason, and UserType stays None throughout this method.
            userInfoItems.UserError = EnumUserErr.None;

            userInfoItems.UserType = EnumUserType.None;

            // Ident - délka bude = 10
            userInfoItems.Ident = GetOnlyValidItems(userInfoItems.Ident, true, false);

            if (string.IsNullOrWhiteSpace(userInfoItems.Ident) || userInfoItems.Ident.Length != 10)
            {
                userInfoItems.UserError = EnumUserErr.ErrUserIdent;
                return;
            }

            // Psw - délka bude = 10
            userInfoItems.Psw = GetOnlyValidItems(userInfoItems.Psw.ToUpper(), false, true);

            // The password is uppercased and reduced to letters and '-', so a '-' counts toward
            // the ten characters while digits are dropped. Psw must not be null, since ToUpper
            // runs before the filter.
            if (string.IsNullOrWhiteSpace(userInfoItems.Psw) || userInfoItems.Psw.Length != 10)
            {
                userInfoItems.UserError = EnumUserErr.ErrUserPswd;
                return;
            }

            // správnost dat
            if (userInfoItems.Psw[2] != 'Z' && userInfoItems.Psw[2] != 'X' && userInfoItems.Psw[2] != appInfoItems.Base.AppIdent[0])
            {
                // Reached when position 2 is neither 'Z', 'X' nor the first character of AppIdent;
                // that comparison needs a non-empty AppIdent.
                userInfoItems.UserError = EnumUserErr.ErrAppIdent;
                return;
            }

            // ověření jen pro "správné dat", tzn. že prg nelze "resetnout" na user-host
            // => pokud je chyba v CRC tak, je to "špatný ověřený uživatel" 
            if (checkCRC)
            {
                // The last three password letters must equal GetCheckSum. On failure GetCheckSum
                // returns an empty string, which never matches, so the result is ErrCrcPswd.
                if (GetCheckSum(appInfoItems, userInfoItems, keySign)
                        != userInfoItems.Psw.Substring(7, 3))
                {
                    userInfoItems.UserError = EnumUserErr.ErrCrcPswd;
                    return;
                }
            }

            // přiřazení vot-user-info
            userInfoItems.TimeValid = ValidTimeTo(userInfoItems.Psw);

            // A null expiry means unlimited and skips the time test; otherwise a current local
            // time past the expiry gives ErrTime.
            if (userInfoItems.TimeValid.HasValue)
            {
                if (DateTime.Now > userInfoItems.TimeValid)
                {
                    userInfoItems.UserError = EnumUserErr.ErrTime;
                    return;
                }
            }
        }

        /// <summary>
        /// Nastaví parametry dle Ident a dle Psw, lze nastavit i jen bez ověření PSW
        /// </summary>
        public static void SetUserParams(InfoUser userInfoItems, bool checkPsw = true)
        {
            // přiřazení vot-user-info
            userInfoItems.UserType = UserIdentAndPsw.EnumUserType.None;
            userInfoItems.ExtraGroups = UserIdentAndPsw.EnumAddGroups.None;
            userInfoItems.ExpermGroups = UserIdentAndPsw.EnumAddGroups.None;

            try
            {
                int intUser = Int32.MaxValue;

                try
                {
                    // Reads the last six ident characters as a number. A non-numeric, too short or
                    // null Ident ends here with ErrOther and type None.
                    intUser = Int32.Parse(userInfoItems.Ident.Substring(4, 6));
                }
                catch
                {
                    // chyba [vnitřní už byla provedena]
                    userInfoItems.UserError = UserIdentAndPsw.EnumUserErr.ErrOther;
                    return;
                }

                // Ranges: 0 admin, 1-2 expert, 3-9 special, 10 guest special, 11-999990 registered
                // user, 999999 guest user. Values 999991-999998 match none of these and leave the
                // type None.
                if (intUser == 0)
                {
                    userInfoItems.UserType = EnumUserType.RegAdmin;
                }
                else if (1 <= intUser && intUser <= 2)
                {
                    userInfoItems.UserType = EnumUserType.RegExpert;
                }
                else if (3 <= intUser && intUser <= 9)
                {
                    userInfoItems.UserType = EnumUserType.RegSpecial;
                }
                else if (intUser == 10)
                {
                    userInfoItems.UserType = EnumUserType.GstSpecial;
                }
                else if (11 <= intUser && intUser <= 999990)
                {
                    userInfoItems.UserType = EnumUserType.RegUser;
                }
                else if (intUser == 999999)
                {
                    userInfoItems.UserType = EnumUserType.GstUser;
                }

                // test na Admin-Extra a admin-Permanent
                if (userInfoItems.UserType == EnumUserType.RegAdmin)
                {
                    // An admin gets every group regardless of the password letters.
                    userInfoItems.ExtraGroups = UserIdentAndPsw.EnumAddGroups.All;
                    userInfoItems.ExpermGroups = UserIdentAndPsw.EnumAddGroups.All;
                }
                else
                {
                    // 2 písmena (znaky 3 a 4) na extra-skupiny
                    byte andNum1 = (byte)((char)userInfoItems.Psw[3] - 'A');
                    byte andNum2 = (byte)((char)userInfoItems.Psw[4] - 'A');
                    // Each letter gives (letter - 'A'); the first becomes the high four bits and
                    // the second the low four. For example "BC" gives 1<<4|2 = 18 = Group2|Group5.
                    // The result is cast to byte, so only the low eight bits count.
                    byte extraGrpNum = (byte)(andNum1 << 4 | andNum2);

                    // G8-G1: PE, předáme číslo
                    userInfoItems.ExtraGroups = (UserIdentAndPsw.EnumAddGroups)extraGrpNum;

                    // 2 písmena (znaky 5 a 6) na expert-skupiny
                    byte orNum1 = (byte)((char)userInfoItems.Psw[5] - 'A');
                    byte orNum2 = (byte)((char)userInfoItems.Psw[6] - 'A');
                    byte expermGrpNum = (byte)(orNum1 << 4 | orNum2);
                    userInfoItems.ExpermGroups = (UserIdentAndPsw.EnumAddGroups)expermGrpNum;
                }
            }
            catch
            {
                // chyba ověření
                userInfoItems.UserType = EnumUserType.None;

                // Any other exception, such as a password shorter than seven characters, resets
                // type and groups to None without setting UserError.
                userInfoItems.ExtraGroups = UserIdentAndPsw.EnumAddGroups.None;
                userInfoItems.ExpermGroups = UserIdentAndPsw.EnumAddGroups.None;
            }
        }
        /// <summary>
        /// The Description Name of each member is the text the activation control shows after
        /// "Uživatel: ".
        /// </summary>
        [Flags]
        public enum EnumUserErr
        {
            [EvtaDor.Controls.Description(Name = "...")]
            None = 0,
            [EvtaDor.Controls.Description(Name = "Chyba(Kód)")]
            ErrUserIdent,
            [EvtaDor.Controls.Description(Name = "Chyba(Heslo)")]
            ErrUserPswd,
            [EvtaDor.Controls.Description(Name = "Chyba(Heslo2)")]
            ErrCrcPswd,
            [EvtaDor.Controls.Description(Name = "Chyba(Aplikace)")]
            ErrAppName,
            [EvtaDor.Controls.Description(Name = "Chyba(Aplikace2)")]
            ErrAppIdent,
            [EvtaDor.Controls.Description(Name = "Chyba(ČasPlatnosti)")]
            ErrTime,
            [EvtaDor.Controls.Description(Name = "Chyba(Jiná)")]
            ErrOther,
        }
        [Flags]
        public enum EnumUserType
        {
            [EvtaDor.Controls.Description(Name = "(Neuvedeno)")]
            None = 0,
            [EvtaDor.Controls.Description(Name = "Uživatel-Host")]
            GstUser = 10,
            [EvtaDor.Controls.Description(Name = "Uživatel-Reg")]
            RegUser = 11,
            [EvtaDor.Controls.Description(Name = "Specialista-Host")]
            GstSpecial = 20,
            [EvtaDor.Controls.Description(Name = "Specialista-Reg")]
            RegSpecial = 21,
            [EvtaDor.Controls.Description(Name = "Expert")]
            RegExpert = 30,
            [EvtaDor.Controls.Description(Name = "Vývojář")]
            Developer = 40,
            [EvtaDor.Controls.Description(Name = "Admin")]
            RegAdmin = 50
        }
        [Flags]
        public enum EnumAddGroups
        {
            /// <summary>
            /// One bit per group, and All covers all eight; the group byte decoded from the
            /// password is cast directly to this type.
            /// </summary>
            None = 0, Group1 = 1, Group2 = 2, Group3 = 4, Group4 = 8, Group5 = 16, Group6 = 32, Group7 = 64, Group8 = 128, All = 255
        }

        /// <summary>
        /// ValidTimeTo.
        /// Určení času platnosti z předaného, dle předaného parametru
        /// </summary>
        public static DateTime? ValidTimeTo(string userPswdStr)
        {
            // unlimited
            if (userPswdStr[0] == 'Z' && userPswdStr[1] == 'Z')
            {
                // Two leading 'Z' letters mean no expiry.
                return null;
            }

            int val1 = (byte)((char)userPswdStr[0] - 'A');
            int val2 = (byte)((char)userPswdStr[1] - 'A');

            DateTime dtRef = new DateTime(2010, 1, 31);
            // Expiry is a fixed reference date plus (first letter index * 26 + second letter
            // index) months; for example "BC" adds 1*26+2 = 28 months. Because the reference day
            // is the 31st, AddMonths lands on the last day of each target month.
            dtRef = dtRef.AddMonths(val1 * 26 + val2);
            return dtRef;
        }

        /// <summary>
        /// GetCheckSum.
        /// Zjištění Kontrolního součtu z předaných dat
        /// </summary>
        public static string GetCheckSum(InfoApp appInfoItems, InfoUser userInfoItems, string keySign)
        {
            try
            {
                // data pro Sign (value pro HashAlgorithm)
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Message order matters: project, short name, optional AppIdent, optional System,
                // language, then area, location, ident and the first seven password characters.
                // Changing the order or content alters every checksum.
                sb.Append(appInfoItems.Base.ProjName);
                sb.Append(appInfoItems.Base.AppNameShort);

                // ident-prg se nepřidává pro 'Z' a 'X'
                if (userInfoItems.Psw[2] != 'Z' && userInfoItems.Psw[2] != 'X')
                {                    
                    // At position 2, 'Z' drops both AppIdent and System, 'X' drops only AppIdent,
                    // 'Y' drops only System, and any other letter keeps both.
                    sb.Append(appInfoItems.Base.AppIdent);
                }

                // system se nepřidává pro 'Z' a 'Y'
                if (userInfoItems.Psw[2] != 'Z' && userInfoItems.Psw[2] != 'Y')
                {                  
                    sb.Append(appInfoItems.Base.System);
                }

                sb.Append(appInfoItems.Base.Language);
                // These four values come from the shared InfoUserStatic.Info, not from the
                // userInfoItems argument.
                sb.Append(InfoUserStatic.Info.TargetArea);
                sb.Append(InfoUserStatic.Info.TargetLocation);
                sb.Append(InfoUserStatic.Info.Ident);
                sb.Append(InfoUserStatic.Info.Psw.Substring(0, 7));

                byte[] arrTemp = HashAndSignatureStatic.CreateHashHMACSHA256AsBytes(keySign, sb.ToString());
                // The starting sum is bytes 1-4 plus byte 0 with its top bit masked off; then
                // twice each of the 32 hash bytes is added. The total stays at most 17467.
                int intSum = arrTemp[4] + arrTemp[3] + arrTemp[2] + arrTemp[1] +(127 &  arrTemp[0]);

                foreach (var value in arrTemp)
                    intSum = intSum + (2 * value);

                string strResult = string.Empty;
                // Produces three base-26 letters, computed least significant first but prepended,
                // so the string reads most significant first. For example, a sum of 703 gives 1
                // ('B'), then 27%26 = 1 ('B'), then 1 ('B'), which is "BBB". Only the sum modulo
                // 17576 affects the result.
                for (int i = 0; i < 3; i++)
                {
                    int intTemp = intSum % 26;
                    intSum = intSum / 26;
                    strResult = ((char)((int)('A') + intTemp)).ToString() + strResult;
                }

                return strResult;
            }
            catch
            {
                // Any exception, such as a password shorter than seven characters, yields an empty
                // string, which CheckUserParams treats as a mismatch.
                return string.Empty;
            }
        }

        /// <summary>
        /// GetOnlyValidItems.
        /// Z libovolného stringu vrátím jen znamé chars
        /// </summary>
        public static string GetOnlyValidItems(string strData, bool nums, bool chars)
        {
            // Blank input gives an empty string. Otherwise the input is uppercased first, so
            // lowercase letters pass the letter test.
            if (string.IsNullOrWhiteSpace(strData))
                return string.Empty;

            // upper
            strData = strData.ToUpper();

            StringBuilder sb = new StringBuilder();
            // nums keeps 0-9, and chars keeps A-Z and '-'; everything else is dropped. For example
            // ("ab-1c", false, true) gives "AB-C".
            foreach (var item in strData)
            {
                if ('0' <= item && item <= '9' && nums)
                {
                    sb.Append(item);
                    continue;
                }

                if ('A' <= item && item <= 'Z' && chars)
                {
                    sb.Append(item);
                    continue;
                }

                if ('-' == item && chars)
                {
                    sb.Append(item);
                    continue;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Vráti unikatní část z kódování, tedy není časem závislá.
        /// Používá se pro Settings posledně zadaných a ověřených prvků
        /// </summary>
        public static string GetUserPswFirstPart(string userPswd)
        {
            // Returns "---" for empty input or for fewer than seven kept letters and dashes;
            // otherwise it returns the first seven kept characters, which is everything before the
            // checksum.
            if (string.IsNullOrEmpty(userPswd))
                return "---";

            // vezmu jen chars
            string valid = GetOnlyValidItems(userPswd, false, true);

            if (valid.Length < 7)
                return "---";

            return valid.Substring(0, 7);
        }

        /// <summary>
        /// Určí free-string s žadnými či s požadovanými grpups
        /// </summary>
        public static string GetFrendlyStringGromGroups(EnumAddGroups groups)
        {
            // Relies on the flags ToString: Group1|Group3 gives "Group1, Group3" and then
            // "Skupiny: 1, 3". A value of 255 prints as All and 0 as None.
            string str = groups.ToString();
            str = str.Replace("None", "(žádné)");
            str = str.Replace("Group", "");
            str = str.Replace("All", "Všechny");

            return "Skupiny: "+str;
        }
    }

}
