/*
 * Reduces an Excel number format string, given directly or looked up from a built-in id, to
 * descriptions of how its positive, negative and zero sections show a number. The constructor
 * splits the string on semicolons that are not inside quotes or brackets and not after a
 * backslash. ParseSection then turns each section into a short string of marks and reads from it
 * the decimal places, whether the number is plain, a percentage or a currency, and the symbol's
 * side and spacing. A section with date or time letters, text, General, elapsed time or no digit
 * placeholder gives null, and a fourth section is never parsed.
 */
using Elnerex.Data;

namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// An Excel number format read section by section: positive;negative;zero;text.
    /// </summary>
    internal class ExcelCellFormat
    {
        /// <summary>
        /// The built-in number formats that Excel defines, by id.
        /// </summary>
        internal enum PredefinedFormats
        {
            General = 0,
            Integer = 1,
            Decimal = 2,
            ThousandsInteger = 3,
            ThousandsDecimal = 4,
            CurrencyInteger = 5,
            CurrencyIntegerRed = 6,
            CurrencyDecimal = 7,
            CurrencyDecimalRed = 8,
            PercentInteger = 9,
            PercentDecimal = 10,
            Scientific = 11,
            Fraction = 12,
            FractionTwoDigits = 13,
            ShortDate = 14,
            DayMonthYear = 15,
            DayMonth = 16,
            MonthYear = 17,
            TimeAmPm = 18,
            TimeSecondsAmPm = 19,
            Time = 20,
            TimeSeconds = 21,
            DateTime = 22,
            AccountingInteger = 37,
            AccountingIntegerRed = 38,
            AccountingDecimal = 39,
            AccountingDecimalRed = 40,
            AlignedInteger = 41,
            AlignedCurrencyInteger = 42,
            AlignedDecimal = 43,
            AlignedCurrencyDecimal = 44,
            MinutesSeconds = 45,
            ElapsedTime = 46,
            MinutesSecondsTenths = 47,
            Engineering = 48,
            Text = 49
        }

        /// <summary>
        /// Worked example with CurrencyDecimal: the first section "$"#,##0.00_) marks as
        /// "$0000.00", giving two decimal places, symbol "$" and SymbolNumber. The second section,
        /// ("$"#,##0.00), marks as "($0000.00(" and, being a later section with a parenthesis,
        /// gives ParenthesisSymbolNumber.
        /// </summary>
        private static readonly Dictionary<PredefinedFormats, string> s_predefinedFormats = new Dictionary<PredefinedFormats, string>
        {
            { PredefinedFormats.General, "General" },
            { PredefinedFormats.Integer, "0" },
            { PredefinedFormats.Decimal, "0.00" },
            { PredefinedFormats.ThousandsInteger, "#,##0" },
            { PredefinedFormats.ThousandsDecimal, "#,##0.00" },
            { PredefinedFormats.CurrencyInteger, "\"$\"#,##0_);(\"$\"#,##0)" },
            { PredefinedFormats.CurrencyIntegerRed, "\"$\"#,##0_);[Red](\"$\"#,##0)" },
            { PredefinedFormats.CurrencyDecimal, "\"$\"#,##0.00_);(\"$\"#,##0.00)" },
            { PredefinedFormats.CurrencyDecimalRed, "\"$\"#,##0.00_);[Red](\"$\"#,##0.00)" },
            { PredefinedFormats.PercentInteger, "0%" },
            { PredefinedFormats.PercentDecimal, "0.00%" },
            { PredefinedFormats.Scientific, "0.00E+00" },
            { PredefinedFormats.Fraction, "# ?/?" },
            { PredefinedFormats.FractionTwoDigits, "# ??/??" },
            { PredefinedFormats.ShortDate, "m/d/yy" },
            { PredefinedFormats.DayMonthYear, "d-mmm-yy" },
            { PredefinedFormats.DayMonth, "d-mmm" },
            { PredefinedFormats.MonthYear, "mmm-yy" },
            { PredefinedFormats.TimeAmPm, "h:mm AM/PM" },
            { PredefinedFormats.TimeSecondsAmPm, "h:mm:ss AM/PM" },
            { PredefinedFormats.Time, "h:mm" },
            { PredefinedFormats.TimeSeconds, "h:mm:ss" },
            { PredefinedFormats.DateTime, "m/d/yy h:mm" },
            { PredefinedFormats.AccountingInteger, "#,##0_);(#,##0)" },
            { PredefinedFormats.AccountingIntegerRed, "#,##0_);[Red](#,##0)" },
            { PredefinedFormats.AccountingDecimal, "#,##0.00_);(#,##0.00)" },
            { PredefinedFormats.AccountingDecimalRed, "#,##0.00_);[Red](#,##0.00)" },
            { PredefinedFormats.AlignedInteger, "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)" },
            { PredefinedFormats.AlignedCurrencyInteger, "_(\"$\"* #,##0_);_(\"$\"* (#,##0);_(\"$\"* \"-\"_);_(@_)" },
            { PredefinedFormats.AlignedDecimal, "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)" },
            { PredefinedFormats.AlignedCurrencyDecimal, "_(\"$\"* #,##0.00_);_(\"$\"* (#,##0.00);_(\"$\"* \"-\"??_);_(@_)" },
            { PredefinedFormats.MinutesSeconds, "mm:ss" },
            { PredefinedFormats.ElapsedTime, "[h]:mm:ss" },
            { PredefinedFormats.MinutesSecondsTenths, "mm:ss.0" },
            { PredefinedFormats.Engineering, "##0.0E+0" },
            { PredefinedFormats.Text, "@" }
        };

        // currency symbols of the known cultures, such as kr or zł, which a format may quote
        private static readonly HashSet<string> s_cultureCurrencySymbols = new HashSet<string>(CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => c.NumberFormat.CurrencySymbol));

        /// <summary>
        /// An id without an entry, such as a value between 22 and 37, gives the empty format, whose
        /// sections all come out null.
        /// </summary>
        internal ExcelCellFormat(PredefinedFormats format)
            : this(s_predefinedFormats.TryGetValue(format, out var text) ? text : string.Empty)
        {
        }

        internal ExcelCellFormat(string format)
        {
            // SplitSections returns at least one element even for an empty string, so sections[0]
            // always exists.
            var sections = SplitSections(format ?? string.Empty);
            PositiveFormat = ParseSection(sections[0], true);
            // With a single section, the negative and zero formats are the same object as the
            // positive one. A present but empty section, as in "0;", parses to null instead of
            // falling back.
            NegativeFormat = sections.Count > 1 ? ParseSection(sections[1], false) : PositiveFormat;
            ZeroFormat = sections.Count > 2 ? ParseSection(sections[2], false) : PositiveFormat;
        }

        /// <summary>
        /// The first section; null when it is not a number format (General, text, date).
        /// </summary>
        internal NumericFormat PositiveFormat { get; }

        /// <summary>
        /// The second section, else the first.
        /// </summary>
        internal NumericFormat NegativeFormat { get; }

        /// <summary>
        /// The third section, else the first.
        /// </summary>
        internal NumericFormat ZeroFormat { get; }

        private static List<string> SplitSections(string format)
        {
            var sections = new List<string>();
            var start = 0;
            // Quoted text and bracketed tags are jumped over whole, and a backslash skips the next
            // character, so a ';' in any of them does not split; for example, 0;"a;b" gives two
            // sections.
            for (var i = 0; i < format.Length; i++)
            {
                switch (format[i])
                {
                    case '"':
                        i = ClosingIndex(format, i, '"');
                        break;
                    case '[':
                        i = ClosingIndex(format, i, ']');
                        break;
                    case '\\':
                        i++;
                        break;
                    case ';':
                        sections.Add(format.Substring(start, i - start));
                        start = i + 1;
                        break;
                }
            }

            // The text after the last ';' is always added, as an empty section when the format
            // ends with ';'.
            sections.Add(format.Substring(Math.Min(start, format.Length)));
            return sections;
        }

        private static int ClosingIndex(string format, int openIndex, char closing)
        {
            // An unclosed quote or bracket is taken to run to the end of the string, so the scan
            // stops there.
            var index = format.IndexOf(closing, openIndex + 1);
            return index < 0 ? format.Length : index;
        }

        // Reads a section into marks: '0' digit placeholder, '.' decimal point, 'E' exponent, '%' percent,
        // '$' currency symbol, ' ' space, '(' parenthesis; then tells the kind of number it formats.
        private static NumericFormat ParseSection(string section, bool first)
        {
            var marks = new StringBuilder();
            string symbol = null;
            for (var i = 0; i < section.Length; i++)
            {
                var c = section[i];
                // The checks run in this order, so quoted text and tags are read before any letter
                // test, and a d, m, y, h or s anywhere outside them ends the section as null.
                if (c == '"' || c == '[')
                {
                    var end = ClosingIndex(section, i, c == '"' ? '"' : ']');
                    var text = section.Substring(i + 1, Math.Max(0, end - i - 1));
                    // The loop's increment then steps past the closing character.
                    i = end;
                    // Quoted text goes to AddQuotedText. A tag starting with '$' may name a
                    // symbol, a tag of only h, m or s letters is elapsed time, and any other tag,
                    // such as [Red] or a condition, leaves no mark.
                    if (c == '"')
                    {
                        AddQuotedText(marks, text, ref symbol);
                    }
                    else if (text.StartsWith("$"))
                    {
                        // [$sym-locale]; a tag with only a locale names no symbol
                        AddSymbol(marks, text.Substring(1).Split('-')[0], ref symbol);
                    }
                    else if (Regex.IsMatch(text, "^[hms]+$", RegexOptions.IgnoreCase))
                    {
                        // elapsed time
                        return null;
                    }
                }
                else if (c == '_' || c == '*')
                {
                    // padding and fill take the next character
                    i++;
                }
                else if (c == '\\')
                {
                    // A backslash at the end of the section adds nothing.
                    if (++i < section.Length)
                    {
                        AddLiteral(marks, section[i], ref symbol);
                    }
                }
                else if (c == '0' || c == '#' || c == '?')
                {
                    // '0', '#' and '?' all count as digit placeholders, so "#,##0.00" and "0.00"
                    // both give two decimal places.
                    marks.Append('0');
                }
                else if (c == '.' || c == '%')
                {
                    marks.Append(c);
                }
                else if ((c == 'E' || c == 'e') && i + 1 < section.Length && (section[i + 1] == '+' || section[i + 1] == '-'))
                {
                    // 'E' counts as an exponent only when a sign follows, so "0.00E+00" becomes
                    // the marks "0.00E00".
                    marks.Append('E');
                }
                else if (c == '@' || "dmyhs".IndexOf(char.ToLowerInvariant(c)) >= 0 || string.Compare(section, i, "General", 0, 7, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // text, date, time or General
                    return null;
                }
                else
                {
                    // Other characters pass through AddLiteral, which keeps only spaces,
                    // parentheses and currency symbols, so commas, signs and letters such as 'x'
                    // drop out.
                    AddLiteral(marks, c, ref symbol);
                }
            }

            var tokens = marks.ToString();
            // A section with no digit placeholder, such as an empty section or one of only quoted
            // text, gives null.
            var firstDigit = tokens.IndexOf('0');
            if (firstDigit < 0)
            {
                return null;
            }

            var point = tokens.IndexOf('.');
            // Decimal places count the placeholders from the first point up to any 'E'; "0.00E00"
            // gives ".00", so 2, and with no point the count is 0.
            var decimalPart = point < 0 ? string.Empty : tokens.Substring(point).Split('E')[0];
            var decimalPlaces = decimalPart.Count(t => t == '0');
            if (symbol == null)
            {
                // Without a symbol, a '%' anywhere makes a percentage; a section with both a
                // symbol and a '%' becomes a currency.
                return tokens.Contains('%') ? new PercentageFormat(decimalPlaces) : new NumericFormat(decimalPlaces);
            }

            var symbolIndex = tokens.IndexOf('$');
            var symbolFirst = symbolIndex < firstDigit;
            // Searches backwards from the symbol for the last digit before it. For #,##0.00 "€"
            // the marks "0000.00 $" give symbolIndex 8, lastDigit 6 and between "0 ", so
            // NumberSpaceSymbol. lastDigit is used only when the symbol follows the number.
            var lastDigit = tokens.LastIndexOf('0', symbolIndex);
            var between = symbolFirst ? tokens.Substring(symbolIndex, firstDigit - symbolIndex) : tokens.Substring(lastDigit, symbolIndex - lastDigit);
            var positive = symbolFirst
                ? between.Contains(' ') ? PositiveCurrencyRepresentation.SymbolSpaceNumber : PositiveCurrencyRepresentation.SymbolNumber
                : between.Contains(' ') ? PositiveCurrencyRepresentation.NumberSpaceSymbol : PositiveCurrencyRepresentation.NumberSymbol;

            // the negative representations list the positive ones twice, first with a minus, then in parentheses;
            // a first section that also serves negatives shows them with a leading minus
            var negative = (NegativeCurrencyRepresentation)((int)positive + (!first && tokens.Contains('(') ? 4 : 0));
            // The cast relies on enum order: positive values 0 to 3 plus 4 give the Parenthesis
            // names. A later section with '(' and SymbolNumber therefore gives
            // ParenthesisSymbolNumber, while the first section keeps the Minus name even with
            // parentheses.
            return new CurrencyFormat(decimalPlaces, symbol, positive, negative);
        }

        private static void AddQuotedText(StringBuilder marks, string text, ref string symbol)
        {
            // All-blank quoted text becomes a single space mark whatever its length, empty quotes
            // add nothing, and quoted text that is not a symbol adds no mark.
            var trimmed = text.Trim();
            if (trimmed.Length == 0)
            {
                if (text.Length > 0)
                {
                    marks.Append(' ');
                }
            }
            else if (trimmed.Any(IsCurrencySymbol) || s_cultureCurrencySymbols.Contains(trimmed))
            {
                // Spaces inside the quotes around a symbol become space marks, so a quoted " €"
                // after the digits gives NumberSpaceSymbol.
                if (text.Length > text.TrimStart().Length)
                {
                    marks.Append(' ');
                }

                // Reached when a character is in the Unicode currency category or the whole
                // trimmed text is some culture's currency symbol, such as kr.
                AddSymbol(marks, trimmed, ref symbol);
                if (text.Length > text.TrimEnd().Length)
                {
                    marks.Append(' ');
                }
            }
        }

        private static void AddLiteral(StringBuilder marks, char c, ref string symbol)
        {
            if (c == ' ')
            {
                marks.Append(' ');
            }
            else if (c == '(' || c == ')')
            {
                // Both parentheses become '(' because later code only checks whether one is
                // present.
                marks.Append('(');
            }
            else if (IsCurrencySymbol(c))
            {
                AddSymbol(marks, c.ToString(), ref symbol);
            }
        }

        private static void AddSymbol(StringBuilder marks, string text, ref string symbol)
        {
            if (text.Length > 0)
            {
                // The first symbol found is kept; each later one still adds a '$' mark, but
                // IndexOf finds the first.
                symbol = symbol ?? text;
                marks.Append('$');
            }
        }

        private static bool IsCurrencySymbol(char c)
        {
            // True for characters in the Unicode currency symbol category, such as $, € and £.
            return char.GetUnicodeCategory(c) == UnicodeCategory.CurrencySymbol;
        }

        /// <summary>
        /// A section that formats a number.
        /// </summary>
        internal class NumericFormat
        {
            internal NumericFormat(int decimalPlaces)
            {
                DecimalPlaces = decimalPlaces;
            }

            /// <summary>
            /// The digit placeholders after the decimal point.
            /// </summary>
            internal int DecimalPlaces { get; }
        }

        /// <summary>
        /// A section that shows a number as a percentage.
        /// </summary>
        internal class PercentageFormat : NumericFormat
        {
            internal PercentageFormat(int decimalPlaces)
                : base(decimalPlaces)
            {
            }
        }

        /// <summary>
        /// A section that shows a number with a currency symbol.
        /// </summary>
        internal class CurrencyFormat : NumericFormat
        {
            /// <summary>
            /// Built only by ParseSection when a symbol was found; the negative representation
            /// reflects the section that produced it.
            /// </summary>
            internal CurrencyFormat(int decimalPlaces, string symbol, PositiveCurrencyRepresentation positiveRepresentation, NegativeCurrencyRepresentation negativeRepresentation)
                : base(decimalPlaces)
            {
                Symbol = symbol;
                PositiveRepresentation = positiveRepresentation;
                NegativeRepresentation = negativeRepresentation;
            }

            internal string Symbol { get; }

            internal PositiveCurrencyRepresentation PositiveRepresentation { get; }

            internal NegativeCurrencyRepresentation NegativeRepresentation { get; }
        }
    }
}
