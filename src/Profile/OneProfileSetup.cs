/*
 * Holds one profile's record for XML: Name and Note are serialized, while DirName is filled from
 * the profile's folder.
 */
using System.Xml.Serialization;

namespace EvtaDor.Profile
    {
    //********************************************
    //  OneProfile : Setup
    // ------------------------------------------
    public class OneProfileSetup
        {
        [XmlIgnore()]
        public string DirName { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("Note")]
        public string Note { get; set; }

        public override string ToString()
            {
            // Example: Name "Work" with Note "home" gives "Work (home)"; a blank Note gives just
            // "Work".
            return Name + (!string.IsNullOrWhiteSpace(Note) ? " (" + Note + ")" : string.Empty);
            }
        }
    }
