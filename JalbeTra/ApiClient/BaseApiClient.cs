/*
 * Provides the HTTP verbs shared by the authenticated API clients. Each public method first awaits
 * the subclass's GetSecuredRestClient, which supplies a RestClient that already carries the
 * authorization header, then builds a RestRequest and executes it. Subclasses set AuthString,
 * UserName and Password, and ApiConnection is the base address every client is built from. Results
 * are raw RestSharp responses, so callers check StatusCode and Data themselves.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace JalbeTra.ApiClient
{
    public abstract class BaseApiClient
    {
      
        /// <summary>
        /// Full value of the authorization header, scheme included; set by the subclass.
        /// </summary>
        protected string AuthString;

        
        protected string UserName = string.Empty;
        protected string Password = string.Empty;
        protected string ApiConnection = string.Empty;

        public BaseApiClient(string baseApiAddress)
        {
            this.ApiConnection = baseApiAddress;
        }

        /// <summary>
        /// Called at the start of every request, so authentication failures surface here, before
        /// anything is sent.
        /// </summary>
        protected abstract Task<RestClient> GetSecuredRestClient();

        public async Task<IRestResponse> ExcecutePost(string resource, object data)
        {
            var client = await this.GetSecuredRestClient();

            var request = new RestRequest(resource, Method.POST);
            // Serializes data as the JSON request body.
            request.AddJsonBody(data);
            return client.Execute(request);
        }

        public async Task<IRestResponse<T>> ExecutePost<T>(string resource, object data) where T : new()
        {
            var client = await this.GetSecuredRestClient();
            var request = new RestRequest(resource, Method.POST);
            request.AddJsonBody(data);
            return client.Execute<T>(request);
        }

        /// <summary>
        /// Sends form fields and files together in one multipart request; form and files must both
        /// be non-null, because their keys are enumerated directly.
        /// </summary>
        public async Task<IRestResponse> ExcecutePost(string resource, Dictionary<string, byte[]> files, System.Collections.Specialized.NameValueCollection form)
        {

            var client = await this.GetSecuredRestClient();

            var request = new RestRequest(resource, Method.POST);

            foreach (string key in form.AllKeys)
            {
                request.AddParameter(key, form[key]);
            }
            foreach (var key in files.Keys)
            {
                // Each dictionary key serves as both the form field name and the uploaded file
                // name.
                request.AddFile(key, files[key], key);
            }
            return client.Execute(request);


        }


        public async Task<IRestResponse> ExcecutePost(string resource, Dictionary<string, byte[]> files, object data)
        {
            var client = await this.GetSecuredRestClient();

            var request = new RestRequest(resource, Method.POST);
            request.AddJsonBody(data);
            foreach (var key in files.Keys)
            {

                request.AddFile(key, files[key], key);
            }
            return client.Execute(request);
        }

        public async Task<IRestResponse> ExcecutePut(string resource, Dictionary<string, byte[]> files, object data)
        {
            var client = await this.GetSecuredRestClient();
            var request = new RestRequest(resource, Method.PUT);
            request.AddJsonBody(data);
            foreach (var key in files.Keys)
            {
                // Unlike the POST variants, null or empty byte arrays are skipped instead of
                // attached.
                if (files[key] != null && files[key].Length > 0)
                {
                    request.AddFile(key, files[key], key);
                }
            }

            return client.Execute(request);
        }



        /// <summary>
        /// Each segment replaces a {key} placeholder in resource, e.g. "api/items/{id}" with id=5
        /// requests "api/items/5"; null means no substitution.
        /// </summary>
        public async Task<IRestResponse> ExecuteGet(string resource, IDictionary<string, string> urlSegments)
        {
            var client = await this.GetSecuredRestClient();

            var request = new RestRequest(resource, Method.GET);
            if (urlSegments != null)
            {
                urlSegments.Keys.ToList().ForEach(k =>
                {
                    request.AddUrlSegment(k, urlSegments[k]);
                });
            }

            return client.Execute(request);
        }

        /// <summary>
        /// T needs a parameterless constructor so RestSharp can deserialize the body into Data.
        /// </summary>
        public async Task<IRestResponse<T>> ExecuteGet<T>(string resource, IDictionary<string, string> urlSegments = null) where T : new()
        {
            var client = await this.GetSecuredRestClient();

            var request = new RestRequest(resource, Method.GET);
            if (urlSegments != null)
            {
                urlSegments.Keys.ToList().ForEach(k =>
                {
                    request.AddUrlSegment(k, urlSegments[k]);
                });
            }

            return client.Execute<T>(request);
        }
    }
}
