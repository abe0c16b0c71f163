/*
 * A plain settable record of a user's id, token, contact details, names, a default-password flag
 * and a SelectOutput of sessions. The empty constructor leaves every property at its default.
 */
using Fenrinia.Modules.Sessions;


namespace Fenrinia.Core
{
	public class UserData
	{
		public int UserId { get; set; }
		public string Token { get; set; }
		public string Email { get; set; }
		public string ImageCode { get; set; }
		public string Phone { get; set; }
		public string Cellphone { get; set; }
		public string Name { get; set; }
		public string FirstLastName { get; set; }
		public string SecondLastName { get; set; }
		public bool HasDefaultPassword { get; set; }
		public SelectOutput Sessions { get; set; }

		public UserData()
		{
		}
	}
}
