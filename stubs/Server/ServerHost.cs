// Stand-in for the residents' API server and the Cytelix card gateway: the host, started from the command
// line or inside a test, and what every call shares (its user, its lot, its answer).
using System.Text;
using Fenrinia.Core;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Newtonsoft.Json;
using M = Fenrinia.Modules;

namespace Fenrinia.Server
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            string Arg(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }

            var app = await ServerHost.StartAsync(Arg("--urls", "http://127.0.0.1:5080"), Arg("--seed", null));
            Console.WriteLine("Listening on " + app.BaseUrl());
            await app.WaitForShutdownAsync();
        }
    }

    public static class ServerHost
    {
        /// <summary>
        /// Starts the server on url (port 0 picks a free one) with the state of seedPath, by default the
        /// seed.json beside this assembly. Dispose (or StopAsync) the answer to stop it.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0", string seedPath = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var seed = seedPath ?? Path.Combine(Path.GetDirectoryName(typeof(ServerHost).Assembly.Location), "seed.json");
            builder.Services.AddSingleton(ServerState.Load(seed));
            var app = builder.Build();
            Endpoints.Map(app);
            await app.StartAsync();
            return app;
        }

        public static ServerState State(this WebApplication app)
        {
            return app.Services.GetRequiredService<ServerState>();
        }

        /// <summary>
        /// The bound address ending in "/", as App.ChangeBaseUrl takes it; the gateway is at BaseUrl + "cytelix/".
        /// </summary>
        public static string BaseUrl(this WebApplication app)
        {
            var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
            return addresses.First().TrimEnd('/') + "/";
        }
    }

    public enum Access
    {
        Anyone,
        User,
        Lot,
    }

    /// <summary>
    /// One request: its body, and the signed-in account and the session's lot and resident when it has them.
    /// </summary>
    public class Call
    {
        public static readonly JsonSerializerSettings Read = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified };

        public HttpContext Http;
        public ServerState State;
        public byte[] Bytes;
        public string Token;
        public Account Account;
        public LotState Lot;
        public M.Residents.Raw Resident;

        public int UserId
        {
            get { return Account.User.UserId; }
        }

        public int Id
        {
            get { return int.Parse((string)Http.Request.RouteValues["id"]); }
        }

        public T Body<T>() where T : class
        {
            T body = null;
            try
            {
                body = JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(Bytes), Read);
            }
            catch (JsonException)
            {
            }
            return body ?? throw Refusal.Text("La solicitud no es válida");
        }

        /// <summary>
        /// A user of the session's lot, or null for id 0.
        /// </summary>
        public M.Users.Raw User(int? id)
        {
            return id == null || id == 0 ? null : Endpoints.Find(Lot.Collections.Lot.Users, x => x.UserId == id);
        }

        public static Call Open(HttpContext http, ServerState state, byte[] bytes, Access access)
        {
            var call = new Call { Http = http, State = state, Bytes = bytes };
            var authorization = http.Request.Headers.Authorization.ToString();
            var token = authorization.StartsWith("Token ") ? authorization.Substring(6).Trim() : null;
            if (token != null && state.Tokens.TryGetValue(token, out var userId))
            {
                call.Token = token;
                call.Account = state.Accounts.First(a => a.User.UserId == userId);
                state.ShowPollsTo(userId);
            }
            if (access == Access.Anyone)
            {
                return call;
            }
            if (call.Account == null)
            {
                throw Refusal.Text("La sesión no es válida, inicia sesión de nuevo", 402);
            }
            if (access == Access.Lot)
            {
                int.TryParse(http.Request.Headers["SessionId"].ToString(), out var sessionId);
                var session = state.Sessions(call.UserId).FirstOrDefault(s => s.Resident.ResidentId == sessionId);
                call.Lot = session.Lot ?? throw Refusal.Text("El lote no pertenece a tu cuenta");
                call.Resident = session.Resident;
            }
            return call;
        }
    }

    /// <summary>
    /// A 400 (or 402) answer with its BadRequestModel.
    /// </summary>
    public class Refusal : Exception
    {
        public int Status = 400;
        public BadRequestModel Model;

        public static Refusal Text(string message, int status = 400)
        {
            return new Refusal { Status = status, Model = new BadRequestModel { Message = message } };
        }

        /// <summary>
        /// Names the wrong field the way the server's validation does, e.g. {"dto.Email":["..."]}.
        /// </summary>
        public static Refusal Field(string field, string message)
        {
            var state = new Dictionary<string, List<string>> { ["dto." + field] = new List<string> { message } };
            return new Refusal { Model = new BadRequestModel { Message = "La solicitud no es válida", ModelState = state } };
        }
    }
}
