namespace EvtaDor.Security
{    
    /// <summary>
    /// Ověření dat uživatele
    /// </summary>
    public class UserValidationUtils
    {
        public UserValidationUtils()
        {
        }
    }
}
