/*
 * Plain property bags that carry JSON between the service and the gateway. ResponseMessage is the
 * reply envelope, with IsSuccess, Message, Error and an untyped Data payload. DataTable properties
 * hold rows whose columns are not fixed.
 */
using System.Data;

namespace ModelLayer
{
    public class ResponseMessage
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// Typed object, so any payload fits: a count, a list, or a nested ResponseMessage.
        /// </summary>
        public object Data { get; set; }
    }

    public class Pricing
    {
        public string ModelName { get; set; }
    }

    public class EnterpriseModel
    {
        public int StoreID { get; set; }
        public string StoreName { get; set; }
        public string EnterpriseName { get; set; }
    }

    public class PhoneModelAlias
    {
        public string ModelName { get; set; }
        public string Alias { get; set; }
    }

    public class PhoneModel
    {
        public string Brand { get; set; }
        public string ModelName { get; set; }
        public string StorageCapacity { get; set; }
        public string DeviceCategory { get; set; }
    }

    public class DiagnosticTestGroupsModel
    {
        public int EnterprisePartnerID { get; set; }
        /// <summary>
        /// The Gateway in stubs fills this by converting a JArray of row objects into a DataTable.
        /// </summary>
        public DataTable TestGroups { get; set; }
    }

    public class TestGroupModel
    {
        public DataTable ManageList { get; set; }
    }
}
