using System;
using System.ComponentModel;
using System.Linq;

namespace Bravebex.Utils
{
    public static class EnumHelper
    {
        /// <summary>
        /// Der Text des [Description]-Attributs des Werts, sonst sein Name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            DescriptionAttribute description = value.GetType().GetField(value.ToString())?
                .GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return description?.Description ?? value.ToString();
        }
    }
}
