/*
 * Builds strings of random decimal digits from one shared Random. The lock stops concurrent
 * callers from using the Random at the same time.
 */
using System;
using System.Text;

namespace CydeDex.utility
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static class Commons
    {
        private static readonly Random rnd = new Random();

        /// <summary>
        /// 生成指定位数的随机数字串
        /// </summary>
        /// <param name="length">位数</param>
        /// <returns></returns>
        public static string RndNum(int length)
        {
            StringBuilder num = new StringBuilder();
            lock (rnd)
            {
                // A length of zero or less gives an empty string. Each digit is 0 to 9, so the
                // result can begin with zeros.
                for (int i = 0; i < length; i++)
                {
                    num.Append(rnd.Next(10));
                }
            }
            return num.ToString();
        }
    }
}
