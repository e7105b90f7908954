/*
 * Wraps the Currencies API endpoint with a single paged list call. The constructor fixes the
 * credentials, the URL-escaped company and role, the app id and the base address. GetListAsync
 * builds the query from that state with a Basic header from GetAuthHeader. It throws on a non-200
 * status or a false success flag, then parses the envelope's data as the currency list.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BrariRa.Models;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using BrariRa.Config;

namespace BrariRa.Repositories
{
    public class CurrenciesRepository : BaseRepository
    {
        private string _email = null;
        private string _password = null;
        private string _company = null;
        private string _role = null;
        private Guid _appid;
        private ServerEnum _server;
        private string _apiBase = null;
        /// <summary>
        /// When server is omitted it defaults to Production, which like any value other than
        /// Development, Staging or Beta takes the last base address.
        /// </summary>
        public CurrenciesRepository(string email, string password, string company, string role, Guid appid, 
            ServerEnum server = ServerEnum.Production)
        {
            _email = email;
            _password = password;
            // Escaped once here; the query string below inserts these values without escaping them
            // again.
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;
            if (_server == ServerEnum.Development)
                _apiBase = "http://localhost:16414/api/";
            else if (_server == ServerEnum.Staging)
                _apiBase = "https://staging.cloudapi.example/api/";
            else if (_server == ServerEnum.Beta)
                _apiBase = "https://beta.cloudapi.example/api/";
            else
                _apiBase = "https://www.cloudapi.example/api/";
        }

        public async Task<List<Currency>> GetListAsync(int skip = 0)
        {
            using var client = new HttpClient();
            var url = string.Format("{0}Currencies?skip={1}&company={2}&role={3}&appid={4}", 
                _apiBase, skip, _company, _role, _appid);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            // Any non-200 status throws ApplicationException naming only the status, not the body
            // that was read.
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
            // The data member is turned back into JSON text and parsed again as a list; skip goes
            // to the server unchanged to select the page.
            var dataString = returnedMsg.data.ToString();
            var list = JsonConvert.DeserializeObject<List<Currency>>(dataString);
            return list;
        }
    }
}
