using Xunit;

namespace LabelPrinting.Tests
{
    // The engine's lower layer: fractions and feet-inches.
    public class EngineFoundationTests
    {
        [Theory]
        [InlineData("0/16\"", 14.75, "1' 2 3/4\"")]
        [InlineData("0/8", 0.3333333, "1/3\"")]
        [InlineData("0/8", 0.95, "1\"")] // no fraction with a one-digit denominator comes nearer
        [InlineData("0/100", 0.37, "37/100\"")]
        public void NumbersBecomeTheNearestFractionTheFormatAllows(string format, double value, string printed)
        {
            FlexibleValue number = new FlexibleValue();
            number.SetFormat(format);
            number.SetNumericValue(value);
            Assert.Equal(printed, number.GetFormattedText());
        }

        internal static IntVector Vector(params int[] values)
        {
            IntVector vector = new IntVector();
            foreach (int value in values)
            {
                vector.Add(value);
            }
            return vector;
        }
    }
}
