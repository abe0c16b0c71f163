/*
 * Holds an email and password pair as plain settable properties.
 */
namespace Fenrinia.Modules.Sessions
{
    public class PostRequestModel
    {
        public string Email { get; set; }

        public string Password { get; set; }
    }
}
