/*
 * Pins the text Formatter produces: abbreviated counts with k and M suffixes, comma grouping and
 * zero padding, and clock strings in colon, short and spelled-out forms. It also checks that the
 * two alternative game-time builders agree with asGameTime over a spread of whole seconds.
 */
using Xunit;

/// <summary>Formatter's number and clock texts.</summary>
public class FormatterTests
{
    [Theory]
    [InlineData(999, "999")]
    [InlineData(1000, "1 k")]
    [InlineData(1250, "1.2 k")]
    [InlineData(15500, "16 k")]
    [InlineData(2500000, "2.5 M")]
    public void BriefTruncatesBelowTen(int val, string text) { Assert.Equal(text, Formatter.brief(val)); }

    [Fact]
    public void CommaAndPadding()
    {
        Assert.Equal("1,234,567", 1234567.commaSep());
        Assert.Equal("01,234", Formatter.padLeft(1234, 6));
        // A small nonzero value gives an empty string; only an exact zero gives the supplied zero
        // text.
        Assert.Equal("", Formatter.brief(0.2f, "zero"));
        Assert.Equal("zero", Formatter.brief(0f, "zero"));
    }

    [Fact]
    public void Clocks()
    {
        Assert.Equal("1:02:05.5", Formatter.asTime(3725.5f, false, false, 1));
        Assert.Equal("0:05", Formatter.asTime(5f, true));
        Assert.Equal("1 hour, 2 minutes, 5 seconds", Formatter.asTime(3725f, false, true));
        for (int t = 0; t < 200; t += 7)
        {
            Assert.Equal(Formatter.asGameTime(t), Formatter.asGameTimeAppend(t));
            Assert.Equal(Formatter.asGameTime(t), Formatter.asGameTimeLookup(t));
        }
        Assert.Equal("1:05", Formatter.asGameTime(65));
    }
}
