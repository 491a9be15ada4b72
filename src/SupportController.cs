/*
 * Exposes a set of Web API endpoints that mostly forward requests to a gateway service and wrap
 * its reply in a ResponseMessage envelope. Each action builds a gateway URL by appending its own
 * route to the configured base address, serializes the incoming body with Json.NET, calls
 * apiWrapperHelper.GET or POST, and then either passes the raw reply string through or
 * deserializes it into a model before wrapping it. GetStoreDetails is the one action that reads
 * from a data access class instead of the gateway. Every branch, including the exception handler,
 * answers with HTTP 200, so callers must read IsSuccess, Message and Error to tell success from
 * failure. The two test-group update actions are the only ones that check the gateway's own
 * IsSuccess flag before replying.
 */
using BusinessLayer;
using Logging;
using mCheckWrapperService.OAuth2;
using Microsoft.CSharp.RuntimeBinder;
using ModelLayer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace SupportToolWrapperService.Controllers
{
    /// <summary>
    /// Each action is independent and keeps no state between requests apart from the instance
    /// fields, which are set per controller instance. A catch block per action turns any exception
    /// into a failed envelope, so no action lets an exception escape to the framework.
    /// </summary>
    public class SupportController : ApiController
    {
        PricingData _pricingData_BL;
        LocationBL _Location_BL;
        /// <summary>
        /// Base address of the gateway, read from configuration when the controller is created.
        /// Every gateway URL below is built by plain string concatenation with no separator added,
        /// so this value must already end with a slash: a base of "base/" plus "api/getdevicemodel"
        /// gives "base/api/getdevicemodel", while "base" would give "baseapi/getdevicemodel".
        /// </summary>
        private string gatewayApiUrl = BusinessLayer.Config.CellDe_CellDeGetwayUrl;

        /// <summary>
        /// Forwards a Pricing object to the gateway route of the same path and returns the
        /// gateway's reply text unparsed in Data.
        /// </summary>
        [HttpPost]
        [Route("api/Pricing/getmodeldetailsforprice")]
        public async Task<HttpResponseMessage> getModelDetailsForPrice(Pricing obj)
        {
            
            try
            {
                ResponseMessage response = new ResponseMessage();

                // The gateway route mirrors this action's own route, so changing one route without
                // the other breaks the forwarding.
                string gatewayGetModelDetailsForPriceUrl = gatewayApiUrl + "api/Pricing/getmodeldetailsforprice";
                
                // The Pricing model is serialized to JSON here, so the body the gateway sees is
                // whatever Json.NET produces for its public properties.
                String ApiResponse = apiWrapperHelper.POST(gatewayGetModelDetailsForPriceUrl, JsonConvert.SerializeObject(obj));

                // Only a null reply string counts as failure; any non-null string, including an
                // empty one or an error body from the gateway, is reported as Success with that
                // text as Data.
                if (ApiResponse !=null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success";
                    response.Error = null;
                    response.Data = ApiResponse;

                    // Data holds the reply as a string, so the client receives JSON text nested
                    // inside the envelope and has to parse it a second time.
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "false";
                    response.Data = ApiResponse;
                    response.Error = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }

        #region Save Request
        /// <summary>
        /// Forwards an uploaded price table to the gateway; the body is bound into a DataTable and
        /// serialized back to JSON before sending.
        /// </summary>
        [HttpPost]
        [Route("api/Pricing/uploadPrice")]
        public async Task<HttpResponseMessage> uploadPrice([FromBody] DataTable obj)
        {

            try
            {
                ResponseMessage response = new ResponseMessage();
 
                string gatewayUploadPriceUrl = gatewayApiUrl + "api/Pricing/uploadPrice";
                
                // Json.NET serializes a DataTable as an array of row objects keyed by column name,
                // so the gateway receives rows, not the table's schema.
                String ApiResponse = apiWrapperHelper.POST(gatewayUploadPriceUrl, JsonConvert.SerializeObject(obj));

                // Same rule as the other pass-through actions: a null reply means failure,
                // anything else is returned verbatim as a success.
                if (ApiResponse !=null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success";
                    response.Error = null;
                    response.Data = ApiResponse;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "false";
                    response.Data = ApiResponse;
                    response.Error = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        /// <summary>
        /// Forwards a table of device locations to the gateway and returns its raw reply.
        /// </summary>
        [HttpPost]
        [Route("api/uploadDeviceLocation")]
        public async Task<HttpResponseMessage> UploadDeviceLocation([FromBody] DataTable obj)
        {

            try
            {
                ResponseMessage response = new ResponseMessage();
                // The LocationBL instance is created on every call and stored in the field, but
                // the result is produced solely by the gateway call below.
                _Location_BL = new LocationBL();

                string gatewayUploadDeviceLocationUrl = gatewayApiUrl + "api/uploadDeviceLocation";
                
                // The DataTable is serialized to a JSON array of row objects, one object per row
                // keyed by column name, before posting.
                String ApiResponse = apiWrapperHelper.POST(gatewayUploadDeviceLocationUrl, JsonConvert.SerializeObject(obj));

                if (ApiResponse !=null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success";
                    response.Error = null;
                    response.Data = ApiResponse;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "false";
                    response.Data = ApiResponse;
                    response.Error = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }



        #region SupportTool/GetStoreDetails
        /// <summary>
        /// Reads the store list directly through the data access layer rather than through the
        /// gateway.
        /// </summary>
        [HttpGet]
        [Route("api/getstore")]
        public async Task<HttpResponseMessage> GetStoreDetails()
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                SupportToolDataAccessLayer.Enterprise enterprise = new SupportToolDataAccessLayer.Enterprise();
                // The list is returned as typed objects, so Data here is a real list that
                // serializes as a JSON array, unlike the string Data of the gateway pass-through
                // actions.
                List<EnterpriseModel> objStore = enterprise.GetStoreDetails();

                // Only a null list is treated as no data; an empty list is still reported as a
                // success with an empty array.
                if (objStore != null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success Store List";
                    response.Error = null;
                    response.Data = objStore;
                    
                    return Request.CreateResponse(HttpStatusCode.OK, response);

                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = objStore;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region SupportTool/GetDeviceModel
        /// <summary>
        /// Fetches the device model list from the gateway by GET and passes the reply string
        /// through untouched.
        /// </summary>
        [HttpGet]
        [Route("api/getdevicemodel")]
        public async Task<HttpResponseMessage> GetDeviceModel()
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayGetModelsUrl = gatewayApiUrl + "api/getdevicemodel";

                String ApidevicemodelResp = apiWrapperHelper.GET(gatewayGetModelsUrl);

                // A non-null reply is success regardless of its content; on null the warning
                // branch sends Data as null.
                if (ApidevicemodelResp != null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    response.Data = ApidevicemodelResp;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        /// <summary>
        /// Saves or updates a model alias through the gateway and relays only the gateway's own
        /// success flag and message.
        /// </summary>
        [HttpPost]
        [Route("api/SaveUpdateModelAlias")]
        public async Task<HttpResponseMessage> SaveUpdateModelAlias(ModelLayer.PhoneModelAlias obj)
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayApiUrlModel = gatewayApiUrl + "api/SaveUpdateModelAlias";

                String APIFetchResponse = apiWrapperHelper.POST(gatewayApiUrlModel, JsonConvert.SerializeObject(obj));
                // Unlike the pass-through actions, the reply is parsed as a ResponseMessage;
                // Json.NET throws on a null string, which sends that case to the catch block
                // rather than to the warning branch.
                var ApiResp = JsonConvert.DeserializeObject<ResponseMessage>(APIFetchResponse);
       
                // A parsed envelope is relayed even when the gateway reports failure, because
                // IsSuccess and Message are copied as they are; Data is always dropped.
                if (ApiResp != null)
                {
                    response.IsSuccess = ApiResp.IsSuccess;
                    response.Message = ApiResp.Message;
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    response.IsSuccess = false;
                    // Reached when the reply parses to null, for example when the gateway returns
                    // an empty body or the JSON literal null.
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }

        #region "New Service"

        #region "api/support-tool/get-enterprise"
        /// <summary>
        /// Fetches the enterprise list from the gateway and wraps it in a new envelope.
        /// </summary>
        [HttpGet]
        [Route("api/support-tool/get-enterprise")]
        public async Task<HttpResponseMessage> GetEnterprise()
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayGetEnterpriseUrl = gatewayApiUrl + "api/support-tool/get-enterprise";

                var APIFetchResponse = apiWrapperHelper.GET(gatewayGetEnterpriseUrl);
                // A null reply string makes DeserializeObject throw, so that case is answered by
                // the catch block with the exception message, not by the warning branch.
                ResponseMessage ApiResp = JsonConvert.DeserializeObject<ResponseMessage>(APIFetchResponse);

                // Both a missing envelope and a gateway envelope with IsSuccess false fall through
                // to the warning branch, so the gateway's own failure message is not passed on.
                if (ApiResp != null && ApiResp.IsSuccess == true)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    // The whole gateway envelope is placed in Data, so the client finds the
                    // enterprise data at Data.Data; the partner, user and store actions below
                    // unwrap it to Data instead.
                    response.Data = ApiResp;
                    
                    return Request.CreateResponse(HttpStatusCode.OK, response);

                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion        

        #region "api/support-tool/add-enterprise"
        /// <summary>
        /// Adds an enterprise by forwarding the dynamic request body to the gateway and returning
        /// the gateway's raw reply.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/add-enterprise")]
        public async Task<HttpResponseMessage> AddEnterprise(dynamic obj)
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                // A missing or empty request body binds to null, which is answered with the
                // parameters-missing message in both Message and Error before any gateway call is
                // made.
                if (obj != null)
                {
                    string gatewayAddEnterpriseUrl = gatewayApiUrl + "api/support-tool/add-enterprise";
                    // With a dynamic argument, the SerializeObject call is bound at run time; the
                    // value bound from the JSON body is serialized back to JSON as is.
                    String ApiResponse = apiWrapperHelper.POST(gatewayAddEnterpriseUrl, JsonConvert.SerializeObject(obj));

                    // As with the other pass-through actions, only a null reply string counts as
                    // failure.
                    if (ApiResponse != null)
                    {
                        response.IsSuccess = true;
                        response.Message = "Success";
                        response.Error = null;
                        response.Data = ApiResponse;

                        return Request.CreateResponse(HttpStatusCode.OK, response);
                    }
                    else
                    {
                        response.IsSuccess = false;
                        response.Message = "false";
                        response.Data = ApiResponse;
                        response.Error = null;
                        return Request.CreateResponse(HttpStatusCode.OK, response);
                    }
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Request Parameters not available";
                    response.Data = null;
                    response.Error = "Request Parameters not available";
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/get-partner"
        /// <summary>
        /// Fetches the partner list from the gateway and returns the data portion of the gateway
        /// envelope.
        /// </summary>
        [HttpGet]
        [Route("api/support-tool/get-partner")]
        public async Task<HttpResponseMessage> GetPartner()
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayGetPartnerUrl = gatewayApiUrl + "api/support-tool/get-partner";

                var APIFetchResponse = apiWrapperHelper.GET(gatewayGetPartnerUrl);
                // A null reply string throws inside DeserializeObject and is reported through the
                // catch block.
                ResponseMessage ApiResp = JsonConvert.DeserializeObject<ResponseMessage>(APIFetchResponse);

                // Requires both a parsed envelope and the gateway's IsSuccess flag; otherwise the
                // generic no-data warning is returned and the gateway's message is discarded.
                if (ApiResp != null && ApiResp.IsSuccess == true)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    // Only the gateway's Data is copied, so the client reads the partners directly
                    // at Data.
                    response.Data = ApiResp.Data;
                    
                    return Request.CreateResponse(HttpStatusCode.OK, response);

                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/get-user"
        /// <summary>
        /// Fetches the user list from the gateway and returns the data portion of the gateway
        /// envelope.
        /// </summary>
        [HttpGet]
        [Route("api/support-tool/get-user")]
        public async Task<HttpResponseMessage> GetUser()
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayGetUserUrl = gatewayApiUrl + "api/support-tool/get-user";

                var APIFetchResponse = apiWrapperHelper.GET(gatewayGetUserUrl);
                ResponseMessage ApiResp = JsonConvert.DeserializeObject<ResponseMessage>(APIFetchResponse);

                // A gateway reply with IsSuccess false is reported as no data found, even when the
                // gateway gave another reason.
                if (ApiResp != null && ApiResp.IsSuccess==true)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    // Unwrapping to ApiResp.Data keeps the response one level deep, matching the
                    // partner and store actions.
                    response.Data = ApiResp.Data;

                    return Request.CreateResponse(HttpStatusCode.OK, response);

                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/get-store"
        /// <summary>
        /// Fetches the store list through the gateway; unlike GetStoreDetails, this path does not
        /// touch the local data access layer.
        /// </summary>
        [HttpGet]
        [Route("api/support-tool/get-store")]
        public async Task<HttpResponseMessage> GetStore()
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayGetStoreUrl = gatewayApiUrl + "api/support-tool/get-store";

                var APIFetchResponse = apiWrapperHelper.GET(gatewayGetStoreUrl);
                ResponseMessage ApiResp = JsonConvert.DeserializeObject<ResponseMessage>(APIFetchResponse);

                // The same two-part check as the other envelope-reading GET actions: a parsed
                // envelope and its IsSuccess flag must both hold.
                if (ApiResp != null && ApiResp.IsSuccess == true)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    response.Data = ApiResp.Data;

                    return Request.CreateResponse(HttpStatusCode.OK, response);

                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/add-store"
        /// <summary>
        /// Adds a store by forwarding the dynamic request body to the gateway, mirroring
        /// AddEnterprise step for step.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/add-store")]
        public async Task<HttpResponseMessage> AddStore(dynamic obj)
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                // A null body short-circuits with the parameters-missing message and no gateway
                // call.
                if (obj != null)
                {
                    string gatewayAddStoreUrl = gatewayApiUrl + "api/support-tool/add-store";
                    String ApiResponse = apiWrapperHelper.POST(gatewayAddStoreUrl, JsonConvert.SerializeObject(obj));

                    // A non-null reply string is treated as success even when its content reports
                    // a failure, since the text is not parsed here.
                    if (ApiResponse != null)
                    {
                        response.IsSuccess = true;
                        response.Message = "Success";
                        response.Error = null;
                        response.Data = ApiResponse;

                        return Request.CreateResponse(HttpStatusCode.OK, response);
                    }
                    else
                    {
                        response.IsSuccess = false;
                        response.Message = "false";
                        response.Data = ApiResponse;
                        response.Error = null;
                        return Request.CreateResponse(HttpStatusCode.OK, response);
                    }
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Request Parameters not available";
                    response.Data = null;
                    response.Error = "Request Parameters not available";
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/cellde-testgroup"
        /// <summary>
        /// Requests the diagnostic test groups for the posted criteria and returns them as a parsed
        /// DiagnosticTestGroupsModel.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/cellde-testgroup")]
        public async Task<HttpResponseMessage> CellDeTestGroups(dynamic obj)
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayCellDeTestGroupUrl = gatewayApiUrl + "api/support-tool/cellde-testgroup";
                // The dynamic body is serialized without a null check, so a missing body is sent
                // to the gateway as the JSON literal null.
                String body = JsonConvert.SerializeObject(obj);

                var APIFetchResponse = apiWrapperHelper.POST(gatewayCellDeTestGroupUrl, body);
                // Parsing into DiagnosticTestGroupsModel means reply fields that the model lacks
                // are dropped, and a reply that does not fit the model throws and reaches the
                // catch block.
                DiagnosticTestGroupsModel ApiResp = JsonConvert.DeserializeObject<DiagnosticTestGroupsModel>(APIFetchResponse);

                // Only a reply that parses to null, such as an empty body, gives the warning; a
                // parsed model is returned as success without looking at its content.
                if (ApiResp != null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    response.Data = ApiResp;

                    return Request.CreateResponse(HttpStatusCode.OK, response);

                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/updateCellDeGroups"
        /// <summary>
        /// Sends updated test groups to the gateway and, only if the gateway confirms the update,
        /// makes a second gateway call keyed by the enterprise partner ID taken from the first row.
        /// </summary>
        [HttpPost]
        [Route("api/updateCellDeGroups")]
        public async Task<HttpResponseMessage> updateCellDeGroups(TestGroupModel obj)
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                // The partner ID is read before any gateway call, so a null ManageList, an empty
                // table or a missing EnterprisePartnerID column throws here and nothing is sent;
                // the exception is reported through the catch block.
                var firstRow = obj.ManageList.Rows[0];
                // A DBNull cell turns into an empty string through ToString, and that empty string
                // is what the second call would send.
                String EntPartId = firstRow["EnterprisePartnerID"].ToString();
                
                string gatewayUpdateCellDeTestGroupsUrl = gatewayApiUrl + "api/updateCellDeGroups";
                String body = JsonConvert.SerializeObject(obj);
                var APIUpdateResp = apiWrapperHelper.POST(gatewayUpdateCellDeTestGroupsUrl, body);
                // The update reply must parse as a ResponseMessage; a null reply string throws and
                // is reported by the catch block.
                ResponseMessage repResp = JsonConvert.DeserializeObject<ResponseMessage>(APIUpdateResp);
                bool success = false;
                // The second call is made only after the update succeeds, so a failed update never
                // triggers it.
                if (repResp != null && repResp.IsSuccess)
                {
                    gatewayUpdateCellDeTestGroupsUrl = gatewayApiUrl + "gateway/DeletePartnerDB";
                    // This call sends only the partner ID string, through POSTWithHeader rather
                    // than POST, to a route under gateway/ instead of api/.
                    APIUpdateResp = apiWrapperHelper.POSTWithHeader(gatewayUpdateCellDeTestGroupsUrl, EntPartId);
                    // The second reply must be a JSON boolean; anything else makes
                    // DeserializeObject throw, and the client then gets the catch-block failure
                    // even though the update itself has already gone through.
                    success = JsonConvert.DeserializeObject<bool>(APIUpdateResp);
                    // IsSuccess is set to true whenever the update succeeded, and the second
                    // call's outcome is reported only through Data, so a client must read Data to
                    // learn whether that second step returned true.
                    response.IsSuccess = true;
                    response.Message = "Success";
                    response.Error = null;
                    response.Data = success;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    // Both a null envelope and a gateway IsSuccess of false give this message, and
                    // the gateway's own message is not passed on.
                    response.IsSuccess = false;
                    response.Message = "Tests not updated.";
                    response.Error = null;
                    response.Data = null;
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/phone-model-list"
        /// <summary>
        /// Fetches the phone model list for the posted criteria and returns it as a typed list; it
        /// is the only action that writes to the file log.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/phone-model-list")]
        public async Task<HttpResponseMessage> PhoneModelList(dynamic obj)
        {
            try
            {
                // A debug entry is written on every call, before any other work, so the log shows
                // the request even when the gateway call later fails.
                FileLogger.logDebug("API Controller : SupportController, Method: PhoneModelList", "Debug", "");
                ResponseMessage response = new ResponseMessage();
                string gatewayPhoneModelListUrl = gatewayApiUrl + "api/support-tool/phone-model-list";

                String body = JsonConvert.SerializeObject(obj);

                var APIFetchResponse = apiWrapperHelper.POST(gatewayPhoneModelListUrl, body);
                // The reply must be a JSON array matching PhoneModel; an object or other shape
                // throws during parsing and is logged and reported by the catch block.
                List<ModelLayer.PhoneModel> ApiResp = JsonConvert.DeserializeObject<List<ModelLayer.PhoneModel>>(APIFetchResponse);

                // An empty array parses to a non-null empty list and is therefore reported as
                // success; only a reply that parses to null gives the warning.
                if (ApiResp != null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    response.Data = ApiResp;
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged before the failed envelope is built, so the log records
                // failures that the client sees only as a 200 response.
                FileLogger.logError("APIController : SupportController , Method : PhoneModelList", ex, "");
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "support-tool/InsertPhoneDetails"
        /// <summary>
        /// Inserts phone details by forwarding the dynamic request body to the gateway and
        /// returning its raw reply, with the same null-body guard as AddEnterprise and AddStore.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/InsertPhoneDetails")]
        public async Task<HttpResponseMessage> InsertPhoneDetails(dynamic obj)
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                // A null body returns the parameters-missing message without calling the gateway.
                if (obj != null)
                {
                    string gatewayInsertPhoneDetailsUrl = gatewayApiUrl + "api/support-tool/InsertPhoneDetails";
                    String ApiResponse = apiWrapperHelper.POST(gatewayInsertPhoneDetailsUrl, JsonConvert.SerializeObject(obj));

                    // The reply text is not parsed, so a gateway-side failure carried in a
                    // non-null body still comes back as Success.
                    if (ApiResponse != null)
                    {
                        response.IsSuccess = true;
                        response.Message = "Success";
                        response.Error = null;
                        response.Data = ApiResponse;

                        return Request.CreateResponse(HttpStatusCode.OK, response);
                    }
                    else
                    {
                        response.IsSuccess = false;
                        response.Message = "false";
                        response.Data = ApiResponse;
                        response.Error = null;
                        return Request.CreateResponse(HttpStatusCode.OK, response);
                    }
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Request Parameters not available";
                    response.Data = null;
                    response.Error = "Request Parameters not available";
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/GetStorageCapacity"
        /// <summary>
        /// Fetches the storage capacity list from the gateway by GET and passes the reply string
        /// through unparsed.
        /// </summary>
        [HttpGet]
        [Route("api/support-tool/GetStorageCapacity")]
        public async Task<HttpResponseMessage> GetStorageCapacity()
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayGetStorageCapacityUrl = gatewayApiUrl + "api/support-tool/GetStorageCapacity";

                String ApiGetStorageCapacityResp = apiWrapperHelper.GET(gatewayGetStorageCapacityUrl);

                // Only a null reply is failure; any string, even an empty one, is wrapped as
                // success with the text in Data.
                if (ApiGetStorageCapacityResp != null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    response.Data = ApiGetStorageCapacityResp;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/warehouse-testgroup"
        /// <summary>
        /// Requests the warehouse diagnostic test groups for the posted criteria, following the
        /// same parse-and-wrap steps as CellDeTestGroups against a different gateway route.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/warehouse-testgroup")]
        public async Task<HttpResponseMessage> WarehouseTestGroups(dynamic obj)
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayWarehouseTestGroupUrl = gatewayApiUrl + "api/support-tool/warehouse-testgroup";
                String body = JsonConvert.SerializeObject(obj);

                var APIFetchResponse = apiWrapperHelper.POST(gatewayWarehouseTestGroupUrl, body);
                // The reply is parsed into the same DiagnosticTestGroupsModel as the CellDe
                // variant, so both routes must return the same shape.
                DiagnosticTestGroupsModel ApiResp = JsonConvert.DeserializeObject<DiagnosticTestGroupsModel>(APIFetchResponse);

                // A parsed model counts as success without its content being inspected; a reply
                // that parses to null gives the warning.
                if (ApiResp != null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    response.Data = ApiResp;

                    return Request.CreateResponse(HttpStatusCode.OK, response);

                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/updateWarehouseGroups"
        /// <summary>
        /// Sends updated warehouse test groups to the gateway in a single call; unlike
        /// updateCellDeGroups, no follow-up call is made after a successful update.
        /// </summary>
        [HttpPost]
        [Route("api/updateWarehouseGroups")]
        public async Task<HttpResponseMessage> updateWarehouseGroups(TestGroupModel obj)
        {
            try
            {
                ResponseMessage response = new ResponseMessage();

                // Reading the first row throws when ManageList is null or has no rows, which stops
                // the request before the gateway call and reports it through the catch block.
                var firstRow = obj.ManageList.Rows[0];
                string gatewayUpdateWarehouseTestGroupsUrl = gatewayApiUrl + "api/updateWarehouseGroups";
                String body = JsonConvert.SerializeObject(obj);
                var APIUpdateResp = apiWrapperHelper.POST(gatewayUpdateWarehouseTestGroupsUrl, body);
                // A null reply string throws inside DeserializeObject and ends in the catch block.
                ResponseMessage repResp = JsonConvert.DeserializeObject<ResponseMessage>(APIUpdateResp);
                // Success needs both a parsed envelope and the gateway's IsSuccess flag; when
                // true, Data below is always the boolean true.
                bool success = repResp != null && repResp.IsSuccess;
                if (success)
                {
                    response.IsSuccess = true;
                    response.Message = "Success";
                    response.Error = null;
                    response.Data = success;
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    // A gateway failure and a reply that parses to null both give the same
                    // message, without the gateway's own message.
                    response.IsSuccess = false;
                    response.Message = "Tests not updated.";
                    response.Error = null;
                    response.Data = null;
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion

        #region "api/support-tool/GetDeviceCategory"
        /// <summary>
        /// Fetches the device category list from the gateway by GET and returns the reply string as
        /// is.
        /// </summary>
        [HttpGet]
        [Route("api/support-tool/GetDeviceCategory")]
        public async Task<HttpResponseMessage> GetDeviceCategory()
        {
            try
            {
                ResponseMessage response = new ResponseMessage();
                string gatewayGetDeviceCategoryUrl = gatewayApiUrl + "api/support-tool/GetDeviceCategory";

                String ApiGetDeviceCategoryResp = apiWrapperHelper.GET(gatewayGetDeviceCategoryUrl);

                // The reply is not parsed, so success only means that the helper returned a
                // non-null string.
                if (ApiGetDeviceCategoryResp != null)
                {
                    response.IsSuccess = true;
                    response.Message = "Success data found ";
                    response.Error = null;
                    response.Data = ApiGetDeviceCategoryResp;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "Warning : No data found ";
                    response.Error = null;
                    response.Data = null;

                    return Request.CreateResponse(HttpStatusCode.OK, response);
                }

            }
            catch (Exception ex)
            {
                ResponseMessage response = new ResponseMessage();
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = ex.StackTrace.ToString();

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        #endregion
        #endregion
    }
}
