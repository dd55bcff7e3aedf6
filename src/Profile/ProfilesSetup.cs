/*
 * Global profile settings. By default profiles are disabled, not shown at startup, and the last
 * used profile is the default one.
 */
namespace EvtaDor.Profile
    {
    //********************************************
    //  ProfilesSetup : Setup
    // ------------------------------------------
    public class ProfilesSetup
        {
        public bool Enable { get; set; } = false;
        public bool ShowAlways = false;
        public string ProfileLast = ProfileUtils01.Default;
        }
    }
