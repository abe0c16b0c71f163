/*
 * Carries a settlement name, address, message and email as one plain data object with no
 * behaviour.
 */
namespace Fenrinia.Modules.Sessions
{
    public class NoAccesPost
    {
        public string SettlementName { get; set; }

        public string Address { get; set; }

        public string Message { get; set; }

        public string Email { get; set; }
    }
}
