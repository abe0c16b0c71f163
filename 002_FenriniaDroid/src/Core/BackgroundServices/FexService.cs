/*
 * Android service that refuses binding, because OnBind returns null. Every start command returns
 * Sticky, which asks the system to restart the service after killing it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Iid;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using Fenrinia.Core;

namespace Fenrinia.Droid.Core.BackgroundServices
{
    [Service(Name = "fenrinia.droid.core.backgroundservices.FexService")]
    public class FexService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }
    }
}
