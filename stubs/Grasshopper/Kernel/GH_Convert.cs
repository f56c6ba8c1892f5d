// Stand-in for the Grasshopper SDK: the conversions that goo casting and attributes rely on.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Grasshopper.Kernel
{
    public static class GH_Convert
    {
        public static Rectangle ToRectangle(RectangleF rectangle) => Rectangle.Round(rectangle);

        /// <summary>Number, integer, text and boolean conversions; value is left as it is when none applies.</summary>
        internal static bool ToPrimitive<T>(object source, ref T value)
        {
            if (!(source is IConvertible)) return false;
            try
            {
                value = (T)Convert.ChangeType(source, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }

        internal static bool ToColor(object source, ref Color value)
        {
            if (source is Color color)
            {
                value = color;
                return true;
            }
            if (!(source is string text)) return false;
            var parts = text.Split(',');
            if (parts.Length == 3 || parts.Length == 4)
            {
                var channels = parts.Select(p => int.TryParse(p.Trim(), out int c) && c >= 0 && c <= 255 ? c : -1).ToArray();
                if (channels.Contains(-1)) return false;
                value = channels.Length == 3
                    ? Color.FromArgb(channels[0], channels[1], channels[2])
                    : Color.FromArgb(channels[0], channels[1], channels[2], channels[3]);
                return true;
            }
            try
            {
                color = ColorTranslator.FromHtml(text.Trim());
            }
            catch (Exception)
            {
                return false;
            }
            if (color.IsEmpty || (color.ToArgb() == 0 && !color.IsKnownColor)) return false;
            value = color;
            return true;
        }
    }
}
