/*
 * Supplies the product-specific values a LicenseManager base asks for: name strings, key factor,
 * trial length and the stored key, which is whatever Suffix holds.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ProductInfo : LicenseManager
{

    public string Suffix = string.Empty;

    public ProductInfo() 
        : base(true)
    {
    }

    /// <summary>
    /// Builds the name by raising each character code of the encoded string by 3 plus its position.
    /// </summary>
    protected override string ProductName() 
    {
        string result = string.Empty;
        string encoded = "JOJJN*%EA9";
        for (int i = 0; i < encoded.Length; i++)
        {
            int code = (int)encoded[i];
            code += 3 + i;
            result += Convert.ToChar(code);
        }
        return result;
    }

    protected override int KeyFactor()
    {
        return 337;
    }

    protected override string CompanyName()
    {
        return "CutGLib";
    }

    protected override int GetTrialDays()
    {
        return 30;
    }

    protected override string GetStoredKey()
    {
        return this.Suffix;
    }
}
