/*
 * Appends ints, optionally zero-padded, by writing digit characters straight into the builder. It
 * also expands a small format pattern whose braced items pick one of two arguments.
 */
using System.Text;

namespace ZenriTec.Objects.Base
{
    /// <summary>
    /// Writes numbers into a StringBuilder digit by digit, so texts updated every frame build no
    /// new strings.
    /// </summary>
    public static class StringBuilderExtensions
    {
        public static StringBuilder Concat(this StringBuilder builder, int value)
        {
            return Concat(builder, value, 1);
        }

        /// <summary>
        /// Supports "{0}" and "{0:00}" style items with int arguments; the zeros give the padding.
        /// </summary>
        public static StringBuilder ConcatFormat<A>(this StringBuilder builder, string format, A arg1)
        {
            // Passes 0 as the second argument, so an item whose index is not 0 writes 0.
            return ConcatFormat(builder, format, arg1, 0);
        }

        public static StringBuilder ConcatFormat<A, B>(this StringBuilder builder, string format, A arg1, B arg2)
        {
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] != '{')
                {
                    builder.Append(format[i]);
                    continue;
                }
                int end = format.IndexOf('}', i);
                int colon = format.IndexOf(':', i, end - i);
                // Only the character after the brace picks the argument: '0' gives arg1, anything
                // else gives arg2. Arguments must box ints, or the cast throws.
                object arg = format[i + 1] == '0' ? (object)arg1 : arg2;
                // The padding is the count of characters after the colon: "{0:00}" has end 5 and
                // colon 2, giving 5 - 2 - 1 = 2.
                Concat(builder, (int)arg, colon < 0 ? 1 : end - colon - 1);
                i = end;
            }
            return builder;
        }

        static StringBuilder Concat(StringBuilder builder, int value, int padding)
        {
            if (value < 0)
            {
                builder.Append('-');
                value = -value;
            }
            int length = 0;
            for (int rest = value; rest > 0 || length < padding; rest /= 10)
            {
                length++;
            }
            builder.Append('0', length);
            // Zeros were appended for every place, and these overwrite them from the end, lowest
            // digit first. For example, 42 with padding 1 counts 2 places and writes '2', then
            // '4'.
            for (int i = builder.Length - 1; length-- > 0; i--, value /= 10)
            {
                builder[i] = (char)('0' + value % 10);
            }
            return builder;
        }
    }
}
