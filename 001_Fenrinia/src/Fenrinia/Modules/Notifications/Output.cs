namespace Fenrinia.Modules.Notifications
{
    /// <summary>
    /// A notification listed by a sync; the app reads none of its fields.
    /// </summary>
    public class Output
    {
    }
}
