/*
 * Wraps every remote call the customer app makes behind async methods that share one HttpClient.
 * Some calls go to its own backend, for accounts, trips, billing, profile, stations, areas,
 * pricing and settings. Others go to external geocoding, autocomplete and routing services. A
 * backend method serializes a request object to JSON (or sends a GET), awaits the reply, parses
 * the body into ApiResult or a specific response model, and copies the error code, message and
 * payload into a fresh OperationResult, which it returns instead of throwing. Map-service methods
 * return their parsed model, or an empty default object, when a call fails. Every address and key
 * is read from GlobalParameter.Instance.ApiRoute at the moment of the call, and
 * RegisterClientToken sets the bearer header that later calls carry.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model;
using Newtonsoft.Json;
using TORTATEC.CustomerApp.Utilities;
using System.Net.Http.Headers;
using TORTATEC.CustomerApp.Model.API.OSRMAPI;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms.GoogleMaps;
using System.Linq;
using TORTATEC.CustomerApp.Resources;
using System.Net;
using TORTATEC.CustomerApp.Model.API.GoogleAPI;
using System.Globalization;

namespace TORTATEC.CustomerApp.Services
{
    /// <summary>
    /// Each instance owns one HttpClient and sends every request through it, so a header set on
    /// that client applies to every request the instance makes afterwards, whichever service it
    /// targets.
    /// </summary>
    public class RestService
    {
        /// <summary>
        /// Created once in the constructor and reused by every method; the authorization header
        /// lives on its defaults rather than on individual requests.
        /// </summary>
        private HttpClient _client;

        /// <summary>
        /// Holds no other state, so an instance is ready to use as soon as it is built; only
        /// authorization depends on a later call.
        /// </summary>
        public RestService()
		{
            // The handler is a plain HttpClientHandler with its default cookie, redirect and
            // decompression behaviour.
            _client = new HttpClient(new HttpClientHandler());
        }

        /// <summary>
        /// Stores the token as the client's default Authorization header and replaces any earlier
        /// one. Requests sent before this call carry no token. The backend methods that check the
        /// status turn a 403 reply into UnauthorizedError.
        /// </summary>
        public void RegisterClientToken(string token)
        {
            // A default header travels with every later request from this instance, including
            // those sent to the map-service URIs built further down, until it is replaced.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        //API about user information
        public async Task<OperationResult> Login(ApiLogin apiLogin)
        {
            // Posts the login model as JSON. On success the whole body is parsed back into an
            // ApiLogin and returned in DataSample, with Error forced to NoError. On failure the
            // server's ErrorCode and MessageReason are copied. Nothing here changes the client's
            // headers.
            OperationResult operationResult = new OperationResult();
            try
            {
                // Formatting.Indented only adds whitespace and line breaks to the JSON; the fields
                // the server receives are the same as with compact output.
                string strcontent = JsonConvert.SerializeObject(apiLogin, Formatting.Indented);
                // The Uri constructor throws on a null, relative or malformed address; that
                // exception is caught below and reported as ConnectionError.
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.LoginApi);
                HttpContent httpContent = new StringContent(strcontent);
                // StringContent starts out as text/plain, so the media type is replaced to mark
                // the body as JSON. The charset parameter StringContent added is dropped with it.
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                // Network failures, DNS errors and timeouts throw at this await and reach the
                // catch block; any HTTP status, even an error status, comes back as a response.
                response = await _client.PostAsync(uri, httpContent);
                // IsSuccessStatusCode is true only for status codes 200 through 299.
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // The success body is the login model itself, not an ApiResult wrapper, so it
                    // is returned typed as ApiLogin.
                    operationResult.DataSample = JsonConvert.DeserializeObject<ApiLogin>(result);
                    operationResult.Error = ErrorCode.NoError;
                }
                else
                {
                    // On failure the body is read as ApiResult and the text is taken from
                    // MessageReason. An empty body makes DeserializeObject return null, the
                    // property access then throws, and the catch reports ConnectionError with that
                    // exception's text.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.MessageReason;
                }
            }
            catch (Exception ex)
            {
                // Every exception raised in the try ends up here: a bad URI, a network failure, or
                // a body that is empty or not JSON. The caller always gets an OperationResult with
                // ConnectionError and the exception's message, never a thrown error.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            // Reached on every path, so callers always receive a populated result object.
            return operationResult;
        }

        /// <summary>
        /// Posts the registration model. The reply is read as ApiResult whatever the status, so
        /// callers tell success from failure only by the server's ErrorCode and Message.
        /// </summary>
        public async Task<OperationResult> Register(ApiRequestRegister apiRegister)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // The whole ApiRequestRegister is serialized as Newtonsoft writes it; no fields
                // are filtered here.
                string strcontent = JsonConvert.SerializeObject(apiRegister, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.RegisterApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // A 2xx status does not mean NoError: the server's own ErrorCode is passed
                    // through unchanged.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // Parsed exactly like the success branch. This method has no special case for
                    // 403 and no fallback for an empty body, which would throw and end in the
                    // catch.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
            }
            catch (Exception ex)
            {
                // Failures of the transport or of parsing come back as ConnectionError with the
                // exception text.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Sends the registration OTP confirmation to ConfirmRegisterOTPApi. The reply is handled
        /// as in Register: ErrorCode and Message come from ApiResult on both 2xx and error
        /// statuses.
        /// </summary>
        public async Task<OperationResult> RequestConfirmRegisterOTP(ApiRequestConfirmRegisterOTP apiRequestConfirmRegisterOTP)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // The request object is serialized whole; the OTP and whatever identifies the
                // account travel in the JSON body.
                string strcontent = JsonConvert.SerializeObject(apiRequestConfirmRegisterOTP, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.ConfirmRegisterOTPApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // The caller learns whether the OTP was accepted only from the copied
                    // ErrorCode; DataSample is left unset.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // Same parsing as the success branch, with no status-specific handling.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
            }
            catch (Exception ex)
            {
                // A timeout or a reply that cannot be parsed is reported here as ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Starts password recovery by posting the request model to ForgotPasswordApi. Reply
        /// handling is the same as in the other account calls: ErrorCode and Message are copied
        /// from ApiResult, and no payload is returned.
        /// </summary>
        public async Task<OperationResult> ForgotPassword(ApiRequestForgotPassword apiForgotPassword)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                string strcontent = JsonConvert.SerializeObject(apiForgotPassword, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.ForgotPasswordApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // Only the code and the text are kept; any Data in the reply is discarded.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // Error statuses are parsed the same way, so a 4xx or 5xx reply with a JSON
                    // ApiResult body looks to the caller just like a 2xx reply with the same
                    // fields.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError with their message.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Confirms the OTP of the password-recovery flow at ConfirmForgotPasswordOTPApi. It
        /// returns only ErrorCode and Message and keeps no state from ForgotPassword, so whatever
        /// links the two steps must be in the request model.
        /// </summary>
        public async Task<OperationResult> ConfirmForgotPasswordOTP(ApiRequestConfirmForgotPasswordOTP apiConfirmForgotPasswordOTP)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                string strcontent = JsonConvert.SerializeObject(apiConfirmForgotPasswordOTP, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.ConfirmForgotPasswordOTPApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // The server's ErrorCode decides whether the caller may go on to the next
                    // step.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // Same handling as success; an empty error body throws and is caught below.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
            }
            catch (Exception ex)
            {
                // Connection or parse problems are reported as ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Posts the new password model to CreatePasswordApi and returns the server's ErrorCode and
        /// Message on any status.
        /// </summary>
        public async Task<OperationResult> CreatePassword(ApiRequestCreatePassword apiCreatePassword)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                string strcontent = JsonConvert.SerializeObject(apiCreatePassword, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.CreatePasswordApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // No payload is returned; only the code and the text reach the caller.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // Failure replies go through the same ApiResult parsing.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError with the exception text.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Changes the password through ChangePasswordWithoutOTPApi with a single request, sending
        /// the whole ApiPassword. The user is identified only by what the model and the client's
        /// default headers carry.
        /// </summary>
        public async Task<OperationResult> ChangePasswordWithoutOTP(ApiPassword apiPassword)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                string strcontent = JsonConvert.SerializeObject(apiPassword, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.ChangePasswordWithoutOTPApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // ErrorCode and Message are copied as the server sent them.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // The failure path is parsed identically; this method has no special case for
                    // 403.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
            }
            catch (Exception ex)
            {
                // Any exception is turned into ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Posts the password as the anonymous object {"Password": ...} to DeleteMeApi; the JSON
        /// property name comes from the anonymous member's name. The account concerned is
        /// identified by the client's default Authorization header.
        /// </summary>
        public async Task<OperationResult> DeleteMe(string password)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // An anonymous type is used instead of a model class, so renaming the member
                // changes the JSON key the server receives.
                string strcontent = JsonConvert.SerializeObject(new
                {
                    Password = password
                }, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.DeleteMeApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // The outcome is reported only through ErrorCode and Message. Nothing on this
                    // client, such as the stored token, is changed here.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // Error replies are parsed the same way as success.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported as ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// GETs MyScoreApi and returns the ApiResult's Data untyped in DataSample. This is the
        /// first method with the fuller failure handling used by most calls below: 403 is mapped to
        /// a localized not-logged-in message, and an empty error body falls back to a message built
        /// from the status.
        /// </summary>
        public async Task<OperationResult> MyScore()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.MyScoreApi);
                HttpResponseMessage response = null;
                // A GET has no body; apart from the URI, only the client's default headers, such
                // as the bearer token, go with it.
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                    // Data is passed on as Newtonsoft produced it for ApiResult's Data member;
                    // callers convert it to the shape they expect.
                    operationResult.DataSample = apiResult.Data;
                }
                else
                {
                    // Only 403 Forbidden gets this mapping. Every other error status, 401
                    // included, goes through the generic branch below.
                    if(response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // An empty error body deserializes to null, which selects the fallback
                        // instead of throwing. A body that is not JSON still throws and ends in
                        // the catch.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if(apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            // Joins two localized strings with the status enum's name. A 500 reply
                            // therefore ends in ": InternalServerError" and a 404 reply in ":
                            // NotFound"; a code with no enum name appears as its number.
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Network and parse exceptions become ConnectionError with the exception message.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Posts a booking request built from ApiBookingTripModel to BookingTripApi. The result's
        /// DataSample holds either the reply's Data or its Oid, whichever the server filled.
        /// </summary>
        public async Task<OperationResult> BookingTrip(ApiBookingTripModel apiCreateTrip)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // The whole booking model is sent as JSON; any validation of its fields happens on
                // the server side.
                string strcontent = JsonConvert.SerializeObject(apiCreateTrip, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.BookingTripApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    // On success the text comes from MessageReason, while the error branch below
                    // reads Message, so the two paths can fill Message from different fields.
                    operationResult.Message = apiResult.MessageReason;
                    // Data takes priority. If the reply has Data null but carries an Oid,
                    // DataSample gets the Oid, so callers check the type of DataSample before
                    // using it.
                    if (apiResult.Data != null)
                    {
                        operationResult.DataSample = apiResult.Data;
                    }
                    else
                    {
                        operationResult.DataSample = apiResult.Oid;
                    }
                }
                else
                {
                    // An expired or missing token on booking is reported as UnauthorizedError
                    // rather than parsed from the body.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Any other error status goes through ApiResult, with the status-name
                        // fallback for an empty body.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a malformed success body, are reported as ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }

            return operationResult;
        }

        /// <summary>
        /// GETs GetCurrentTripInforApi with no parameters, so the trip is selected by the client's
        /// default headers. Data is returned untyped in DataSample along with ErrorCode and
        /// Message.
        /// </summary>
        public async Task<OperationResult> GetCurrentTripInfor()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetCurrentTripInforApi);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The server's ErrorCode is passed through, so a 2xx reply can still carry an
                    // error code, for example when there is no current trip.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                    operationResult.DataSample = apiResult.Data;
                }
                else
                {
                    // A 403 is turned into UnauthorizedError with the localized login text.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other error statuses are parsed as ApiResult, falling back to the status
                        // name when the body is empty.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions end here as ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// The trip id replaces the {0} placeholder of GetTripInforApi through string.Format; it is
        /// inserted as given, without URI escaping.
        /// </summary>
        public async Task<OperationResult> GetTripInfor(string tripOid)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // A route string with no {0} ignores the id; one with a higher index such as {1}
                // makes string.Format throw a FormatException, which is reported as
                // ConnectionError.
                var uri = new Uri(String.Format(GlobalParameter.Instance.ApiRoute.GetTripInforApi, tripOid));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The raw JSON text is returned instead of a parsed model, and Error is forced
                    // to NoError without looking at any error field in the body; callers parse the
                    // string themselves.
                    string jsonStr = response.Content.ReadAsStringAsync().Result;
                    operationResult.Error = ErrorCode.NoError;
                    operationResult.DataSample = jsonStr;
                }
                else
                {
                    // Forbidden is handled separately before any attempt to read the body.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures use ApiResult, or the status-name message when the body
                        // is empty.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported as ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Cancels a trip by posting {"TripOid": ..., "Reason": ...} to the CancelCurrentTrip
        /// route; the trip is chosen by the id in the body, not by the URI.
        /// </summary>
        public async Task<OperationResult> CancelTrip(Guid tripOid, string reason)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // Guid.ToString() with no format gives the hyphenated "D" form of 32 hex digits,
                // which is the text sent as TripOid.
                string strcontent = JsonConvert.SerializeObject(new
                {
                    TripOid = tripOid.ToString(),
                    Reason = reason
                }, Formatting.Indented);
                // The route is the same for every trip because the id travels in the body.
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.CancelCurrentTrip);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // Only ErrorCode and Message are returned; the caller learns whether the
                    // cancellation succeeded from ErrorCode.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // A 403 reply becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other error statuses are parsed as ApiResult, with the status-name
                        // fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }

            return operationResult;
        }

        /// <summary>
        /// Posts the trip id, with a fixed reason text, to the GetBillInfor route. The reply is
        /// parsed once to read its error fields, and the raw JSON string is handed back for the
        /// caller to parse in full.
        /// </summary>
        public async Task<OperationResult> GetTripBilling(string tripOid)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // TripOid is the caller's string as given, while Reason is a constant text that
                // does not depend on the input.
                string strcontent = JsonConvert.SerializeObject(new
                {
                    TripOid = tripOid,
                    Reason = "Lấy hóa đơn"
                }, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetBillInfor);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // The typed billing wrapper supplies only ErrorCode and Message here. A null
                    // result, from an empty body, throws on the next line and is reported as
                    // ConnectionError.
                    BillingInfoSalesOrderModelApiResultModel apiResult = JsonConvert.DeserializeObject<BillingInfoSalesOrderModelApiResultModel>(result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                    // DataSample gets the unparsed JSON string, not the parsed model, so the
                    // caller deserializes it again into whatever type it needs.
                    operationResult.DataSample = result;
                }
                else
                {
                    // Forbidden gets the localized not-logged-in message.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures are parsed as ApiResult, with the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// GETs ProfileApi and parses the success body directly as ApiProfile, with no ApiResult
        /// wrapper. Error is forced to NoError in that case.
        /// </summary>
        public async Task<OperationResult> Profile()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.ProfileApi);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The body is expected to be the profile object itself; an empty body yields a
                    // null DataSample that is still reported as NoError.
                    ApiProfile result = JsonConvert.DeserializeObject<ApiProfile>(response.Content.ReadAsStringAsync().Result);
                    operationResult.DataSample = result;
                    operationResult.Error = ErrorCode.NoError;
                }
                else
                {
                    // A 403 reply becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other error statuses use ApiResult, or the status-name fallback for an
                        // empty body.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Sends the ApiProfile, as Newtonsoft serializes it, to UpdateProfileApi and returns the
        /// server's ErrorCode and Message; no updated profile is returned.
        /// </summary>
        public async Task<OperationResult> UpdateProfile(ApiProfile apiProfile)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // Every member Newtonsoft includes for ApiProfile is sent, so the server receives
                // the full object rather than only the changed fields.
                string strcontent = JsonConvert.SerializeObject(apiProfile, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.UpdateProfileApi);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // The outcome is carried only by ErrorCode and Message.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // Forbidden is mapped to the localized not-logged-in text.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures are parsed as ApiResult, with the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }

            return operationResult;
        }

        /// <summary>
        /// Uploads an image file from the local path as multipart form data to
        /// UploadAvatarProfileApi. The whole ApiResult is returned in DataSample so callers can
        /// read any field of the reply.
        /// </summary>
        public async Task<OperationResult> UploadAvatarProfile(string imagePath, string imageName)
        {
            OperationResult operationResult = new OperationResult();
            try
            {

                // The URI is built before the file is read, so a bad address fails before any disk
                // access.
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.UploadAvatarProfileApi);
                // Reads the whole file into memory. A missing or unreadable path throws here,
                // before any request is sent, and comes back as ConnectionError with the file
                // error's message.
                byte[] imageData = File.ReadAllBytes(imagePath);

                // MultipartFormDataContent picks its own boundary and puts it in the request's
                // Content-Type header, so no content type is set by hand here.
                var formContent = new MultipartFormDataContent();

                var imageContent = new ByteArrayContent(imageData);
                // The form field is named "File" and carries imageName as its filename; no media
                // type is set on the part, so the image is sent as raw bytes with only that name
                // to describe it.
                formContent.Add(imageContent, "File", imageName);

                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, formContent);
                if (response.IsSuccessStatusCode)
                {
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                    // DataSample is the parsed ApiResult object itself, not just its Data.
                    operationResult.DataSample = apiResult;
                }
                else
                {
                    // A 403 becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures use ApiResult, or the status-name message when the body
                        // is empty.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // File, network and parse exceptions all end here as ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Posts a FindTripModel with only RunningTime set to FindAllTripInDate. The reply is
        /// parsed into RouteTripApiModel, and Error is forced to NoError.
        /// </summary>
        public async Task<OperationResult> GetRoutesByDate(DateTime date)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // Newtonsoft writes the DateTime as ISO 8601 text by default. A Utc value gets a
                // trailing "Z", a Local value gets its offset, and an Unspecified value gets no
                // zone, so the Kind of the caller's date changes what the server receives.
                string strcontent = JsonConvert.SerializeObject(new FindTripModel
                {
                    RunningTime = date
                }, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.FindAllTripInDate);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // The success body is parsed straight into the route model; any error field
                    // inside it is not checked here.
                    RouteTripApiModel apiResult = JsonConvert.DeserializeObject<RouteTripApiModel>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = ErrorCode.NoError;
                    operationResult.DataSample = apiResult;
                }
                else
                {
                    // Forbidden gets the localized not-logged-in message.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures are parsed as ApiResult, with the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Fills the {0} placeholder of GetRouteInforByOid with the route Guid in hyphenated form.
        /// The reply is parsed into RouteInforApiModel with Error forced to NoError.
        /// </summary>
        public async Task<OperationResult> GetRouteByOid(Guid Oid)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // A Guid's text uses only hex digits and hyphens, so putting it into the URI
                // without escaping yields a valid path segment.
                var uri = new Uri(String.Format(GlobalParameter.Instance.ApiRoute.GetRouteInforByOid, Oid.ToString()));

                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The body is the route model itself; an empty body leaves DataSample null
                    // while still reporting NoError.
                    RouteInforApiModel result = JsonConvert.DeserializeObject<RouteInforApiModel>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = ErrorCode.NoError;
                    operationResult.DataSample = result;
                }
                else
                {
                    // A 403 becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures are parsed as ApiResult, with the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Posts a coordinate pair to FindNearbyStations and returns the typed station-list wrapper
        /// as DataSample, with its ErrorCode and Message copied out.
        /// </summary>
        public async Task<OperationResult> GetNearbyStations(double latitude, double longitude)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // Serialized without Formatting.Indented, so the JSON is compact. Newtonsoft
                // writes doubles with a '.' decimal point whatever the device culture, so 10.762
                // is sent as 10.762 even under a comma-decimal locale.
                string strcontent = JsonConvert.SerializeObject(new
                {
                    Latitude = latitude,
                    Longitude = longitude
                });
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.FindNearbyStations);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // The typed wrapper is returned whole, so callers read the station list from
                    // it directly rather than from an untyped Data member.
                    NearlyStationModelListApiResultModel apiResult = JsonConvert.DeserializeObject<NearlyStationModelListApiResultModel>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                    operationResult.DataSample = apiResult;
                }
                else
                {
                    // Forbidden gets the localized not-logged-in message.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other error statuses use ApiResult, or the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }

            return operationResult;
        }

        /// <summary>
        /// Posts the given real-time connection id, with a fixed message text, to
        /// UpdateConnectionID so the server can link it to the user named by the bearer header.
        /// Only ErrorCode and a message come back.
        /// </summary>
        public async Task<OperationResult> UpdateSignalRConnectionID(string connectionID)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // The content type is set on the next line, after the content is built;
                // StringContent is created without a media type here and so starts as text/plain.
                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(new
                {
                    ConnectionID = connectionID,
                    Message = "Cập nhật ConnectionId cho user"
                }));
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.UpdateConnectionID);
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    // On success the message comes from MessageReason; the error branch below
                    // reads Message instead.
                    operationResult.Message = apiResult.MessageReason;
                }
                else
                {
                    // A 403 becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures use ApiResult, with the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Posts a body holding only a fixed Message text to HistorySalesOrders. The only per-user
        /// value the request carries is the client's default Authorization header. The result holds
        /// Data, or Oid when Data is absent.
        /// </summary>
        public async Task<OperationResult> HistorySalesOrders()
        {
            // The anonymous object is built before the try block, so it exists even if the URI
            // below is invalid.
            var postData = new
            {
                Message = "Lấy lịch sử đơn hàng"
            };

            OperationResult operationResult = new OperationResult();
            try
            {
                string strcontent = JsonConvert.SerializeObject(postData, Formatting.Indented);
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.HistorySalesOrders);
                HttpContent httpContent = new StringContent(strcontent);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = null;
                response = await _client.PostAsync(uri, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                    // Data takes priority; when it is null the Oid is returned instead, so
                    // DataSample's type depends on which field the server filled.
                    if (apiResult.Data != null)
                    {
                        operationResult.DataSample = apiResult.Data;
                    }
                    else
                    {
                        operationResult.DataSample = apiResult.Oid;
                    }
                }
                else
                {
                    // Forbidden is handled before the body is read.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures use ApiResult, or the status-name message when the body
                        // is empty.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }

            return operationResult;
        }

        /// <summary>
        /// Fills the DirectionApi template's {0}, {1} and {2} with place1, place2 and GoogleApiKey,
        /// then parses the reply into GoogleDirectionClass. It returns an empty default object when
        /// the status is not 2xx or when anything throws.
        /// </summary>
        public async Task<GoogleDirectionClass> GetDirection(string place1, string place2)
        {
            // The method starts with an empty object rather than null, so a failed call returns
            // that object; callers can tell failure from an empty answer only by inspecting its
            // fields.
            GoogleDirectionClass directions = new GoogleDirectionClass();
            try
            {
                // place1 and place2 are inserted as given, so the caller passes them in the form
                // the template expects.
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.DirectionApi, place1, place2, GlobalParameter.Instance.ApiRoute.GoogleApiKey));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                // A non-success status is neither parsed nor reported; the empty default is
                // returned.
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // The whole body is parsed; any status field it holds is not checked here.
                    directions = JsonConvert.DeserializeObject<GoogleDirectionClass>(result);
                }
            }
            catch (Exception ex)
            {

            }
            // Returns either the parsed reply or the empty default. The exception in the catch
            // above is discarded, so no error detail reaches the caller.
            return directions;
        }

        /// <summary>
        /// Reverse geocoding: the two doubles and GoogleApiKey fill {0}, {1} and {2} of
        /// GeocodeFromPositionApi. The reply is parsed into GoogleGeocodeClass, with an empty
        /// default returned on any failure.
        /// </summary>
        public async Task<GoogleGeocodeClass> GetGeocodeFromPosition(double lati, double longi)
        {
            GoogleGeocodeClass geocode = new GoogleGeocodeClass();
            try
            {
                // The doubles are handed to string.Format as numbers, so the template's
                // placeholders decide how they are written.
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.GeocodeFromPositionApi, lati, longi, GlobalParameter.Instance.ApiRoute.GoogleApiKey));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // Parsed as a whole; the caller reads the results and status from the returned
                    // object.
                    geocode = JsonConvert.DeserializeObject<GoogleGeocodeClass>(result);
                }
            }
            catch (Exception ex)
            {

            }
            // The empty default comes back when the status is not 2xx or when any step throws.
            return geocode;
        }

        /// <summary>
        /// Forward geocoding of free text. The address is URI-escaped before it fills {0}, and
        /// GoogleApiKey fills {1}. The reply is parsed into GoogleGeocodeClass, with an empty
        /// default on failure.
        /// </summary>
        public async Task<GoogleGeocodeClass> GetGeocodeFromAddress(string address)
        {
            GoogleGeocodeClass geocode = new GoogleGeocodeClass();
            try
            {
                // EscapeDataString percent-encodes spaces and reserved characters, so "12 Le Loi"
                // becomes "12%20Le%20Loi"; a null address throws here and is swallowed by the
                // catch.
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.GeocodeFromAddressApi, Uri.EscapeDataString(address), GlobalParameter.Instance.ApiRoute.GoogleApiKey));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // The full geocode reply is returned; nothing here checks whether it contains
                    // any results.
                    geocode = JsonConvert.DeserializeObject<GoogleGeocodeClass>(result);
                }
            }
            catch (Exception ex)
            {

            }
            // The empty default is returned on a non-2xx status or on any exception.
            return geocode;
        }

        /// <summary>
        /// Sends the user's partial input, URI-escaped, to AutocompletePlacesApi with GoogleApiKey
        /// as {1} and returns the parsed suggestions. It returns an empty default object on
        /// failure.
        /// </summary>
        public async Task<GooglePlacesAutocompleteClass> AutoCompletePlaces(string input)
        {
            GooglePlacesAutocompleteClass places = new GooglePlacesAutocompleteClass();
            try
            {
                // Escaping keeps characters such as '&' or '#' in the input from cutting off or
                // splitting the query string.
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.AutocompletePlacesApi, Uri.EscapeDataString(input), GlobalParameter.Instance.ApiRoute.GoogleApiKey));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // The suggestions object is returned whole for the caller to list.
                    places = JsonConvert.DeserializeObject<GooglePlacesAutocompleteClass>(result);
                }
            }
            catch (Exception ex)
            {

            }
            // The empty default is returned when the call fails for any reason.
            return places;
        }

        /// <summary>
        /// Asks the OSRMDirectionApi route for a path between two positions and returns the first
        /// route's geometry in DataSample. It sets CantCalculateRoute when the service's code is
        /// not "Ok".
        /// </summary>
        public async Task<OperationResult> GetRouteDirection(Position p1, Position p2)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // Coordinates are written as longitude first, then latitude. The en-US culture
                // forces '.' as the decimal mark: for latitude 10.77 and longitude 106.70 the
                // result is "106.7,10.77", while under a comma-decimal culture it would be
                // "106,7,10,77" and the pair could not be split.
                string start = p1.Longitude.ToString(new CultureInfo("en-US")) + "," + p1.Latitude.ToString(new CultureInfo("en-US"));
                string end = p2.Longitude.ToString(new CultureInfo("en-US")) + "," + p2.Latitude.ToString(new CultureInfo("en-US"));
                // start fills {0} and end fills {1}; unlike the VietMap route call, no key is
                // added.
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.OSRMDirectionApi, start, end));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                // A non-2xx status leaves the result exactly as constructed, with no Error or
                // Message set here.
                if (response.IsSuccessStatusCode)
                {
                    ApiRouteObject directions = JsonConvert.DeserializeObject<ApiRouteObject>(response.Content.ReadAsStringAsync().Result);
                    // The comparison is ordinal and case-sensitive, so only the exact text "Ok"
                    // counts as success.
                    if (directions.code == "Ok")
                    {
                        // Only the first route's geometry is returned, and Error is not assigned
                        // on this path, so it keeps whatever value OperationResult starts with.
                        operationResult.DataSample = directions.routes[0].geometry;
                    }
                    else
                    {
                        // Any other service code, such as a no-route answer, is reported as
                        // CantCalculateRoute without a message.
                        operationResult.Error = ErrorCode.CantCalculateRoute;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to build the URI, send the request or parse the body is reported as
                // ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Routing through VietMapRouteDirectionApi: the key fills {0}, the start point {1} and the
        /// end point {2}. On success the first path's points go into DataSample with NoError.
        /// </summary>
        public async Task<OperationResult> GetVietMapRouteDirection(Position p1, Position p2)
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                // Here the order is latitude first, then longitude, the reverse of
                // GetRouteDirection. The same position (10.77, 106.70) gives "10.77,106.7", with
                // en-US keeping '.' as the decimal mark.
                string start = p1.Latitude.ToString(new CultureInfo("en-US")) + "," + p1.Longitude.ToString(new CultureInfo("en-US"));
                string end = p2.Latitude.ToString(new CultureInfo("en-US")) + "," + p2.Longitude.ToString(new CultureInfo("en-US"));
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.VietMapRouteDirectionApi, GlobalParameter.Instance.ApiRoute.VietMapApiKey, start, end));
                HttpResponseMessage response = null;
                // A non-2xx reply leaves the result as constructed, just as in the OSRM variant.
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    ApiVietmapRouteObject directions = JsonConvert.DeserializeObject<ApiVietmapRouteObject>(response.Content.ReadAsStringAsync().Result);
                    // Success here is the uppercase "OK", compared case-sensitively, which differs
                    // from the "Ok" checked in GetRouteDirection.
                    if (directions.code == "OK")
                    {
                        // Only the first path's points are returned, and Error is set to NoError
                        // explicitly.
                        operationResult.DataSample = directions.paths[0].points;
                        operationResult.Error = ErrorCode.NoError;
                    }
                    else
                    {
                        // Any other code is reported as CantCalculateRoute with no message.
                        operationResult.Error = ErrorCode.CantCalculateRoute;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including parse errors, become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Sends escaped text to VietMapAutoCompleteApi, with the key as {0} and the input as {1},
        /// and returns the suggestions as a list. The list is empty when the status is not 2xx or
        /// when anything throws.
        /// </summary>
        public async Task<List<ApiVietMapAutoCompleteClass>> VietMapAutoCompletePlaces(string input)
        {
            List<ApiVietMapAutoCompleteClass> places = new List<ApiVietMapAutoCompleteClass>();
            try
            {
                // The key is placed before the text here, the opposite of the Google autocomplete
                // template, so the two templates are not interchangeable.
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.VietMapAutoCompleteApi, GlobalParameter.Instance.ApiRoute.VietMapApiKey, Uri.EscapeDataString(input)));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // A body of literal null makes DeserializeObject return null, which replaces
                    // the empty list and is returned as null.
                    places = JsonConvert.DeserializeObject<List<ApiVietMapAutoCompleteClass>>(result);
                }
            }
            catch (Exception ex)
            {

            }
            // Callers get the parsed list or the empty one; exception details are dropped.
            return places;
        }

        /// <summary>
        /// Resolves free text to one detailed place in two requests. It first searches
        /// VietMapGeocodeApi, then looks up the first hit's ref_id in VietMapPlaceApi. An empty
        /// object is returned when either step fails or finds nothing.
        /// </summary>
        public async Task<ApiVietMapAutoCompleteClass> VietMapGeocodePlace(string text)
        {
            // Holds the search hits between the two requests; only the first one is used.
            List<ApiVietMapAutoCompleteClass> places = new List<ApiVietMapAutoCompleteClass>();

            // This empty object is the return value whenever the second lookup does not produce a
            // parsed place.
            ApiVietMapAutoCompleteClass place = new ApiVietMapAutoCompleteClass();
            try
            {
                // The key fills {0} and the escaped text fills {1}.
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.VietMapGeocodeApi, GlobalParameter.Instance.ApiRoute.VietMapApiKey, Uri.EscapeDataString(text)));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    places = JsonConvert.DeserializeObject<List<ApiVietMapAutoCompleteClass>>(result);
                    // An empty or null hit list skips the second request, and the empty default
                    // place is returned.
                    if (places != null && places.Count > 0)
                    {
                        // The first hit's ref_id fills the second placeholder of VietMapPlaceApi
                        // without escaping, and the key fills the first.
                        uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.VietMapPlaceApi, GlobalParameter.Instance.ApiRoute.VietMapApiKey, places[0].ref_id));
                        response = null;
                        response = await _client.GetAsync(uri);
                        // A non-2xx detail reply keeps the empty default, even though the search
                        // step found a hit.
                        if (response.IsSuccessStatusCode)
                        {
                            result = response.Content.ReadAsStringAsync().Result;
                            // The detail reply is parsed into the same class as the search hits,
                            // so fields the search did not fill may be set here.
                            place = JsonConvert.DeserializeObject<ApiVietMapAutoCompleteClass>(result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            // Returns the detailed place or the empty default; exceptions from either request are
            // discarded.
            return place;
        }

        /// <summary>
        /// Reverse lookup from coordinates passed as text. Commas are first turned into dots so
        /// that values formatted under a comma-decimal culture still work. It returns the first
        /// match, or null when the service returns no matches.
        /// </summary>
        public async Task<ApiVietMapAutoCompleteClass> VietMapReverse(string lat, string lng)
        {
            // "10,7769" becomes "10.7769". The replacement runs before the try block, so a null
            // lat or lng throws to the caller rather than being swallowed.
            lat = lat.Replace(',', '.');
            lng = lng.Replace(',', '.');

            List<ApiVietMapAutoCompleteClass> places = new List<ApiVietMapAutoCompleteClass>();
            try
            {
                // The key fills {0}, the latitude {1} and the longitude {2}; the values are
                // inserted unescaped.
                var uri = new Uri(string.Format(GlobalParameter.Instance.ApiRoute.VietMapReverseApi, GlobalParameter.Instance.ApiRoute.VietMapApiKey, lat, lng));
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // Any list the service returns replaces the initial empty one.
                    places = JsonConvert.DeserializeObject<List<ApiVietMapAutoCompleteClass>>(result);
                }
            }
            catch (Exception ex)
            {

            }
            // FirstOrDefault gives the first match, or null when the list is empty, for example
            // after a failed request.
            return places.FirstOrDefault();
        }

        /// <summary>
        /// GETs GetPolygonArea and returns Data untyped with ErrorCode and Message, using the
        /// standard 403 and empty-body handling.
        /// </summary>
        public async Task<OperationResult> GetPolygonArea()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetPolygonArea);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // Data is passed through as parsed into ApiResult; callers convert it to their
                    // area type.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                    operationResult.DataSample = apiResult.Data;
                }
                else
                {
                    // A 403 becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures use ApiResult, or the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// Same shape as GetPolygonArea but reads GetMultiplePolygonArea; Data again comes back
        /// untyped for the caller to convert.
        /// </summary>
        public async Task<OperationResult> GetMultiplePolygonArea()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetMultiplePolygonArea);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // ErrorCode and Message are taken from the server; Data is passed on
                    // unchanged.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                    operationResult.DataSample = apiResult.Data;
                }
                else
                {
                    // Forbidden gets the localized not-logged-in message.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other error statuses use ApiResult, with the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// GETs GetSettingInfo and parses the success body directly into ResponseSettingInfo,
        /// returned in DataSample with Error forced to NoError.
        /// </summary>
        public async Task<OperationResult> GetSettingInfo()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetSettingInfo);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // Any error code inside ResponseSettingInfo is not examined here; the caller
                    // checks it if needed.
                    ResponseSettingInfo apiResult = JsonConvert.DeserializeObject<ResponseSettingInfo>(response.Content.ReadAsStringAsync().Result);
                    operationResult.DataSample = apiResult;
                    operationResult.Error = ErrorCode.NoError;
                }
                else
                {
                    // A 403 becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures use ApiResult, or the status-name message when the body
                        // is empty.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// GETs GetPricePolicyByTime and returns the parsed ResponsePricePolicyByTimeModel with
        /// Error forced to NoError.
        /// </summary>
        public async Task<OperationResult> GetPricePolicyByTime()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetPricePolicyByTime);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The typed model itself is placed in DataSample; callers cast it back to
                    // ResponsePricePolicyByTimeModel.
                    ResponsePricePolicyByTimeModel apiResult = JsonConvert.DeserializeObject<ResponsePricePolicyByTimeModel>(response.Content.ReadAsStringAsync().Result);
                    operationResult.DataSample = apiResult;
                    operationResult.Error = ErrorCode.NoError;
                }
                else
                {
                    // Forbidden gets the localized not-logged-in message.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other error statuses use ApiResult, with the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// GETs GetPricePolicyByStopStation. The reply is parsed into the same
        /// ResponsePricePolicyByTimeModel used by the by-time call, so callers cast DataSample to
        /// that type here too.
        /// </summary>
        public async Task<OperationResult> GetPricePolicyByStopStation()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetPricePolicyByStopStation);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // Parsing into the by-time model keeps only the members that model declares;
                    // other fields in the reply are ignored by Newtonsoft.
                    ResponsePricePolicyByTimeModel apiResult = JsonConvert.DeserializeObject<ResponsePricePolicyByTimeModel>(response.Content.ReadAsStringAsync().Result);
                    operationResult.DataSample = apiResult;
                    operationResult.Error = ErrorCode.NoError;
                }
                else
                {
                    // A 403 becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other failures use ApiResult, or the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// GETs GetPricePolicyByMultipleRegions and returns the parsed
        /// ResponsePricePolicyByMultipleRegionModel, with Error forced to NoError on success.
        /// </summary>
        public async Task<OperationResult> GetPricePolicyByMultipleRegions()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetPricePolicyByMultipleRegions);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The regional pricing model is returned typed in DataSample.
                    ResponsePricePolicyByMultipleRegionModel apiResult = JsonConvert.DeserializeObject<ResponsePricePolicyByMultipleRegionModel>(response.Content.ReadAsStringAsync().Result);
                    operationResult.DataSample = apiResult;
                    operationResult.Error = ErrorCode.NoError;
                }
                else
                {
                    // Forbidden gets the localized not-logged-in message.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other error statuses use ApiResult, with the status-name fallback.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// GETs GetAppCustomerVersion and returns the reply's Data, which holds the version
        /// information, untyped, along with ErrorCode and Message.
        /// </summary>
        public async Task<OperationResult> GetAppCustomerVersion()
        {
            OperationResult operationResult = new OperationResult();
            // The result starts out as ConnectionError with the localized unknown-error text; each
            // branch below assigns its own values.
            operationResult.Error = ErrorCode.ConnectionError;
            operationResult.Message = AppResource.UnknownError;
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetAppCustomerVersion);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    // Data is copied before the error fields, so the caller gets both whatever the
                    // server's ErrorCode says.
                    operationResult.DataSample = apiResult.Data;
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // A 403 becomes UnauthorizedError.
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        operationResult.Error = ErrorCode.UnauthorizedError;
                        operationResult.Message = AppResource.NotLoggedInOrLoginExpired;
                    }
                    else
                    {
                        // Other error statuses use ApiResult, or the status-name message when the
                        // body is empty.
                        ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                        if (apiResult != null)
                        {
                            operationResult.Error = apiResult.ErrorCode;
                            operationResult.Message = apiResult.Message;
                        }
                        else
                        {
                            operationResult.Error = ErrorCode.ConnectionError;
                            operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become ConnectionError with the exception text.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            return operationResult;
        }

        /// <summary>
        /// GETs GetServerCurrentDateTime and returns Data untyped with the server's ErrorCode and
        /// Message. Unlike most calls, it has no 403 case, so every error status goes through
        /// ApiResult parsing.
        /// </summary>
        public async Task<OperationResult> GetServerCurrentDateTime()
        {
            OperationResult operationResult = new OperationResult();
            try
            {
                var uri = new Uri(GlobalParameter.Instance.ApiRoute.GetServerCurrentDateTime);
                HttpResponseMessage response = null;
                response = await _client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    // Data is passed on as parsed; the caller turns it into a date and time value.
                    operationResult.DataSample = apiResult.Data;
                    operationResult.Error = apiResult.ErrorCode;
                    operationResult.Message = apiResult.Message;
                }
                else
                {
                    // Every non-2xx status, 403 included, comes here. A JSON error body gives the
                    // server's code and text, and an empty body gives the status-name fallback.
                    ApiResult apiResult = JsonConvert.DeserializeObject<ApiResult>(response.Content.ReadAsStringAsync().Result);
                    if (apiResult != null)
                    {
                        operationResult.Error = apiResult.ErrorCode;
                        operationResult.Message = apiResult.Message;
                    }
                    else
                    {
                        operationResult.Error = ErrorCode.ConnectionError;
                        // For a 503 reply the message ends in ": ServiceUnavailable".
                        operationResult.Message = AppResource.ConnectionErrors + AppResource.code + ": " + response.StatusCode.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Network and parse exceptions become ConnectionError.
                operationResult.Error = ErrorCode.ConnectionError;
                operationResult.Message = ex.Message;
            }
            // Returned on every path, so callers always receive a result.
            return operationResult;
        }
    }
}
