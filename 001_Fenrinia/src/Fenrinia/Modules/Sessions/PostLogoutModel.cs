/*
 * Holds an optional mobile device id and a token, with no logic of its own.
 */
namespace Fenrinia.Modules.Sessions
{
    public class PostLogoutModel
    {
        public int? mobileDeviceId { get; set; }

        public string token { get; set; }
    }
}
