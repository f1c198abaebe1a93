// Stands in for FlexCell.Grid (a commercial grid control, not served): the enums the project's code names.
namespace FlexCell
{
    /// <summary>Where a cell's text sits: horizontal part first, then vertical. General puts numbers right, text left.</summary>
    public enum AlignmentEnum
    {
        GeneralCenter,
        GeneralLeft,
        TopLeft,
        LeftCenter,
        CenterCenter,
        RightCenter,
        CenterAcrossSelection
    }

    /// <summary>What a cell shows and how the user edits it.</summary>
    public enum CellTypeEnum
    {
        TextBox,
        ComboBox,
        CheckBox,
        Button,
        Barcode
    }

    public enum BarcodeTypeEnum
    {
        Code39,
        QR
    }

    public enum MaskEnum
    {
        None,
        NumericInteger
    }

    /// <summary>What the user may paste into the grid with Ctrl+V.</summary>
    public enum ClipboardDataEnum
    {
        None,
        ClipboardText
    }

    public enum SortEnum
    {
        Ascending,
        Descending
    }

    public enum SortTypeEnum
    {
        Numeric
    }

    public enum SortIndicatorStyleEnum
    {
        Triangle,
        SolidTriangle
    }
}
