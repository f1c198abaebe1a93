/*
 * Holds an ID, a width and a height, read from and written to the ID, Width and Height attributes.
 * The dimensions are FlexibleValue objects assigned from attribute text and written back as
 * display text. The numeric getters and setters, the perimeter and the area all use their numeric
 * values.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public class SizedItem : XmlSerializerBase
{
    private string id;

    protected override void OnReadAttributes()
    {
        this.id = this.ReadAttribute("ID");
        this.width.Assign(this.ReadAttribute("Width"));
        this.height.Assign(this.ReadAttribute("Height"));
    }

    protected override void OnWriteAttributes()
    {
        this.WriteAttribute("ID", this.id);
        this.WriteAttribute("Width", this.width.GetDisplayText());
        this.WriteAttribute("Height", this.height.GetDisplayText());
    }

    public double GetWidth()
    {
        return this.width.GetNumericValue();
    }

    public void SetWidth(double value)
    {
        this.width.SetNumericValue(value);
    }

    public FlexibleValue GetWidthDimension()
    {
        return this.width;
    }

    public double GetHeight()
    {
        return this.height.GetNumericValue();
    }

    public void SetHeight(double value)
    {
        this.height.SetNumericValue(value);
    }

    public FlexibleValue GetHeightDimension()
    {
        return this.height;
    }

    public string GetId()
    {
        return this.id;
    }

    public void SetId(string id)
    {
        this.id = id;
    }

    /// <summary>
    /// For example, width 3 and height 4 give 14.
    /// </summary>
    public double GetPerimeter()
    {
        return this.width.GetNumericValue() * 2.0 + this.height.GetNumericValue() * 2.0;
    }

    /// <summary>
    /// For the same example, width 3 and height 4 give 12.
    /// </summary>
    public double GetArea()
    {
        return this.width.GetNumericValue() * this.height.GetNumericValue();
    }

    private FlexibleValue width = new FlexibleValue();
    private FlexibleValue height = new FlexibleValue();
}
