/*
 * Accepts an encrypted registration string and checks that it decrypts and deserializes to a
 * TickMark whose McId is MessageCodes.A. It then stores the string re-encrypted under a key
 * derived from a random number, which is saved with it. GetCardKey rebuilds that key by hashing
 * the stored name again and decrypts the stored value. Decryption or parse failures yield false or
 * null instead of an exception.
 */
using System;
using System.Linq;
using DwrUtility;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 卡密操作
    /// </summary>
    internal class CardKeyManager
    {
        private static readonly CardKeyDataAccess Da = new CardKeyDataAccess();

        /// <summary>
        /// This is recomputed on every read from a new random number between 1 and 999, so AddReg
        /// may use a different key on each call.
        /// </summary>
        private static string EnKey => new Random().Next(1, 1000).ToString().ToMd5().Substring(CodeConstants.R, CodeConstants.R);

        private static void SaveCardKey(string code)
        {
            var tsesmm = "0|10|2|8".Split('|').Select(int.Parse).ToArray();
            var tsrsmm = "30|0|6|100000|999999".Split('|').Select(int.Parse).ToArray();
            //创建卡密
            var eddzb = new Random().Next(tsrsmm[CodeConstants.P], tsrsmm[CodeConstants.E]).ToString();
            var violet = eddzb.ToMd5().Substring(tsesmm[CodeConstants.O], tsesmm[CodeConstants.P]);
            var k = new NamedKey
            {
                Name = eddzb,
                Key = code.EncryptDes(violet)
            };
            Da.AddKaMi(k.Key, k.Name);
        }
        public bool AddReg(string key)
        {
            try
            {
                var yanzc = key.DecryptDes(EnKey);
                var n = yanzc.ToDeserialize<TickMark>();
                // Rejects a payload that does not deserialize or whose McId is not MessageCodes.A.
                if (n == null || n.McId != MessageCodes.A)
                {
                    return false;
                }
                SaveCardKey(yanzc);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取卡密信息
        /// </summary>
        internal string GetCardKey()
        {
            var tsm = Da.GetKaMi();
            // No stored record means there is no registration, which is reported as null.
            if (tsm == null)
            {
                return null;
            }
            var tsesmm = "0|10|2|8".Split('|').Select(int.Parse).ToArray();
            // Rebuilds the DES key from the stored Name the way SaveCardKey does, taking the start
            // from tsesmm[CodeConstants.O] and the length from tsesmm[CodeConstants.T].
            var violet = tsm.Name.ToMd5().Substring(tsesmm[CodeConstants.O], tsesmm[CodeConstants.T]);
            try
            {
                return tsm.Key.DecryptDes(violet);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
