/*
 * Carries only a message string and adds no state or behavior of its own.
 */
using System;

namespace CydeDex.utility
{
    /// <summary>
    /// 自定义异常，Message 为显示给用户的提示
    /// </summary>
    public class MyException : Exception
    {
        public MyException(string message) : base(message)
        {
        }
    }
}
