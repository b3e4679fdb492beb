/*
 * Converts between DateTime values and counts of whole seconds since BaseTime. It adds 28800
 * seconds (eight hours) on the way in and removes them on the way out, so the two conversions
 * invert each other.
 */
using System;

namespace CydeDex.utility
{
    public class DateTimeHelper
    {
        public static DateTime BaseTime = new DateTime(1970, 1, 1);

        /// <summary>
        /// 获取FromXml的时间 GetDateTimeFromXml
        /// </summary>
        /// <param name="dateTimeFromXml"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeFromXml(long dateTimeFromXml)
        {
            // Example: an input of 0 gives 08:00 on BaseTime's day.
            return BaseTime.AddTicks((dateTimeFromXml + 28800L) * TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// 获取Xml时间 GetDateTimeFromXml
        /// </summary>
        /// <param name="dateTimeFromXml"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeFromXml(string dateTimeFromXml)
        {
            return GetDateTimeFromXml(long.Parse(dateTimeFromXml));
        }

        /// <summary>
        /// 获取微信的时间 GetWeixinDateTime
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static long GetWeixinDateTime(DateTime dateTime)
        {
            // Integer division drops fractions of a second, so a round trip keeps whole seconds
            // only.
            return ((dateTime.Ticks - BaseTime.Ticks) / TimeSpan.TicksPerSecond) - 28800L;
        }
    }
}
