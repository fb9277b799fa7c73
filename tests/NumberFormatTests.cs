/*
 * Checks that Unform turns K, M or b suffixed text, written with a dot or a comma, into
 * whole-number strings, and that Format stays plain below the threshold but truncates above it.
 */
using System.Globalization;
using Xunit;

public class NumberFormatTests
{
    [Theory]
    [InlineData("1.50K", "1500")]
    [InlineData("-2,5M", "-2500000")]
    [InlineData("7b", "7000000000")]
    public void UnformReadsSuffixesBack(string text, string expected)
    {
        Assert.Equal(expected, NumberFormatUtils.Unform(text));
    }

    [Theory]
    [InlineData(999.5, 2, 1000, "999.50")]
    [InlineData(5000, 1, 10000, "5000.0")]
    [InlineData(1999, 2, 1000, "1.99K")]
    [InlineData(-2500, 2, 1000, "-2.50K")]
    [InlineData(1234567, 1, 1000, "1.2M")]
    [InlineData(2e21, 2, 1000, "2E21")]
    public void FormatIsPlainBelowTheThresholdAndTruncatesSuffixes(double number, int decimals, double threshold, string expected)
    {
        // Invariant culture pins the decimal separator to a dot, so the expected text does not
        // follow the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(expected, NumberFormatUtils.Format(number, decimals, threshold));
    }
}
