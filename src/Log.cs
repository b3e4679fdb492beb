using System;

namespace CydeDex.utility
{
    /// <summary>
    /// 日志，写入标准错误（服务器日志）
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// 记录错误：时间、类型全名、异常
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ex"></param>
        public static void Error(Type type, Exception ex)
        {
            // Local time with no zone; the exception text includes its stack trace; a null type
            // throws.
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ERROR " + type.FullName + " " + ex);
        }
    }
}
