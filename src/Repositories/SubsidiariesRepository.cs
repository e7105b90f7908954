/*
 * Wraps the remote API's Subsidiaries endpoint in four async calls: page through the list, fetch
 * one, insert and delete. The constructor escapes company and role and fixes the base address by
 * server. Every method creates a short-lived HttpClient, sets a Basic header from GetAuthHeader
 * and sends one request whose query carries company, role and appid. The reply is parsed as an
 * ApiResponse envelope; its success flag decides whether to throw, and its data field is parsed
 * again into the target type.
 */
using BrariRa.Config;
using BrariRa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace BrariRa.Repositories
{
    /// <summary>
    /// Each instance is bound to one set of credentials, company, role, app id and server, and
    /// shares GetAuthHeader through BaseRepository.
    /// </summary>
    public class SubsidiariesRepository : BaseRepository
    {
        string _email;
        string _password;
        /// <summary>
        /// Escaped once here so every query can embed them directly; a company named R&amp;D
        /// becomes R%26D.
        /// </summary>
        string _company;
        string _role;
        Guid _appid;
        ServerEnum _server;
        string _apiBase;

        /// <summary>
        /// Path segment used by GetAsync, InsertAsync and DeleteAsync; GetListAsync writes the same
        /// word inline.
        /// </summary>
        const string BASE_URL = "Subsidiaries";

        public SubsidiariesRepository(string email, string password, string company, string role, Guid appid, ServerEnum server = ServerEnum.Production)
        {
            _email = email;
            _password = password;
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;

            // Development, Staging and Beta select their own hosts; Production and any other enum
            // value fall through to the last branch.
            if (_server == ServerEnum.Development)
                _apiBase = "http://localhost:16414/api/";
            else if (_server == ServerEnum.Staging)
                _apiBase = "https://staging.erp-api.example/api/";
            else if (_server == ServerEnum.Beta)
                _apiBase = "https://beta.erp-api.example/api/";
            else
                _apiBase = "https://www.erp-api.example/api/";
        }

        /// <summary>
        /// skip is the offset passed straight to the server, so skip=50 sends
        /// Subsidiaries?skip=50&amp;...; the server decides how many rows come back.
        /// </summary>
        public async Task<List<Subsidiary>> GetListAsync(int skip = 0)
        {

            using var client = new System.Net.Http.HttpClient();
            var url = $"{_apiBase}Subsidiaries?skip={skip}&company={_company}&role={_role}&appid={_appid}";
            client.DefaultRequestHeaders.Authorization =
                        new AuthenticationHeaderValue("Basic",
                        GetAuthHeader(_email, _password));

            var response = await client.GetAsync(url);
            // Only 200 is accepted; other codes, 201 or 204 among them, throw ApplicationException
            // naming the status.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                var errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }

            var apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);

            // The envelope can report failure even on 200; its message is rethrown.
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // data is written back to JSON text and parsed again to get typed Subsidiary objects.
            var dataString = returnedMsg.data.ToString();
            var list = JsonConvert.DeserializeObject<List<Subsidiary>>(dataString);
            return list;
        }

        /// <summary>
        /// With ID null the query has only company, role and appid, leaving the record choice to
        /// the server.
        /// </summary>
        public async Task<Subsidiary> GetAsync(Guid? ID = null)
        {

            using var client = new System.Net.Http.HttpClient();
            
            var url = $"{_apiBase}{BASE_URL}?company={_company}&role={_role}&appid={_appid}";
            if (ID.HasValue)
                url += $"&id={ID}";
            client.DefaultRequestHeaders.Authorization =
                        new AuthenticationHeaderValue("Basic",
                        GetAuthHeader(_email, _password));

            var response = await client.GetAsync(url);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                var errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }

            var apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);

            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // Null data on a successful reply means the record is absent; this throws instead of
            // returning null.
            if (returnedMsg.data == null)
                throw new Exception("Documento no existe");

            var dataString = returnedMsg.data.ToString();
            var doc = JsonConvert.DeserializeObject<Subsidiary>(dataString);
            return doc;
        }

        /// <summary>
        /// Posts the record as UTF-8 JSON and returns the new id read from data.
        /// </summary>
        public async Task<Guid> InsertAsync(Subsidiary record)
        {
            using var client = new System.Net.Http.HttpClient();
            var url = $"{_apiBase}{BASE_URL}?company={_company}&role={_role}&appid={_appid}";
            client.DefaultRequestHeaders.Authorization =
                        new AuthenticationHeaderValue("Basic",
                        GetAuthHeader(_email, _password));

            var jsonString = JsonConvert.SerializeObject(record);
            var content = new System.Net.Http.StringContent(jsonString, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(url, content);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                var errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            
            var apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            var guidString = returnedMsg.data.ToString();
            // Guid.Parse throws FormatException if data is not GUID text.
            var ID = Guid.Parse(guidString);

            return ID;
        }

        /// <summary>
        /// The status code is not checked; the body is parsed right away and only the envelope's
        /// success flag decides whether this throws.
        /// </summary>
        public async Task DeleteAsync(Guid ID)
        {

            using var client = new System.Net.Http.HttpClient();
            var url = $"{_apiBase}{BASE_URL}/?company={_company}&role={_role}&appid={_appid}&id={ID}";
            client.DefaultRequestHeaders.Authorization =
                        new AuthenticationHeaderValue("Basic",
                        GetAuthHeader(_email, _password));

            var response = await client.DeleteAsync(url);
            var apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);

            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

        }

    }
}
