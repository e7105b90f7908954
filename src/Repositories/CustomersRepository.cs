using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;

namespace BrariRa.Repositories
{
    /// <summary>
    /// Client for the Customers endpoint. Every request carries basic authentication built from the
    /// email and password plus company, role and appid query values, all fixed at construction.
    /// </summary>
    public class CustomersRepository : BaseRepository
    {
        string _email, _password, _company, _role, _apiBase;
        Guid _appid;
        Config.ServerEnum _server;

        /// <summary>
        /// The server defaults to Production. Any enum value other than Development, Staging or
        /// Beta also falls through to the production base address.
        /// </summary>
        public CustomersRepository(string email, string password, string company, string role, Guid appid, Config.ServerEnum server = Config.ServerEnum.Production)
        {
            _email = email;
            _password = password;
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;

            // Each base address ends in "api/" so that a resource name can be appended directly,
            // giving for example ".../api/Customers?...".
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
        public async Task<List<Models.CustomerFromList>> GetListAsync(int skip = 0)

        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}Customers?skip={1}&company={2}&role={3}&appid={4}",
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
                // The body is read but not used. The thrown message carries only the status code,
                // so any error detail the server sent is not surfaced to the caller.
                string apiBadResponseString = await response.Content.ReadAsStringAsync();
                Models.ApiResponse errorObject = new Models.ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // A body that is not JSON makes this throw a JsonException. An empty body deserializes
            // to null, and the success check below would then throw a NullReferenceException.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // transform the data in type T object from the api to a list in string format
            var dataString = returnedMsg.data.ToString();

            // Trasnform string format of the list to an actual list of type T in the program
            List<Models.CustomerFromList> list = JsonConvert.DeserializeObject<List<Models.CustomerFromList>>(dataString);

            // A successful response whose data is null is not checked here. data.ToString() above
            // throws a NullReferenceException before this point is reached.
            return list;
        }

        /// <summary>
        /// All three filters are optional and are sent only when they are non-null. With none of
        /// them set, the request carries only the company, role and appid values.
        /// </summary>
        public async Task<Models.Customer> GetAsync(Guid? ID = null, string name = null, string email = null)
        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}Customers?company={1}&role={2}&appid={3}",
                _apiBase, _company, _role, _appid);

            // Append ID to the request string if it was specified

            if (ID != null)
                url += string.Format("&id={0}", ID);

            // Append name to the request string if it was specified

            if (name != null)
                url += string.Format("&name={0}", Uri.EscapeDataString(name));

            // Append email to the request string if it was specified

            if (email != null)
                url += string.Format("&email={0}", Uri.EscapeDataString(email));

            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            /// Start the API request of type GET with our parameters
            HttpResponseMessage response = await client.GetAsync(url);

            // Check if there was an error on the request
            // if error, create the api response to have the response message with the response code
            // if not error, content will be inside response message with the documents, erros or place response

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // As in GetListAsync, only the status code reaches the exception message. A
                // non-200 status such as 201 or 204 is also treated as an error.
                string apiBadResponseString = await response.Content.ReadAsStringAsync();
                Models.ApiResponse errorObject = new Models.ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // The payload is read as a generic ApiResponse envelope first. Its data is then
            // converted back to text and deserialized a second time into the concrete type.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // transform the data in type T object from the api to a string
            if (returnedMsg.data == null)
                throw new Exception("Documento no existe");

            // The null check above turns a missing record into the exception "Documento no existe"
            // instead of a NullReferenceException.
            var dataString = returnedMsg.data.ToString();

            // Trasnform string format of the list to an actual list of type T in the program
            Models.Customer doc = JsonConvert.DeserializeObject<Models.Customer>(dataString);

            // Name and email are escaped with Uri.EscapeDataString before being appended, as company
            // and role were in the constructor.
            return doc;
        }

        /// <summary>
        /// Inserts a document to the specified customer
        /// </summary>
        /// <param name="record">record of type T to be inserted</param>
        /// <returns>Guid that represents the document in the database</returns>
        public async Task<Guid> InsertAsync(Models.Customer record)

        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}Customers?company={1}&role={2}&appid={3}",
                _apiBase, _company, _role, _appid);
            
            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            // Serialize the object to insert into string format
            string jsonString = JsonConvert.SerializeObject(record);

            // Create the string content to send to the web api
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");

            /// Start the API request of type POST with our parameters
            HttpResponseMessage response = await client.PostAsync(url, content);
            
            // Check if there was an error on the request
            // if error, create the api response to have the response message with the response code
            // if not error, content will be inside response message with the documents, erros or place response

            if (response.StatusCode != HttpStatusCode.OK)
            {
                string apiBadResponseString = await response.Content.ReadAsStringAsync();
                Models.ApiResponse errorObject = new Models.ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // transform the data in type T object from the api to a Guid in string format
            var guidString = returnedMsg.data.ToString();

            // Trasnform string format to Guid
            Guid ID = Guid.Parse(guidString);

            // The data field must hold text that Guid.Parse accepts. Anything else throws a
            // FormatException after the record may already exist on the server.
            return ID;
        }

        /// <summary>
        /// Unlike the other methods, this one does not check the status code. An error response is
        /// judged only by the envelope's success flag, so a non-JSON error body surfaces as a
        /// deserialization exception.
        /// </summary>
        public async Task DeleteAsync(Guid ID)

        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}Customers/?company={1}&role={2}&appid={3}&id={4}",
                _apiBase, _company, _role, _appid, ID);

            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            /// Start the API request of type DELETE with our parameters
            HttpResponseMessage response = await client.DeleteAsync(url);

            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // If the envelope reports failure, its message becomes the exception text. Otherwise
            // the method completes without returning anything.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
        }
    }
}
