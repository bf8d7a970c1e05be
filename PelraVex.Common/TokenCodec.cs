/*
 * Signs payloads into HMAC-SHA256 JSON Web Tokens and checks and decodes them back into typed
 * objects, with the one secret given to the constructor. Each call builds its own serializer,
 * encoder and validator, so the secret is the only state the methods share.
 */
using JWT;
using JWT.Algorithms;
using JWT.Serializers;

namespace PelraVex.Common
{
    /// <summary>
    /// jwt加解密算法
    /// </summary>
    class TokenCodec
    {
        /// <summary>
        /// 密钥
        /// </summary>
        string Secret { get; }

        /// <summary>
        /// 构造密钥
        /// </summary>
        /// <param name="secret">密钥</param>
        internal TokenCodec(string secret)
        {
            // The same string is the signing key in Encode2 and the checking key in Decode, so a
            // token only decodes with the secret it was signed with.
            Secret = secret;
        }

        /// <summary>
        /// HMACSHA256签名生成token
        /// </summary>
        /// <param name="payload"/>
        /// <returns/>
        internal string Encode2(object payload)
        {
            var algorithm = new HMACSHA256Algorithm();

            IJsonSerializer serializer = new JsonNetSerializer();

            IBase64UrlEncoder urlEncoder = new JwtBase64UrlEncoder();

            IJwtEncoder encoder = new JwtEncoder(algorithm, serializer, urlEncoder);

            var token = encoder.Encode(payload, Secret); //加密后获得的token

            return token;
        }

        /// <summary>
        /// 校验并解密token
        /// </summary>
        /// <param name="token">token</param>
        /// <typeparam name="T"/>
        /// <returns/>
        internal T Decode<T>(string token)
        {
            try
            {
                var serializer = new JsonNetSerializer();
                IDateTimeProvider provider = new UtcDateTimeProvider();
                IJwtValidator validator = new JwtValidator(serializer, provider);
                IBase64UrlEncoder urlEncoder = new JwtBase64UrlEncoder();
                IJwtDecoder decoder = new JwtDecoder(serializer, validator, urlEncoder);
                // Passing true checks the signature and the time claims against UTC now before the
                // payload JSON is mapped onto T.
                var result = decoder.DecodeToObject<T>(token, Secret, true); //解密后获得的对象
                return result;
            }
            catch (TokenExpiredException)
            {
                // An expired token and a bad signature both give default(T), null for reference
                // types, so callers cannot tell the two apart; other exceptions, such as one from
                // a malformed token, are not caught here.
                return default(T);
            }
            catch (SignatureVerificationException)
            {
                return default(T);
            }
        }
    }
}
