using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace BrariRa.Repositories
{
    /// <summary>
    /// Client for the CustomerCreditApplications endpoint, offering list, get and delete. There is
    /// no insert method.
    /// </summary>
    public class CustomerCreditApplicationsRepository : BaseRepository
    {
        string _email, _password, _company, _role, _apiBase;
        Guid _appid;
        Config.ServerEnum _server;
        /// <summary>
        /// BASE_URL is used only by GetAsync. The list and delete URLs repeat the resource name
        /// literally.
        /// </summary>
        const string BASE_URL = "CustomerCreditApplications";

        /// <summary>
        /// Production is the default, and also the fallback for any unrecognised server value.
        /// </summary>
        public CustomerCreditApplicationsRepository(string email, string password, string company, string role, Guid appid, Config.ServerEnum server = Config.ServerEnum.Production)
        {
            _email = email;
            _password = password;
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;

            if (_server == Config.ServerEnum.Development)
                _apiBase = "http://localhost:16414/api/";
            else if (_server == Config.ServerEnum.Staging)
                _apiBase = "https://api-staging.example/api/";
            else if (_server == Config.ServerEnum.Beta)
                _apiBase = "https://api-beta.example/api/";
            else
                _apiBase = "https://www.tortalia.net/api/";
        }

        /// <summary>
        /// Returns all documents in method based on filters
        /// </summary>
        /// <param name="skip">paginator</param>
        /// <returns>List of documents from type T</returns>
        public async Task<List<Models.CustomerCreditApplicationFromList>> GetListAsync(int skip = 0)

        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}CustomerCreditApplications?skip={1}&company={2}&role={3}&appid={4}",
                _apiBase, skip, _company, _role, _appid);

            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            /// Start the API request of type GET with our parameters
            HttpResponseMessage response = await client.GetAsync(url);

            // Check if there was an error on the request
            // if error, create the api response to have the response message with the response code
            // if not error, content will be inside response message with the documents, erros or place response

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Only the status code reaches the exception. The server's error body is dropped.
                string apiBadResponseString = await response.Content.ReadAsStringAsync();
                Models.ApiResponse errorObject = new Models.ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // Parsing assumes the body is an ApiResponse envelope. A non-JSON body throws here.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // transform the data in type T object from the api to a list in string format
            var dataString = returnedMsg.data.ToString();

            // Trasnform string format of the list to an actual list of type T in the program
            List<Models.CustomerCreditApplicationFromList> list = JsonConvert.DeserializeObject<List<Models.CustomerCreditApplicationFromList>>(dataString);

            // A successful response with null data throws a NullReferenceException at
            // data.ToString(), not an empty list.
            return list;
        }

        /// <summary>
        /// The ID and DocID filters are optional. DocID is URI-escaped.
        /// </summary>
        public async Task<Models.CustomerCreditApplication> GetAsync(Guid? ID = null, string DocID = null)
        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}{1}?company={2}&role={3}&appid={4}",
                _apiBase, BASE_URL, _company, _role, _appid);

            // Append ID to the request string if it was specified

            if (ID != null)
                url += string.Format("&ID={0}", ID);

            // Append DocID to the request string if it was specified

            if (DocID != null)
                url += string.Format("&DocID={0}", Uri.EscapeDataString(DocID));

            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            /// Start the API request of type GET with our parameters
            HttpResponseMessage response = await client.GetAsync(url);

            // Check if there was an error on the request
            // if error, create the api response to have the response message with the response code
            // if not error, content will be inside response message with the documents, erros or place response

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // A non-200 status, even a success code like 204, raises an ApplicationException
                // here.
                string apiBadResponseString = await response.Content.ReadAsStringAsync();
                Models.ApiResponse errorObject = new Models.ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // The same envelope handling applies here as in GetListAsync.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // transform the data in type T object from the api to a string
            if (returnedMsg.data == null)
                throw new Exception("Documento no existe");

            // Null data has already raised "Documento no existe" above, so this call cannot hit
            // null.
            var dataString = returnedMsg.data.ToString();

            // Trasnform string format of the list to an actual list of type T in the program
            Models.CustomerCreditApplication doc = JsonConvert.DeserializeObject<Models.CustomerCreditApplication>(dataString);

            // The application is deserialized from the data fragment, and unknown JSON fields are
            // ignored.
            return doc;
        }

        /// <summary>
        /// The HTTP status is ignored. Only the envelope's success flag decides whether deletion
        /// failed.
        /// </summary>
        public async Task DeleteAsync(Guid ID)

        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}CustomerCreditApplications/?company={1}&role={2}&appid={3}&id={4}",
                _apiBase, _company, _role, _appid, ID);

            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            /// Start the API request of type DELETE with our parameters
            HttpResponseMessage response = await client.DeleteAsync(url);

            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // A non-JSON error response throws during deserialization instead of through the
            // success check.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
        }
    }
}
