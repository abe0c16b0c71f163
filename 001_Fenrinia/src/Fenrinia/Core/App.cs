/*
 * Holds the process-wide app state in one instance that the static constructor creates. That state
 * includes configuration strings, the language and culture, the loaded user, settlement and data
 * bag, and one shared HttpClient. The client's default headers carry the tenant, the language, the
 * auth token and the session ids. The expected order is SetUserData, which attaches the token,
 * then LoadSessionData, which picks a session, rewrites the session headers and fetches the
 * settlement and then the collections. A failed fetch calls Logout, which runs the handler the UI
 * installed. GetNow gives settlement-local time and is used by date-dependent code elsewhere.
 */
using ModernHttpClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Fenrinia.Modules.AppSync;
using Fenrinia.Modules.Sessions;

namespace Fenrinia.Core
{
    public class App
    {
        /// <summary>
        /// Stores UTC date-times, leaves out null members, skips reference loops and writes ISO
        /// dates; it is a public mutable instance field, so a caller can change these options for
        /// everyone.
        /// </summary>
        public JsonSerializerSettings SerializerSettings =
            new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            };

        /// <summary>
        /// A static table, shared process-wide, that maps each AppColors key to a hex color string.
        /// </summary>
        public static Dictionary<AppColors, string> Colors = new Dictionary<AppColors, string>() {
            { AppColors.PrimaryColor, "#00A88B" },
            { AppColors.PrimaryColorDark, "#00796B" },
            { AppColors.PrimaryColorLight, "#B2DFDB" },
            { AppColors.PrimaryColorText, "#607D8B" },
            { AppColors.TextPrimary, "#FFFFFF" },
            { AppColors.TextSecondary, "#757575" },
            { AppColors.AccentColor, "#607D8B" },
            { AppColors.DividerColor, "#BDBDBD" },
            { AppColors.AccentDark, "#455A64" },
            { AppColors.Background, "#FAFAFA" },
            { AppColors.MyAccent, "#FF5722" },
        };

        public static App Instance { get; private set; }
        public int TID { get; private set; }
        public string AppName { get; private set; }
        public string BundleIdentifier { get; private set; }
        public string GCMApiKey { get; private set; }
        public string GCMSenderId { get; private set; }
        public string AppleAppID { get; private set; }

        /// <summary>
        /// The only publicly settable configuration value; nothing in this class assigns it.
        /// </summary>
        public string PushToken { get; set; }

        public string BaseUrl { get; private set; }
        public string CytelixUrl { get; private set; }
        public string ImagesUploadFolder { get; private set; }
        public string FilesUploadFolder { get; private set; }
        public string AttachmentUploadFolder { get; private set; }
        public Languages Lang { get; private set; }
        /// <summary>
        /// A stack, so when it is enumerated the newest message comes first.
        /// </summary>
        public Stack<string> EventLog { get; private set; }
        public CultureInfo Culture { get; private set; }
        public HttpClient HttpClient { get; private set; }


        /// <summary>
        /// Replaceable through SetLogger; by default it pushes to EventLog. Loader copies this
        /// delegate when it builds each request.
        /// </summary>
        public Action<string> Log { get; private set; }

        private Action OnLogout { get; set; }

        public Loader Loader { get; private set; }

        public UserData UserData { get; private set; }

        public DataBag DataBag { get; private set; }

        public Domain.Settlement Settlement { get; private set; }
        public Modules.Sessions.Raw CurrentSession { get; private set; }

        /// <summary>
        /// The type initializer runs once, before the first use of App, so Instance is set before
        /// any caller can read it.
        /// </summary>
        static App()
        {
            Instance = new App();
        }

        private App()
        {
            TID = 1;
            AppName = "ResidentHub";
            BundleIdentifier = "com.example.residenthub";
            GCMApiKey = "YOUR_GCM_API_KEY";
            GCMSenderId = "YOUR_GCM_SENDER_ID";
            AppleAppID = "YOUR_APPLE_APP_ID";
            Lang = Languages.Spanish;

            Culture = new CultureInfo("es-MX");

            // Every request shares this client with its 20-second timeout; the default headers
            // added below go out on each call until they are removed or replaced.
            HttpClient = new HttpClient(new NativeMessageHandler());
            HttpClient.Timeout = TimeSpan.FromSeconds(20);
            HttpClient.DefaultRequestHeaders.Add("PID", "2");
            HttpClient.DefaultRequestHeaders.Add("TID", TID.ToString());
            HttpClient.DefaultRequestHeaders.Add("LID", ((int)Lang).ToString());

            this.Loader = new Loader();

            EventLog = new Stack<string>();
            Log = new Action<string>((message) => {
                EventLog.Push(message);
            });
            OnLogout = new Action(() => {
                Log("Empty logout called");
            });

            // The startup stamp is UTC minus seven hours. The format has quoted literals, and
            // DateTime.ToString uses the thread's current culture, not the Culture property, to
            // write the month name.
            var utcNow = DateTime.UtcNow;
            var now = utcNow.AddSeconds(-(7 * 60 * 60));
            var nowText = now.ToString("dd 'del' MMMM 'a las' HH:mm:ss");
            Log("App started at " + nowText);


            // The upload folders are plain concatenations, so BaseUrl needs its trailing slash;
            // ChangeBaseUrl rebuilds them the same way.
            BaseUrl = "https://www.residenthub.example/";
            CytelixUrl = "https://www.cytelix.com/";
            ImagesUploadFolder = BaseUrl + "content/images/uploads/";
            FilesUploadFolder = BaseUrl + "content/files/";
            AttachmentUploadFolder = BaseUrl + "content/uploads/";
        }

        /// <summary>
        /// Replaces the Authorization header with scheme "Token" and the user's token, so later
        /// requests run as this user; a null argument throws when Token is read.
        /// </summary>
        public void SetUserData(UserData userData)
        {
            UserData = userData;
            var th = new AuthenticationHeaderValue("Token", userData.Token);
            HttpClient.DefaultRequestHeaders.Authorization = th;
        }
        public async Task<bool> LoadSessionData(int id)
        {
            // UserData must already be set. Single throws if no session, or more than one, has
            // this id.
            var session = UserData.Sessions.Residents.Single(x => x.SessionId == id);
            CurrentSession = session;
            // LID is narrowed to English or Spanish: any other language is sent as Spanish.
            var lang = (int)Languages.Spanish;
            if (App.Instance.Lang == Languages.English) lang = (int)Languages.English;
            // Each header is removed before it is added because Add appends a second value to an
            // existing header instead of replacing it.
            HttpClient.DefaultRequestHeaders.Remove("LID");
            HttpClient.DefaultRequestHeaders.Add("LID", lang.ToString());
            HttpClient.DefaultRequestHeaders.Remove("SessionId");
            HttpClient.DefaultRequestHeaders.Add("SessionId", session.SessionId.ToString());
            HttpClient.DefaultRequestHeaders.Remove("SessionType");
            HttpClient.DefaultRequestHeaders.Add("SessionType", ((int)Domain.SessionTypes.Resident).ToString());

            // The settlement is stored even when it is null. DataBag is rebuilt only after both
            // fetches succeed, so a failure keeps the previous DataBag.
            Settlement = await LoadSettlement();
            if (Settlement == null) return false;
            var collections = await LoadCollections();
            if (collections == null) return false;
            DataBag = new DataBag();
            DataBag.Load(collections);
            return true;
        }

        /// <summary>
        /// The result is captured from the OK callback. KO calls Logout. If OK never runs, the
        /// method returns null, which LoadSessionData treats as failure.
        /// </summary>
        public async Task<Domain.Settlement> LoadSettlement()
        {
            var action = new WebApiGet<DataModel>("api/v2/resident/data");

            Domain.Settlement settlement = null;

            action.OK += (response =>
            {
                settlement = new Domain.Settlement(response.Settlement, response.Lot);
            });

            action.KO += (error =>
            {
                Logout();
            });
            await action.Load();
            return settlement;
        }

        public async Task<RawCollectionsModel> LoadCollections()
        {

            // Same pattern as LoadSettlement: the OK callback captures the model, KO logs out, and
            // null means failure.
            var action = new WebApiGet<RawCollectionsModel>("api/v2/resident/collections");

            RawCollectionsModel model = null;

            action.OK += (response =>
            {
                model = response;
            });

            action.KO += (error =>
            {
                Logout();
            });
            await action.Load();
            return model;
        }

        /// <summary>
        /// Replaces the handler outright. Passing null turns Logout into a no-op because of the
        /// null-conditional call.
        /// </summary>
        public void SetOnLogoutHandler(Action handler)
        {
            OnLogout = handler;
        }
        public void SetLogger(Action<string> handler)
        {
            Log = handler;
        }

        /// <summary>
        /// Updates the LID header straight away. Spanish maps to the es-MX culture and every other
        /// language to en-US.
        /// </summary>
        public void SetLang(Languages lang)
        {
            Lang = lang;
            HttpClient.DefaultRequestHeaders.Remove("LID");
            HttpClient.DefaultRequestHeaders.Add("LID", ((int)lang).ToString());

            Culture = Lang == Languages.Spanish ? new CultureInfo("es-MX") : new CultureInfo("en-US");
        }

        /// <summary>
        /// Grosses up a payment. It finds the surcharge s for which total + s, minus the fee on
        /// that gross amount, rounds back to at least total. The fee on an amount a is (a × 3.1% +
        /// 5) × 1.02.
        /// </summary>
        public decimal GetCytelixSurcharge(decimal total)
        {
            var visa = 1.6m / 100;
            var ez = 2m / 100;
            var fix = 5m;
            var iva = 1.5m / 100;
            //target position
            var target = Math.Round(total, 2);
            //multiply the cummulative part of surcharge by the whole total plus the fixed value
            var surcharge = (total * (visa + iva) + fix) * (1 + ez);
            //distance of actual new total to the truncated total due to a new change to the total 
            var distance = Math.Round(-surcharge, 2);
            // Each pass charges the fee on total plus the last surcharge. Trace for total 100:
            // 8.262 → net 99.74, then 8.5232 → 99.99, then 8.5318 → 100.00, where the loop stops
            // and the method returns 8.53.
            while (target > distance)
            {
                //aux
                var newTotal = total + surcharge;
                surcharge = (newTotal * (visa + iva) + fix) * (1 + ez);
                distance = Math.Round(newTotal - surcharge, 2);
            }
            // Math.Round with no mode uses banker's rounding, which only matters for exact
            // half-cent values.
            return Math.Round(surcharge, 2);
        }

        public void Logout()
        {
            OnLogout?.Invoke();
        }

        /// <summary>
        /// Clears the user and session state but leaves the HttpClient headers, Lang and the URLs
        /// as they are.
        /// </summary>
        public void ClearData()
        {
            UserData = null;
            DataBag = null;
            Settlement = null;
            CurrentSession = null;
        }

        public void ChangeBaseUrl(string baseUrl)
        {
            BaseUrl = baseUrl;
            ImagesUploadFolder = BaseUrl + "content/images/uploads/";
            FilesUploadFolder = BaseUrl + "content/files/";
            AttachmentUploadFolder = BaseUrl + "content/uploads/";
        }

        public void ChangeCytelixUrl(string cytelixUrl)
        {
            CytelixUrl = cytelixUrl;
        }

        /// <summary>
        /// Without a settlement it calls Logout and returns DateTime's default value. Otherwise it
        /// subtracts the settlement's TimeZoneOffset, in seconds, from UTC.
        /// </summary>
        public DateTime GetNow()
        {
            if (Settlement == null)
            {
                Logout();
                return default(DateTime);
            }
            var utcNow = DateTime.UtcNow;
            var now = utcNow.AddSeconds(-Settlement.TimeZoneOffset);
            return now;
        }
    }
}
