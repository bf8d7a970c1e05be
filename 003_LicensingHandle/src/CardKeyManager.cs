using System;
using System.Linq;
using DwrUtility;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Model;

namespace Licensing.Handle
{
    /// <summary>
    /// 卡密操作
    /// </summary>
    internal class CardKeyManager
    {
        private static readonly CardKeyDataAccess Da = new CardKeyDataAccess();

        private static string EnKey => new Random().Next(1, 1000).ToString().ToMd5().Substring(CodeConstants.R, CodeConstants.R);

        private static void SaveCardKey(string code)
        {
            var tsesmm = "0|10|2|8".Split('|').Select(int.Parse).ToArray();
            var tsrsmm = "30|0|6|100000|999999".Split('|').Select(int.Parse).ToArray();
            //创建卡密
            var eddzb = new Random().Next(tsrsmm[CodeConstants.P], tsrsmm[CodeConstants.E]).ToString();
            var violet = eddzb.ToMd5().Substring(tsesmm[CodeConstants.O], tsesmm[CodeConstants.P]);
            var k = new CardKeyEntry
            {
                S = eddzb,
                K = code.EncryptDes(violet)
            };
            Da.AddKaMi(k.K, k.S);
        }
        public bool AddReg(string key)
        {
            try
            {
                var yanzc = key.DecryptDes(EnKey);
                var n = yanzc.Gm<LicenseKeyInfo>();
                if (n == null || n.Id != MessageCodes.A)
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
            if (tsm == null)
            {
                return null;
            }
            var tsesmm = "0|10|2|8".Split('|').Select(int.Parse).ToArray();
            var violet = tsm.S.ToMd5().Substring(tsesmm[CodeConstants.O], tsesmm[CodeConstants.T]);
            try
            {
                return tsm.K.DecryptDes(violet);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
