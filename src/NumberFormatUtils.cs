/*
 * Converts between doubles and short display strings with magnitude suffixes. Format picks the
 * largest suffix not above the value and truncates to the given decimals. Unform turns such a
 * string back into a plain invariant-culture number. FormatSeparators regroups integer digits with
 * dots and puts a comma before the fraction. QuotaViewer pairs Format and Unform to tween the
 * numbers it shows.
 */
using System;
using System.Globalization;

public static class NumberFormatUtils {
    /// <summary>
    /// Ordered from largest to smallest, so the first entry not above the number wins; the exponent
    /// check in Format reads suffixes[0] as the largest.
    /// </summary>
    private static readonly (double Value, string Suffix)[] suffixes = new (double, string)[] {
        (1e18, "Qi"),
        (1e15, "Qa"),
        (1e12, "T"),
        (1e9, "B"),
        (1e6, "M"),
        (1e3, "K")
    };

    public static string Format(double number, int decimals = 2, double formatThreshold = 1000) {
        double absNumber = Math.Abs(number);

        if (absNumber < formatThreshold) {
            // Below the threshold no suffix is added; these "F" strings use the current culture.
            return number.ToString($"F{decimals}");
        }

        // From 1e21 upward, scientific notation is used instead, e.g. 2.5e21 gives "2.5E21".
        if (absNumber >= suffixes[0].Value * 1000) {
            return number.ToString($"0.##E0"); // экспонента
        }

        foreach (var (value, suffix) in suffixes) {
            if (absNumber >= value) {
                double displayValue = number / value;

                double mult = Math.Pow(10, decimals);
                // Truncates rather than rounds: 1999 with 2 decimals gives 1.999, then 199.9 is
                // truncated to 199, so the result is "1.99K", not "2.00K".
                double truncatedValue = Math.Truncate(displayValue * mult) / mult;

                return truncatedValue.ToString($"F{decimals}") + suffix;
            }
        }

        // Reached only when formatThreshold is below 1000 and the number is too, e.g. threshold
        // 100 with number 500.
        return number.ToString($"F{decimals}");
    }

    public static string Unform(string text) {
        if (string.IsNullOrWhiteSpace(text))
            return text;

        string trimmed = text.Trim();
        if (trimmed.Length == 0)
            return trimmed;

        // The sign is split off so the suffix scan and the parse see only digits and letters.
        bool isNegative = trimmed.StartsWith("-");
        string body = isNegative ? trimmed.Substring(1) : trimmed;

        string suffix = string.Empty;
        int numEnd = body.Length;
        // Trailing letters are taken as the suffix, e.g. "-1.5K" gives body "1.5" and suffix "K".
        while (numEnd > 0 && char.IsLetter(body[numEnd - 1])) {
            numEnd--;
        }
        if (numEnd < body.Length) {
            suffix = body.Substring(numEnd);
        }

        // Commas become dots so a decimal comma still parses under the invariant culture; text
        // that does not parse is returned unchanged.
        if (!double.TryParse(
                body.Substring(0, numEnd).Replace(",", "."),
                NumberStyles.Float,
                CultureInfo.InvariantCulture,
                out double numberVal)) {
            return text;
        }

        // A case-insensitive match multiplies by the suffix value, so "-1.5K" gives "-1500"; an
        // unknown suffix falls through to the plain number below, and its letters are dropped.
        foreach (var (value, sfx) in suffixes) {
            if (suffix.Equals(sfx, StringComparison.OrdinalIgnoreCase)) {
                double scaled = numberVal * value;
                // The custom pattern never uses exponent notation, so "2Qi" gives
                // "2000000000000000000".
                string result = scaled.ToString("0.############################", CultureInfo.InvariantCulture);
                return isNegative ? "-" + result : result;
            }
        }

        return isNegative
            ? "-" + numberVal.ToString(CultureInfo.InvariantCulture)
            : numberVal.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatSeparators(string formattedNumber) {
        if (string.IsNullOrEmpty(formattedNumber))
            return formattedNumber;

        int i = formattedNumber.Length;
        // The trailing letter suffix is set aside and appended unchanged at the end.
        while (i > 0 && char.IsLetter(formattedNumber[i - 1])) {
            i--;
        }

        string numberPart = formattedNumber.Substring(0, i);
        string suffixPart = formattedNumber.Substring(i);

        // The first dot or comma is taken as the decimal point.
        int decimalSeparatorIndex = numberPart.IndexOfAny(new char[] { '.', ',' });
        string integerPart = decimalSeparatorIndex >= 0
            ? numberPart.Substring(0, decimalSeparatorIndex)
            : numberPart;
        string fractionalPart = decimalSeparatorIndex >= 0
            ? numberPart.Substring(decimalSeparatorIndex + 1)
            : string.Empty;

        // The minus sign is removed before grouping so it is not counted as a digit.
        bool isNegative = integerPart.StartsWith("-");
        string unsignedIntegerPart = isNegative ? integerPart.Substring(1) : integerPart;

        string formattedIntegerPart = unsignedIntegerPart;
        // Dots are inserted every three digits from the right, starting at the right end so
        // earlier indices stay valid, e.g. "1234567.5" becomes "1.234.567,5".
        for (int j = unsignedIntegerPart.Length - 3; j > 0; j -= 3) {
            formattedIntegerPart = formattedIntegerPart.Insert(j, ".");
        }

        string formattedInteger = (isNegative ? "-" : string.Empty) + formattedIntegerPart;
        string formattedNumberPart = decimalSeparatorIndex >= 0
            ? formattedInteger + "," + fractionalPart
            : formattedInteger;

        return formattedNumberPart + suffixPart;
    }
}
