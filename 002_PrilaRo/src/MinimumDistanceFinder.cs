using System.Runtime.InteropServices;

namespace PrilaRo
{
    /// <summary>Finds the smallest common divisor among added values. </summary>	
    [ComVisible(false)]
    public sealed class MinimumDistanceFinder
    {
        private bool IsMissing(int value, IntVector values)
        {
            for (int i = 0; i < values.GetCount(); i++)
            {
                if (values.Get(i) == value)
                    return false;
            }
            return true;
        }

        /// <summary>Add a value if it is not available in the list. </summary>
        /// <param name="value">Value; negative values are stored as positive. </param>
        public void AddFirstValue(int value)
        {
            if (value < 0)
                value = -value;
            if (IsMissing(value, firstValues))
            {
                firstValues.Add(value);
            }
        }
        /// <summary>Add a value if it is not available in the list. </summary>
        /// <param name="value">Value. </param>
        public void AddSecondValue(int value)
        {
            if (IsMissing(value, secondValues))
            {
                secondValues.Add(value);
            }
        }

        /// <summary>
        /// Calculates and retrieves the smallest greatest common divisor among the values.
        /// </summary>
        /// <returns>1 as soon as one of the divisors is 1. Otherwise, the smallest divisor found.</returns>
        public int FindMinimumDistance()
        {
            int num = int.MaxValue;

            secondValues.Clear();

            // divisors among pairs of values
            for (int i = 0; i < firstValues.GetCount(); i++)
            {
                for (int j = i + 1; j < firstValues.GetCount(); j++)
                {
                    int num2 = MathUtil.GreatestCommonDivisor(firstValues.Get(i), firstValues.Get(j));
                    if (num2 < num)
                    {
                        AddSecondValue(num2);
                        num = num2;
                    }
                    if (num == 1)
                        return 1;
                }
            }

            // divisors between the values and the divisors found above
            for (int i = 0; i < firstValues.GetCount(); i++)
            {
                for (int j = 0; j < secondValues.GetCount(); j++)
                {
                    int num2 = MathUtil.GreatestCommonDivisor(firstValues.Get(i), secondValues.Get(j));
                    if (num2 < num)
                    {
                        num = num2;
                    }
                    if (num == 1)
                        return 1;
                }
            }
            return num;
        }

        // nonnegative values
        private IntVector firstValues = new IntVector();

        // divisors found
        private IntVector secondValues = new IntVector();
    }
}
