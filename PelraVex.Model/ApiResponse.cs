/*
 * Response envelope: Code starts at -1 until assigned, alongside Msg and a payload carrying one
 * string Value.
 */
namespace PelraVex.Model
{
    internal class ApiResponse
    {
        public int Code { get; set; } = -1;

        public string Msg { get; set; }

        public ResponsePayload Data { get; set; }
    }
    internal class ResponsePayload
    {
        public string Value { get; set; }
    }
}
