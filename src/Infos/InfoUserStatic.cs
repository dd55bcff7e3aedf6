/*
 * Holds one process-wide InfoUser with the entered target area, location, ident and password plus
 * the results of checking them. The result fields are excluded from XML serialization, so only the
 * four entered values are written.
 */
using System;
using EvtaDor.Security;
using EvtaDor.Controls;

namespace EvtaDor.Infos
{
    /// <summary>
    /// Informace o Uživatelovi
    /// </summary>
    public class InfoUserStatic
    {
        public static InfoUser info;

        static InfoUserStatic()
        {            
            info = new InfoUser();
        }

        public static InfoUser Info { get { return info; } set { info = value; } }
    }

    public class InfoUser
    {
        public string TargetArea { get; set; }
        public string TargetLocation { get; set; }
        public string Ident { get; set; }
        public string Psw { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public UserIdentAndPsw.EnumUserType UserType { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime? TimeValid { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public UserIdentAndPsw.EnumAddGroups ExtraGroups { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public UserIdentAndPsw.EnumAddGroups ExpermGroups { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public UserIdentAndPsw.EnumUserErr UserError { get; set; }
        /// <summary>
        /// Clears the password and all check results but keeps TargetArea, TargetLocation and
        /// Ident, so a new activation starts from the same entered identity.
        /// </summary>
        public void Reset()
        {
            this.Psw = string.Empty;            
            this.UserType = UserIdentAndPsw.EnumUserType.None;
            this.TimeValid = null;
            this.ExpermGroups =  this.ExtraGroups = UserIdentAndPsw.EnumAddGroups.None;
            this.UserError = UserIdentAndPsw.EnumUserErr.None;
        }
    }
}
