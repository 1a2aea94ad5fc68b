/*
 * Generic response envelope with error code, Oid and messages; Data is typed object, so each
 * caller must convert it to the shape it expects.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiResult
    {
        public int ErrorCode { get; set; }
        public string Oid { get; set; }
        public string Message { get; set; }
        public string MessageReason { get; set; }
        public object Data { get; set; }
    }
}
