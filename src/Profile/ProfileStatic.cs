/*
 * Holds one shared ProfileUtils01, created on the first read of Profiles and returned on every
 * later read.
 */
namespace EvtaDor.Profile
    {
    public class ProfileStatic
        {
        private static ProfileUtils01 profile;
        public static ProfileUtils01 Profiles
            {
            get
                {
                if (profile == null)
                    {
                    profile = new ProfileUtils01();
                    }
                return profile;
                }
            }
        }
    }
