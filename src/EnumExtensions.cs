using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MyLib
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the DescriptionAttribute text of the enum field named by ToString(), or that
        /// name itself when the attribute is absent.
        /// </summary>
        public static string GetDescription(this Enum e)
        {
            // A value with no single named field (combined flags or an undefined number) yields no
            // FieldInfo, and then ToString() is returned.
            FieldInfo fi = e.GetType().GetField(e.ToString());
            DescriptionAttribute attr = fi?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            if (attr == null)
            {
                return e.ToString();
            }
            else
            {
                return attr.Description;
            }
        }
    }

    /// <summary>
    /// 表示硬件不受支持.
    /// </summary>
    public class HardwareNotSupportedException : NotSupportedException
    {
        /// <summary>
        /// Signals that the hardware in use is not supported; it derives from NotSupportedException
        /// so existing handlers for that type still catch it.
        /// </summary>
        public HardwareNotSupportedException()
        {
        }

        public HardwareNotSupportedException(string message) : base(message)
        {
        }

        public HardwareNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
