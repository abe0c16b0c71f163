/*
 * Pairs a tenant id with an email address as a plain data object.
 */
namespace Fenrinia.Modules.Sessions
{
    public class PassResetPost
    {
        public int TennantId { get; set; }

        public string Email { get; set; }
    }
}
