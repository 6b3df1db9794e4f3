/*
 * Wraps a caller-supplied message for database-layer failures; Message returns that text
 * unchanged.
 */
using System;

namespace ElleLix.AlarmGrid.Common.Exception
{
    /// <summary>
    /// db工作中遇到的Exception，通常是由用户AlarmGrid.ini文件的格式异常和
    /// 没有相应权限等引发，这些Exception在上层被捕获 
    /// </summary>
    public class DBException : UserException
    {
         public DBException(string message) : base(message)
        {
        }
    }
}
