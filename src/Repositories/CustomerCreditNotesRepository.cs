/*
 * Client for the CustomerCreditNotes routes of the same remote API. It covers paged listing,
 * unprinted and printed lists with local filters, single lookup, insert, delete and marking as
 * printed. Construction stores the credentials, escapes company and role, and picks an API base
 * from the server value; these fields never change afterwards. Each call builds a short-lived
 * HttpClient with a Basic header from the inherited GetAuthHeader and sends one request. It then
 * reads an ApiResponse envelope, throwing on a false success flag and otherwise parsing the data
 * member into the model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;

using BrariRa.Models;
using BrariRa.Config;


namespace BrariRa.Repositories
{
    public class CustomerCreditNotesRepository : BaseRepository
    {
        /// <summary>
        /// These credentials go to GetAuthHeader again on every request. No token or session is
        /// kept between calls.
        /// </summary>
        private string _email;
        private string _password;
        private string _company;
        private string _role;
        private Guid _appid;
        private ServerEnum _server;
        private string _apiBase;

        /// <summary>
        /// GetAsync builds its URL from BASE_URL, while the other methods spell out the same
        /// segment themselves. A route change has to be made in both.
        /// </summary>
        private const string BASE_URL = "CustomerCreditNotes";

        /// <summary>
        /// The Production default and any server value not matched below select the final base
        /// address. Null company or role makes Uri.EscapeDataString throw ArgumentNullException
        /// here, before any request is made.
        /// </summary>
        public CustomerCreditNotesRepository(string email, string password, string company, string role, Guid appid, ServerEnum server = ServerEnum.Production)
        {
            _email = email;
            _password = password;
            // The stored values are already escaped, so a caller must pass raw text. Passing
            // "a%26b" would reach the server as "a%2526b".
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;

            // Only the development base on localhost uses plain http. The others send the Basic
            // credentials over https.
            if (_server == ServerEnum.Development)
                _apiBase = @"http://localhost:16414/api/";
            else if (_server == ServerEnum.Staging)
                _apiBase = @"https://staging.erpservice.example/api/";
            else if (_server == ServerEnum.Beta)
                _apiBase = @"https://beta.erpservice.example/api/";
            else
                _apiBase = @"https://www.erpservice.example/api/";
        }



        /// <summary>
        /// Returns the page of notes that starts at skip, exactly as the server sends it. If the
        /// envelope has no data, ToString on null raises NullReferenceException; only GetAsync
        /// guards against that case.
        /// </summary>
        public async Task<List<CustomerCreditNoteFromList>> GetListAsync(int skip = 0)
        {
            using HttpClient client = new HttpClient();

            // company and role were URI-escaped in the constructor, so '&', '=' or '#' in them
            // can't change the query string.
            string url = string.Format(@"{0}CustomerCreditNotes?skip={1}&company={2}&role={3}&appid={4}", _apiBase, skip, _company, _role, _appid);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            // Success requires exactly 200, so a 201 or 204 also throws. The ApplicationException
            // text joins the fixed prefix with the status name, such as Unauthorized for a 401,
            // and it ignores the body.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            // An envelope with success false becomes a plain Exception carrying the server's
            // message. This is a different type from the ApplicationException used for HTTP
            // errors.
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // data is parsed only after the flag is checked: it is turned into a string and
            // deserialized again as the list of notes.
            var dataString = returnedMsg.data.ToString();

            List<CustomerCreditNoteFromList> list = JsonConvert.DeserializeObject<List<CustomerCreditNoteFromList>>(dataString);

            return list;
        }

        /// <summary>
        /// Fetches one page of the Unprinted route and filters it in memory. Matches on other pages
        /// are never seen, so paging with skip can return pages that come out short or empty after
        /// filtering.
        /// </summary>
        public async Task<List<CustomerCreditNoteFromList>> GetUnPrintedListAsync(Guid? LocationID = null, DateTime? DateFrom = null, DateTime? DateTo = null, int skip = 0)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CustomerCreditNotes/Unprinted?skip={1}&company={2}&role={3}&appid={4}", _apiBase, skip, _company, _role, _appid);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            var dataString = returnedMsg.data.ToString();

            List<CustomerCreditNoteFromList> list = JsonConvert.DeserializeObject<List<CustomerCreditNoteFromList>>(dataString);



            // Each filter applies only when its argument is set, and all set filters must hold.
            // The date bounds include their endpoints and compare DocDate with its time, so
            // DateFrom and DateTo both at midnight keep only notes stamped exactly at midnight.
            if (LocationID.HasValue)
                list = list.Where(t => t.LocationID == LocationID.Value).ToList();
            if (DateFrom.HasValue)
                list = list.Where(t => t.DocDate >= DateFrom.Value).ToList();
            if (DateTo.HasValue)
                list = list.Where(t => t.DocDate <= DateTo.Value).ToList();

            return list;
        }


        /// <summary>
        /// Mirrors GetUnPrintedListAsync on the Printed route, with identical in-memory filtering
        /// of the returned page.
        /// </summary>
        public async Task<List<CustomerCreditNoteFromList>> GetPrintedListAsync(Guid? LocationID = null, DateTime? DateFrom = null, DateTime? DateTo = null, int skip = 0)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CustomerCreditNotes/Printed?skip={1}&company={2}&role={3}&appid={4}", _apiBase, skip, _company, _role, _appid);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            var dataString = returnedMsg.data.ToString();

            List<CustomerCreditNoteFromList> list = JsonConvert.DeserializeObject<List<CustomerCreditNoteFromList>>(dataString);



            // The same inclusive, page-local filtering as the unprinted list.
            if (LocationID.HasValue)
                list = list.Where(t => t.LocationID == LocationID.Value).ToList();
            if (DateFrom.HasValue)
                list = list.Where(t => t.DocDate >= DateFrom.Value).ToList();
            if (DateTo.HasValue)
                list = list.Where(t => t.DocDate <= DateTo.Value).ToList();

            return list;
        }


        /// <summary>
        /// Fetches one customer credit note. ID and DocID are each appended only when non-null, so
        /// a call with neither sends no key at all and the server decides the result.
        /// </summary>
        public async Task<CustomerCreditNote> GetAsync(Guid? ID = null, string DocID = null)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}{1}?company={2}&role={3}&appid={4}", _apiBase, BASE_URL, _company, _role, _appid);

            // A Guid prints as hex digits and hyphens, so it can go into the query without
            // escaping.
            if (ID != null)
                url += string.Format(@"&ID={0}", ID);
            // DocID is URI-escaped, so characters that are reserved in a query string can't
            // alter the request.
            if (DocID != null)
                url += string.Format(@"&DocID={0}", Uri.EscapeDataString(DocID));


            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // A success flag with null data is reported as a missing document through a plain
            // Exception, the same type used for success=false.
            if (returnedMsg.data == null)
                throw new Exception("Documento no existe");
            var dataString = returnedMsg.data.ToString();

            CustomerCreditNote doc = JsonConvert.DeserializeObject<CustomerCreditNote>(dataString);

            return doc;
        }


        /// <summary>
        /// Creates a note and returns the new id from data. The record is sent as UTF-8
        /// application/json with default Newtonsoft settings. Guid.Parse throws FormatException if
        /// the returned text is not a GUID.
        /// </summary>
        public async Task<Guid> InsertAsync(CustomerCreditNote record)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CustomerCreditNotes?company={1}&role={2}&appid={3}", _apiBase, _company, _role, _appid);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            string jsonString = JsonConvert.SerializeObject(record);
            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(url, content);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            var guidString = returnedMsg.data.ToString();

            Guid ID = Guid.Parse(guidString);

            return ID;
        }

        /// <summary>
        /// Deletes by id passed as a query parameter. The HTTP status is not checked here; any body
        /// is parsed as an envelope, and only a false success flag raises an Exception.
        /// </summary>
        public async Task DeleteAsync(Guid ID)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CustomerCreditNotes/?company={1}&role={2}&appid={3}&id={4}", _apiBase, _company, _role, _appid, ID);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            var response = await client.DeleteAsync(url);

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

        }


        /// <summary>
        /// Posts an empty request to the MarkPrinted route. As in DeleteAsync, the result depends
        /// only on the envelope's success flag, not on the status code.
        /// </summary>
        public async Task MarkPrintedAsync(Guid ID)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CustomerCreditNotes/MarkPrinted/?company={1}&role={2}&appid={3}&id={4}", _apiBase, _company, _role, _appid, ID);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            var response = await client.PostAsync(url, null);

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

        }

    }
}
