namespace PelraVex.Common
{
    /// <summary>
    /// The licence protocol's payloads: signed tokens made and read through TokenCodec.
    /// </summary>
    internal static class JsonSerializer
    {
        private static TokenCodec Codec => new TokenCodec(AppConfig.ProductName);

        internal static string D1(object payload)
        {
            return Codec.Encode2(payload);
        }

        internal static T D2<T>(string token)
        {
            return Codec.Decode<T>(token);
        }
    }
}
