/*
 * Picks a display color for any object by reading a public ColorId property through reflection, so
 * items of unrelated types can be colored without sharing a base type.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace HSMControlApplication
{
    public class ItemColorProvider : IItemColorProvider
    {
        public Color GetItemColor(object item)
        {
            PropertyInfo colorIdProperty = item.GetType().GetProperty("ColorId");
            if (colorIdProperty != null)
            {
                // A ColorId whose value is not a boxed int, such as null or a string, reads as 0
                // and so goes down the same path as an explicit 0.
                int colorIdPropertyValue = colorIdProperty.GetValue(item, null) is int ? (int)colorIdProperty.GetValue(item, null) : 0;
                switch (colorIdPropertyValue)
                {
                    case 0:
                        throw new Exception();
                    case 1:
                        return Color.Black;
                    case 2:
                        return Color.Red;
                    default:
                        throw new NotSupportedException();
                }
            }
            else
            {
                // Objects with no ColorId property at all get black rather than an exception.
                return Color.Black;
            }
        }
    }
}
