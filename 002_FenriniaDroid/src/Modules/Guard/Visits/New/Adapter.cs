namespace Fenrinia.Droid.Modules.Guard.Visits.New
{
    /// <summary>
    /// The adapter the new-visit screen holds a place for; its spinners are filled by ArrayAdapters.
    /// </summary>
    public class Adapter : Java.Lang.Object
    {
    }
}
