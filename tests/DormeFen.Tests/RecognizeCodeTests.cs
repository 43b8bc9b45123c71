/*
 * xUnit tests of RecognizeCode.Recognize. By these expectations it returns "0:null" for a valid
 * script and "1:n" for a rejected one, where n is the 1-based number of the offending line.
 */
using DormeFen;
using Xunit;

namespace DormeFen.Tests
{
    /// <summary>
    /// RecognizeCode keeps its state in static fields: its tests stay in this one class.
    /// </summary>
    public class RecognizeCodeTests
    {
        [Fact]
        public void Spustit_AcceptsVariableRepeatAndBrush()
        {
            string script = "%a = 50\nnekresli()\nposun(20)\nkresli()\nopakuj(4){\nposun(%a)\nvpravo(90)\n}\nvlevo(45)";
            // One script covers a variable, pen up and down, a four-fold loop that uses the
            // variable, and turns in both directions.
            Assert.Equal("0:null", RecognizeCode.Recognize(script));
        }

        [Theory]
        [InlineData("posun(10)\nskok(5)", "1:2")]
        [InlineData("%a = 5\nposun(%b)", "1:2")]
        [InlineData("vpravo(abc)", "1:1")]
        [InlineData("opakuj(2){\nopakuj(3){\nposun(5)\n}", "1:2")]
        [InlineData("posun(5)\nopakuj(2){\nposun(5)", "1:2")]
        [InlineData("%a = 5\n%a = 6", "1:2")]
        [InlineData("%a = x", "1:1")]
        public void Recognize_RejectsBadLine(string script, string expected)
        {
            Assert.Equal(expected, RecognizeCode.Recognize(script));
        }

        [Fact]
        public void Recognize_ReadsPastEmptyLine()
        {
            Assert.Equal("1:4", RecognizeCode.Recognize("%a = 50\n\nposun(%a)\nvlevo(9O)"));
        }
    }
}
