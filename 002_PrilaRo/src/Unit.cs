[System.Runtime.InteropServices.ComVisible(false)]
public abstract class Unit
{
    protected string unitName;

    protected string unitSymbol;

    /// <summary>
    /// 将值转换为内部单位。
    /// </summary>
    /// <param name="value">要转换的值。</param>
    /// <returns>已转换的值。</returns>
    public abstract double ConvertToBase(double value);

    /// <summary>
    /// 将内部值转换为单位值。
    /// </summary>
    /// <param name="value">要转换的值。</param>
    /// <returns>已转换的值。</returns>
    public abstract double ConvertFromBase(double value);

    public Unit(string symbol, string name)
    {
        unitName = name;
        unitSymbol = symbol;
    }

    public string GetName()
    {
        return unitName;
    }

    public string GetSymbol()
    {
        return unitSymbol;
    }
}

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ScaledUnit : Unit
{
    /// <summary>
    /// 转换系数。
    /// </summary>
    private double factor;

    /// <summary>
    /// The scale is base units per one of this unit, so a scale of 1000 turns 2 into 2000.
    /// </summary>
    public ScaledUnit(string symbol, string name, double scale) : base(symbol, name)
    {
        factor = scale;
    }

    public override double ConvertToBase(double value)
    {
        return value * factor;
    }

    public override double ConvertFromBase(double value)
    {
        // Because this is double division, a zero factor returns infinity or NaN instead of
        // throwing.
        return value / factor;
    }
}

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class RankineUnit : Unit
{
    public RankineUnit() : base("шR", "Rankine")
    {
    }

    /// <summary>
    /// Converts the value from degree Rankine (°R) to the base unit.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <returns>The converted value.</returns>
    public override double ConvertToBase(double value)
    {
        // This offset must match the one in ConvertFromBase so the two stay inverses. For example,
        // 500.67 gives (500.67 - 491.67) * 5 / 9, which is about 5 base units.
        return (value - 491.6700134277344) * 5.0 / 9.0;
    }

    /// <summary>
    /// Converts the value from the base unit to degree Rankine (°R).
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <returns>The converted value.</returns>
    public override double ConvertFromBase(double value)
    {
        // This undoes ConvertToBase: 5 base units give 5 * 9 / 5 + 491.67 = 500.67.
        return value * 9.0 / 5.0 + 491.6700134277344;
    }
}
