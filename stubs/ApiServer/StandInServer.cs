// Stand-in for the ERP's cloud REST API, written from what the repositories in src/ send and read.
// It keeps the records of every resource in memory, answers in the API's envelope and accepts the
// one account it was started with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    /// <summary>
    /// The stand-in server: Start listens on Prefix until Stop.
    /// </summary>
    public class StandInServer
    {
        public const string Prefix = "http://localhost:16414/";
        const int PageSize = 10;

        static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Decimal
        };

        // Query key of a lookup, and the record field it matches.
        static readonly Dictionary<string, string> LookupFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["id"] = "ID", ["DocID"] = "DocID", ["name"] = "Name", ["email"] = "EMail", ["sku"] = "SKU"
        };

        readonly string _credential;
        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, List<JObject>> _records = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<JObject> _printed = new HashSet<JObject>();

        public StandInServer(string email, string password)
        {
            _credential = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(email + ":" + password));
            _listener.Prefixes.Add(Prefix);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(ServeAsync);
        }

        public void Stop()
        {
            _listener.Close();
        }

        async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                var status = HttpStatusCode.OK;
                object answer;
                try
                {
                    if (context.Request.Headers["Authorization"] != _credential)
                    {
                        status = HttpStatusCode.Unauthorized;
                        answer = Envelope(false, "Credenciales no válidas", null);
                    }
                    else
                        answer = Handle(context.Request);
                }
                catch (Exception e)
                {
                    answer = Envelope(false, e.Message, null);
                }
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        object Handle(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            if (path.Length < 2 || path.Length > 3 || path[0] != "api")
                return Envelope(false, "Ruta no existe", null);
            var action = path.Length == 3 ? path[2] : "";
            if (!_records.TryGetValue(path[1], out var records))
                _records[path[1]] = records = new List<JObject>();
            var query = request.QueryString.AllKeys.Where(k => k != null)
                .ToDictionary(k => k, k => request.QueryString[k], StringComparer.OrdinalIgnoreCase);
            if (!query.TryGetValue("appid", out var appid) || !Guid.TryParse(appid, out var app) || app.ToString() != appid)
                return Envelope(false, "appid no válido", null);

            switch (request.HttpMethod + " " + action.ToLowerInvariant())
            {
                case "GET " when query.ContainsKey("skip"):
                    return Page(records, query["skip"]);
                case "GET unprinted":
                    return Page(records.Where(r => !_printed.Contains(r)), query["skip"]);
                case "GET printed":
                    return Page(records.Where(r => _printed.Contains(r)), query["skip"]);
                case "GET ":
                    var keys = query.Keys.Where(LookupFields.ContainsKey).ToList();
                    return Envelope(true, null, records.FirstOrDefault(r => keys.Count > 0 && keys.All(k => Matches(r, LookupFields[k], query[k]))));
                case "POST ":
                    var record = JsonConvert.DeserializeObject<JObject>(new StreamReader(request.InputStream).ReadToEnd(), ReadSettings);
                    var id = Guid.NewGuid();
                    record["ID"] = id.ToString();
                    records.Add(record);
                    return Envelope(true, null, id);
                case "POST markprinted":
                    _printed.Add(Find(records, query));
                    return Envelope(true, null, null);
                case "DELETE ":
                    var found = Find(records, query);
                    records.Remove(found);
                    _printed.Remove(found);
                    return Envelope(true, null, null);
                default:
                    return Envelope(false, "Ruta no existe", null);
            }
        }

        static object Page(IEnumerable<JObject> records, string skip)
        {
            return Envelope(true, null, new JArray(records.Skip(int.Parse(skip)).Take(PageSize)));
        }

        static JObject Find(List<JObject> records, Dictionary<string, string> query)
        {
            query.TryGetValue("id", out var id);
            var found = records.FirstOrDefault(r => Matches(r, "ID", id));
            return found ?? throw new KeyNotFoundException("Documento no existe");
        }

        // A record's field matches a query value as text, ignoring case.
        static bool Matches(JObject record, string field, string value)
        {
            return string.Equals((string)record[field], value, StringComparison.OrdinalIgnoreCase);
        }

        static object Envelope(bool success, string message, object data)
        {
            return new { success, message, data };
        }
    }
}
