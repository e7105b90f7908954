/*
 * Wraps the remote Accounts API endpoint with list, fetch-by-id, insert and delete calls. The
 * constructor fixes the credentials, the URL-escaped company and role, the app id and the base
 * address once. Each method then opens its own HttpClient, builds a query string from that state
 * and sends a Basic header from GetAuthHeader. It unpacks the reply in two stages: first an
 * ApiResponse envelope whose success flag decides whether to throw, then its data member, which
 * becomes the result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BrariRa.Models;
using Newtonsoft.Json;
using System.Text;
using System.Net.Http.Headers;
using BrariRa.Config;

namespace BrariRa.Repositories
{
    /// <summary>
    /// Holds no per-call state, so a single instance can serve any number of calls; all values are
    /// set by the constructor and only read afterwards.
    /// </summary>
    public class AccountsRepository : BaseRepository
    {
        /// <summary>
        /// Credentials are kept raw and turned into a Basic header again on every request.
        /// </summary>
        private string _email = null;
        private string _password = null;
        private string _company = null;
        private string _role = null;
        private Guid _appid;
        private ServerEnum _server;
        private string _apiBase = null;
        public AccountsRepository(string email, string password, string company, string role, Guid appid, 
            ServerEnum server = ServerEnum.Production)
        {
            _email = email;
            _password = password;
            // Escaped once here so every URL can splice the values in unchanged; for example a
            // company of "A B" is stored as "A%20B", and escaping it again would send "A%2520B".
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;
            // Any server value other than Development, Staging or Beta, Production included, falls
            // through to the last base address.
            if (_server == ServerEnum.Development)
                _apiBase = "http://localhost:16414/api/";
            else if (_server == ServerEnum.Staging)
                _apiBase = "https://staging.cloudapi.example/api/";
            else if (_server == ServerEnum.Beta)
                _apiBase = "https://beta.cloudapi.example/api/";
            else
                _apiBase = "https://www.cloudapi.example/api/";
        }

        public async Task<List<Account>> GetListAsync(int skip = 0)
        {
            // A fresh client is created and disposed per call; nothing is shared between requests.
            using var client = new HttpClient();
            var url = string.Format("{0}Accounts?skip={1}&company={2}&role={3}&appid={4}", 
                _apiBase, skip, _company, _role, _appid);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            // Any status other than 200, including 201 or 204, throws ApplicationException whose
            // message carries only the status name, not the body that was read.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            string apiResponseString = await response.Content.ReadAsStringAsync();
            // Even a 200 reply can fail here: when the envelope's success flag is false, its own
            // message is thrown as a plain Exception.
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
            // The data member is turned back into JSON text and parsed a second time as the target
            // type; skip is passed to the server unchanged.
            var dataString = returnedMsg.data.ToString();
            var list = JsonConvert.DeserializeObject<List<Account>>(dataString);
            return list;
        }

        public async Task<Account> GetAsync(Guid ID)
        {
            using var client = new HttpClient();
            var url = string.Format(@"{0}Accounts?company={1}&role={2}&appid={3}&id={4}",
                _apiBase, _company, _role, _appid, ID);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
            // A successful envelope with null data is reported as a missing document rather than
            // returning null.
            if (returnedMsg.data == null)
                throw new Exception("Documento no existe");
            var dataString = returnedMsg.data.ToString();
            var doc = JsonConvert.DeserializeObject<Account>(dataString);
            return doc;
        }

        public async Task<Guid> InsertAsync(Account record)
        {
            using var client = new HttpClient();
            var url = string.Format("{0}Accounts?company={1}&role={2}&appid={3}",
                _apiBase, _company, _role, _appid);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            // The whole record is sent as a UTF-8 JSON body.
            var jsonString = JsonConvert.SerializeObject(record);
            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(url, content);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
            var guidString = returnedMsg.data.ToString();
            // The new id comes back as the envelope's data; text that is not a GUID makes
            // Guid.Parse throw FormatException.
            Guid ID = Guid.Parse(guidString);
            return ID;
        }

        public async Task DeleteAsync(Guid ID)
        {
            using var client = new HttpClient();
            var url = string.Format("{0}Accounts/?company={1}&role={2}&appid={3}&id={4}",
                _apiBase, _company, _role, _appid, ID);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            // No status check here: the body is parsed whatever the status, and only the
            // envelope's success flag decides whether to throw.
            HttpResponseMessage response = await client.DeleteAsync(url);
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
        }
    }
}
