/*
 * An outcome with an int error code, a message and an untyped sample payload.
 */
namespace TORTATEC.CustomerApp.Model
{
    public class OperationResult
    {
        public int Error { get; set; }
        public string Message { get; set; }
        public object DataSample { get; set; }
    }
}
