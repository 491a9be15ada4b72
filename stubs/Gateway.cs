// A stand-in for the gateway server that SupportController forwards to, which can't be had here.
// It serves only the routes that the controller calls, keeps what is posted to it in memory and
// answers from that; the partners and users come from gateway-data.json beside it.
using ModelLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace GatewayStub
{
    public class Gateway
    {
        readonly HttpListener listener = new HttpListener();
        readonly JObject data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json")));
        readonly List<JToken> prices = new List<JToken>(), locations = new List<JToken>(), enterprises = new List<JToken>(), stores = new List<JToken>();
        readonly List<PhoneModel> phones = new List<PhoneModel>();
        readonly Dictionary<string, string> aliases = new Dictionary<string, string>();
        readonly Dictionary<string, JArray> cellDeGroups = new Dictionary<string, JArray>(), warehouseGroups = new Dictionary<string, JArray>();

        public static void Main(string[] args)
        {
            new Gateway(args.Length > 0 ? args[0] : "http://127.0.0.1:5081/");
            Console.WriteLine("gateway stand-in listening");
            Thread.Sleep(Timeout.Infinite);
        }

        public Gateway(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => { while (true) Handle(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        void Handle(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            object answer = null;
            context.Response.StatusCode = 404;
            try
            {
                answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), body, context.Request.Headers["EnterprisePartnerID"]);
                if (answer != null)
                    context.Response.StatusCode = 200;
            }
            catch (Exception)
            {
                context.Response.StatusCode = 400;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "" : JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        object Answer(string route, string body, string enterprisePartnerId)
        {
            switch (route)
            {
                case "api/Pricing/uploadPrice":
                    prices.AddRange(JArray.Parse(body));
                    return prices.Count;
                case "api/Pricing/getmodeldetailsforprice":
                    string modelName = JsonConvert.DeserializeObject<Pricing>(body).ModelName;
                    return prices.Where(row => (string)row["ModelName"] == modelName);
                case "api/uploadDeviceLocation":
                    locations.AddRange(JArray.Parse(body));
                    return locations.Count;
                case "api/support-tool/InsertPhoneDetails":
                    phones.Add(JsonConvert.DeserializeObject<PhoneModel>(body));
                    return phones.Count;
                case "api/support-tool/phone-model-list":
                    PhoneModel filter = JsonConvert.DeserializeObject<PhoneModel>(body);
                    return phones.Where(phone => Fits(filter.Brand, phone.Brand) && Fits(filter.ModelName, phone.ModelName)
                        && Fits(filter.StorageCapacity, phone.StorageCapacity) && Fits(filter.DeviceCategory, phone.DeviceCategory));
                case "api/getdevicemodel":
                    return phones.Select(phone => phone.ModelName).Distinct();
                case "api/support-tool/GetStorageCapacity":
                    return phones.Select(phone => phone.StorageCapacity).Distinct();
                case "api/support-tool/GetDeviceCategory":
                    return phones.Select(phone => phone.DeviceCategory).Distinct();
                case "api/SaveUpdateModelAlias":
                    PhoneModelAlias alias = JsonConvert.DeserializeObject<PhoneModelAlias>(body);
                    bool update = aliases.ContainsKey(alias.ModelName);
                    aliases[alias.ModelName] = alias.Alias;
                    return new ResponseMessage { IsSuccess = true, Message = update ? "Alias updated" : "Alias saved" };
                case "api/support-tool/add-enterprise":
                    enterprises.Add(JToken.Parse(body));
                    return enterprises.Count;
                case "api/support-tool/add-store":
                    stores.Add(JToken.Parse(body));
                    return stores.Count;
                case "api/support-tool/get-enterprise":
                    return new ResponseMessage { IsSuccess = true, Data = enterprises };
                case "api/support-tool/get-store":
                    return new ResponseMessage { IsSuccess = true, Data = stores };
                case "api/support-tool/get-partner":
                    return new ResponseMessage { IsSuccess = true, Data = data["Partners"] };
                case "api/support-tool/get-user":
                    return new ResponseMessage { IsSuccess = true, Data = data["Users"] };
                case "api/updateCellDeGroups":
                    return Keep(cellDeGroups, body);
                case "api/updateWarehouseGroups":
                    return Keep(warehouseGroups, body);
                case "api/support-tool/cellde-testgroup":
                    return Groups(cellDeGroups, body);
                case "api/support-tool/warehouse-testgroup":
                    return Groups(warehouseGroups, body);
                case "gateway/DeletePartnerDB":
                    return enterprisePartnerId != null && (cellDeGroups.ContainsKey(enterprisePartnerId) || warehouseGroups.ContainsKey(enterprisePartnerId));
            }
            return null;
        }

        static bool Fits(string wanted, string value)
        {
            return string.IsNullOrEmpty(wanted) || wanted == value;
        }

        // Each partner's posted rows replace the ones kept for it; a partner that isn't in
        // gateway-data.json fails the whole update.
        ResponseMessage Keep(Dictionary<string, JArray> groups, string body)
        {
            var partners = JObject.Parse(body)["ManageList"].GroupBy(row => (string)row["EnterprisePartnerID"]).ToList();
            if (partners.Any(partner => !data["Partners"].Any(known => (string)known["EnterprisePartnerID"] == partner.Key)))
                return new ResponseMessage { IsSuccess = false, Message = "Unknown partner" };
            foreach (var partner in partners)
                groups[partner.Key] = new JArray(partner);
            return new ResponseMessage { IsSuccess = true, Message = "Tests updated" };
        }

        static DiagnosticTestGroupsModel Groups(Dictionary<string, JArray> groups, string body)
        {
            int partnerId = (int)JObject.Parse(body)["EnterprisePartnerID"];
            groups.TryGetValue(partnerId.ToString(), out JArray rows);
            return new DiagnosticTestGroupsModel { EnterprisePartnerID = partnerId, TestGroups = (rows ?? new JArray()).ToObject<DataTable>() };
        }
    }
}
