/*
 * Tests run end to end through Api. A static constructor starts one in-process Gateway and points
 * Config.CellDe_CellDeGetwayUrl at it. The Gateway keeps all that is posted to it for the whole
 * run, so tests use their own names, filter out other tests' rows, or compare counts rather than
 * expect empty lists. Data unwraps replies whose payload arrives as a JSON string; other replies
 * are read straight from their Data field. One test repoints the static URL to make calls fail,
 * then restores it.
 */
using BusinessLayer;
using GatewayStub;
using mCheckWrapperService.OAuth2;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace SupportToolWrapperService.Tests
{
    // The routes that forward to the gateway, against its stand-in from stubs/.
    public class GatewayRouteTests
    {
        /// <summary>
        /// Differs from the Gateway's default port 5081; the failure test relies on nothing
        /// listening at 5083.
        /// </summary>
        const string GatewayUrl = "http://127.0.0.1:5082/";

        /// <summary>
        /// Runs once before this class's first test; the Gateway isn't stored, but its background
        /// listener thread keeps serving for the rest of the run.
        /// </summary>
        static GatewayRouteTests()
        {
            new Gateway(GatewayUrl);
            Config.CellDe_CellDeGetwayUrl = GatewayUrl;
        }

        // The gateway's answer, which these routes hand on as a string in Data.
        static JToken Data(JObject answer)
        {
            // Uses the reply's Message as the assertion text, so a failing call shows the
            // service's reason.
            Assert.True((bool)answer["IsSuccess"], (string)answer["Message"]);
            // For example, a Data string of [{"ModelName":"P-A","Price":100}] parses to a
            // one-element array, and "3" parses to the integer 3.
            return JToken.Parse((string)answer["Data"]);
        }

        static void InsertPhone(string brand, string modelName, string storageCapacity, string deviceCategory)
        {
            // Goes through Data, so an insert the service reports as failed fails the calling
            // test.
            Data(Api.Post("api/support-tool/InsertPhoneDetails", new JObject { ["Brand"] = brand, ["ModelName"] = modelName, ["StorageCapacity"] = storageCapacity, ["DeviceCategory"] = deviceCategory }.ToString()));
        }

        [Theory]
        [InlineData("api/Pricing/uploadPrice", "{\"ModelName\":\"U1\",\"Price\":1}", "{\"ModelName\":\"U2\",\"Price\":2},{\"ModelName\":\"U3\",\"Price\":3}")]
        [InlineData("api/uploadDeviceLocation", "{\"DeviceID\":1,\"Location\":\"Shelf 1\"}", "{\"DeviceID\":2,\"Location\":\"Shelf 2\"},{\"DeviceID\":3,\"Location\":\"Shelf 3\"}")]
        public void UploadsAnswerHowManyRowsTheGatewayKeeps(string route, string oneRow, string twoRows)
        {
            // The Gateway appends rows and answers its running total, which earlier tests may
            // already have raised, so only the difference is checked.
            int before = (int)Data(Api.Post(route, "[" + oneRow + "]"));
            int after = (int)Data(Api.Post(route, "[" + twoRows + "]"));
            // For example, with 4 rows already kept, the one-row upload answers 5, the two-row
            // upload answers 7, and 5 + 2 = 7.
            Assert.Equal(before + 2, after);
        }

        [Fact]
        public void GetModelDetailsForPriceAnswersThatModelsRows()
        {
            // The upload's reply isn't checked here; the lookup below would fail if the rows
            // weren't kept.
            Api.Post("api/Pricing/uploadPrice", "[{\"ModelName\":\"P-A\",\"Price\":100},{\"ModelName\":\"P-B\",\"Price\":200}]");
            var rows = Data(Api.Post("api/Pricing/getmodeldetailsforprice", "{\"ModelName\":\"P-A\"}"));
            // Single requires exactly one P-A row; the Gateway matches ModelName exactly, so P-B
            // is left out.
            Assert.Equal(100, (int)rows.Single()["Price"]);
        }

        [Fact]
        public void InsertPhoneDetailsKeepsThePhone()
        {
            InsertPhone("Insert Brand", "Insert Model", "64GB", "Phone");
            // Only ModelName is given; the Gateway's Fits treats the null fields as matching
            // anything. Data here is read as an array directly, not through Data().
            var phones = Api.Post("api/support-tool/phone-model-list", "{\"ModelName\":\"Insert Model\"}")["Data"];
            Assert.Equal("Insert Brand", (string)phones.Single()["Brand"]);
        }

        [Fact]
        public void PhoneModelListAnswersThePhonesThatFitEveryGivenField()
        {
            InsertPhone("List Brand", "List 1", "128GB", "Phone");
            InsertPhone("List Brand", "List 2", "256GB", "Phone");
            // Both phones have List Brand, but only List 2 has 256GB, so exactly one row fits.
            var answer = Api.Post("api/support-tool/phone-model-list", "{\"Brand\":\"List Brand\",\"StorageCapacity\":\"256GB\"}");
            Assert.Equal("List 2", (string)answer["Data"].Single()["ModelName"]);
            // The log file path matches FileLogger's, so this checks that the route wrote its log
            // line.
            Assert.Contains("Method: PhoneModelList", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportToolWrapperService.log")));
        }

        [Theory]
        [InlineData("api/getdevicemodel", "ModelName")]
        [InlineData("api/support-tool/GetStorageCapacity", "StorageCapacity")]
        [InlineData("api/support-tool/GetDeviceCategory", "DeviceCategory")]
        public void PhoneListsAnswerTheKeptPhonesDistinctValues(string route, string field)
        {
            foreach (string value in new[] { " A", " A", " B" })
                Data(Api.Post("api/support-tool/InsertPhoneDetails", new JObject { [field] = route + value }.ToString()));
            // Phones from other cases and tests leave this field null or hold other text, so only
            // values starting with this route are kept.
            var values = Data(Api.Get(route)).Values<string>().Where(value => value != null && value.StartsWith(route));
            // The two " A" phones collapse to one value, and the first-seen order gives A before
            // B.
            Assert.Equal(new[] { route + " A", route + " B" }, values);
        }

        [Fact]
        public void SaveUpdateModelAliasSavesThenUpdates()
        {
            var saved = Api.Post("api/SaveUpdateModelAlias", "{\"ModelName\":\"Alias Model\",\"Alias\":\"AM\"}");
            // Same ModelName as the first call, so the Gateway finds the key and reports an
            // update.
            var updated = Api.Post("api/SaveUpdateModelAlias", "{\"ModelName\":\"Alias Model\",\"Alias\":\"AM2\"}");
            Assert.True((bool)saved["IsSuccess"]);
            Assert.Equal("Alias saved", (string)saved["Message"]);
            Assert.Equal("Alias updated", (string)updated["Message"]);
        }

        [Fact]
        public void AddEnterpriseThenGetEnterpriseAnswersIt()
        {
            Data(Api.Post("api/support-tool/add-enterprise", "{\"EnterpriseName\":\"Added Enterprise\"}"));
            var answer = Api.Get("api/support-tool/get-enterprise");
            Assert.True((bool)answer["IsSuccess"]);
            // This route's Data holds the Gateway's whole ResponseMessage, so the list sits one
            // level deeper, under Data.Data.
            Assert.Contains("Added Enterprise", answer["Data"]["Data"].Select(e => (string)e["EnterpriseName"]));
        }

        [Fact]
        public void AddStoreThenGetStoreAnswersIt()
        {
            Data(Api.Post("api/support-tool/add-store", "{\"StoreName\":\"Added Store\"}"));
            var answer = Api.Get("api/support-tool/get-store");
            Assert.True((bool)answer["IsSuccess"]);
            // Unlike get-enterprise, this route's Data is the store list itself.
            Assert.Contains("Added Store", answer["Data"].Select(s => (string)s["StoreName"]));
        }

        [Fact]
        public void GetPartnerAndGetUserAnswerTheGatewaysDataFile()
        {
            // Relies on gateway-data.json beside the Gateway listing this partner name and this
            // user name.
            Assert.Contains("North Retail", Api.Get("api/support-tool/get-partner")["Data"].Select(p => (string)p["PartnerName"]));
            Assert.Contains("alice", Api.Get("api/support-tool/get-user")["Data"].Select(u => (string)u["UserName"]));
        }

        [Fact]
        public void UpdateCellDeGroupsThenCellDeTestGroupAnswersThePartnersRows()
        {
            // Two rows for partner 1; the Gateway groups them by EnterprisePartnerID and replaces
            // whatever it held for that partner.
            var update = Api.Post("api/updateCellDeGroups", "{\"ManageList\":[{\"EnterprisePartnerID\":1,\"TestName\":\"Battery\"},{\"EnterprisePartnerID\":1,\"TestName\":\"Camera\"}]}");
            Assert.True((bool)update["Data"]);
            // Partner 99 isn't in gateway-data.json, so the whole update is rejected before any
            // group changes, and partner 1's rows survive.
            Assert.False((bool)Api.Post("api/updateCellDeGroups", "{\"ManageList\":[{\"EnterprisePartnerID\":99,\"TestName\":\"Battery\"}]}")["IsSuccess"]);
            var groups = Api.Post("api/support-tool/cellde-testgroup", "{\"EnterprisePartnerID\":1}")["Data"];
            // Rows come back in the order they were posted.
            Assert.Equal(new[] { "Battery", "Camera" }, groups["TestGroups"].Select(g => (string)g["TestName"]));
        }

        [Fact]
        public void UpdateWarehouseGroupsThenWarehouseTestGroupAnswersOnlyThatKind()
        {
            // CellDe rows are posted for the same partner, so the warehouse lookup can show it
            // leaves them out.
            Api.Post("api/updateCellDeGroups", "{\"ManageList\":[{\"EnterprisePartnerID\":2,\"TestName\":\"Screen\"}]}");
            Assert.True((bool)Api.Post("api/updateWarehouseGroups", "{\"ManageList\":[{\"EnterprisePartnerID\":2,\"TestName\":\"Packing\"}]}")["Data"]);
            Assert.False((bool)Api.Post("api/updateWarehouseGroups", "{\"ManageList\":[{\"EnterprisePartnerID\":99,\"TestName\":\"Packing\"}]}")["IsSuccess"]);
            var groups = Api.Post("api/support-tool/warehouse-testgroup", "{\"EnterprisePartnerID\":2}")["Data"];
            // Single proves Screen, kept under CellDe, is absent from the warehouse groups.
            Assert.Equal("Packing", (string)groups["TestGroups"].Single()["TestName"]);
        }

        [Theory]
        [InlineData("api/support-tool/add-enterprise")]
        [InlineData("api/support-tool/add-store")]
        [InlineData("api/support-tool/InsertPhoneDetails")]
        public void AnEmptyBodyAnswersRequestParametersNotAvailable(string route)
        {
            // An empty string, not an empty JSON object.
            var answer = Api.Post(route, "");
            Assert.False((bool)answer["IsSuccess"]);
            Assert.Equal("Request Parameters not available", (string)answer["Message"]);
        }

        [Fact]
        public void AGatewayThatFailsMakesTheRouteAnswerIsSuccessFalse()
        {
            try
            {
                // Nothing answers here, so the request fails before any status arrives. Send's
                // catch doesn't apply, and the WebException reaches the route.
                Config.CellDe_CellDeGetwayUrl = "http://127.0.0.1:5083/";
                var refused = Api.Get("api/getdevicemodel");
                Assert.False((bool)refused["IsSuccess"]);
                // The expected text comes from making the same failing call directly, so the route
                // must pass the exception's message through unchanged.
                Assert.Equal(Assert.Throws<WebException>(() => apiWrapperHelper.GET("http://127.0.0.1:5083/")).Message, (string)refused["Message"]);

                // The path becomes missing/api/getdevicemodel, which matches no Gateway route. The
                // Gateway answers 404, and GET returns null.
                Config.CellDe_CellDeGetwayUrl = GatewayUrl + "missing/";
                var errorStatus = Api.Get("api/getdevicemodel");
                Assert.False((bool)errorStatus["IsSuccess"]);
                // The trailing space is part of the expected message.
                Assert.Equal("Warning : No data found ", (string)errorStatus["Message"]);
            }
            finally
            {
                // The URL is static state shared by every test in the class, so it is put back
                // even when an assertion fails.
                Config.CellDe_CellDeGetwayUrl = GatewayUrl;
            }
        }
    }
}
