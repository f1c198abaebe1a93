/*
 * Converts numbers between units of the same kind through one shared registry built on first use.
 * Unit ids come in blocks of 4096, and the block number of an id picks one OffsetIndexedList of
 * units. A conversion goes from the source unit to the group's base scale and then to the target
 * unit. The private constructor fills the length, area, volume, mass and temperature groups,
 * registering each group before adding its entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class UnitRegistry
{
	/// <summary>
	/// The runtime runs this static constructor once, the first time Instance touches
	/// SingletonHolder, so every caller shares one registry.
	/// </summary>
	private class SingletonHolder
	{
		internal static readonly UnitRegistry instance;

		static SingletonHolder()
		{
			instance = new UnitRegistry();
		}
	}
	/// <summary>
	/// Indexed by block number. Slot 0 stays null because the lowest registered base is 4096.
	/// </summary>
	private List<OffsetIndexedList> groups = new List<OffsetIndexedList>();
	public static UnitRegistry Instance()
	{
		return UnitRegistry.SingletonHolder.instance;
	}
	private UnitRegistry()
	{
		this.RegisterAllGroups();
	}
	/// <summary>
	/// Pads with nulls, because a List indexer cannot set a slot at or past Count.
	/// </summary>
	private void EnsureGroupCount(int count)
	{
		for (int i = this.groups.Count; i < count; i++)
		{
			this.groups.Add(null);
		}
	}
	/// <summary>
	/// Example: 8195 / 4096 = 2, the area block. Ids 4096 to 8191 give 1.
	/// </summary>
	private int GetGroupIndex(ushort unitId)
	{
		return (int)(unitId / 4096);
	}
	public double ConvertValue(double value, ushort fromUnitId, ushort toUnitId)
	{
		this.GetGroupIndex(fromUnitId);
		// Both unit lookups use the group picked from toUnitId.
		int index = this.GetGroupIndex(toUnitId);
		OffsetIndexedList group = this.groups[index];
		Unit fromUnit = group.GetItem(fromUnitId);
		Unit toUnit = group.GetItem(toUnitId);
		return toUnit.ConvertFromBase(fromUnit.ConvertToBase(value));
	}
	/// <summary>
	/// An id in block 0 finds a null group, and an id past the last block is out of range, so both
	/// fail here.
	/// </summary>
	public double ToBaseUnit(double value, ushort unitId)
	{
		int index = this.GetGroupIndex(unitId);
		OffsetIndexedList group = this.groups[index];
		Unit unit = group.GetItem(unitId);
		return unit.ConvertToBase(value);
	}
	public double FromBaseUnit(double value, ushort unitId)
	{
		int index = this.GetGroupIndex(unitId);
		OffsetIndexedList group = this.groups[index];
		Unit unit = group.GetItem(unitId);
		return unit.ConvertFromBase(value);
	}
	/// <summary>
	/// The slot comes from the list's base index. A later group in the same block replaces the
	/// earlier one.
	/// </summary>
	public void RegisterGroup(OffsetIndexedList group)
	{
		int index = this.GetGroupIndex(group.GetBaseIndex());
		if (this.groups.Count <= index)
		{
			this.EnsureGroupCount(index + 1);
		}
		this.groups[index] = group;
	}
	/// <summary>
	/// Returns null for block 0, and throws for blocks beyond the end of the list.
	/// </summary>
	public OffsetIndexedList GetGroup(ushort unitId)
	{
		int index = this.GetGroupIndex(unitId);
		return this.groups[index];
	}
	/// <summary>
	/// Factors give each unit's size in meters, the 1.0 entry; an inch is 0.0254. Ids, not call
	/// order, identify units, so yards at 4102 may come before miles at 4101.
	/// </summary>
	private void RegisterLengthUnits(OffsetIndexedList group)
	{
		this.RegisterGroup(group);
		group.SetEntry(4096, "m", "Meters", 1.0);
		group.SetEntry(4097, "cm", "Centimeters", 0.01);
		group.SetEntry(4098, "km", "Kilometers", 1000.0);
		group.SetEntry(4099, "in", "Inches", 0.0254);
		group.SetEntry(4100, "ft", "Feet", 0.30479999999999996);
		group.SetEntry(4102, "yd", "Yards", 0.9143999999999999);
		group.SetEntry(4101, "mi", "Miles", 1609.3439999999998);
		group.SetEntry(4103, "mm", "Millimeters", 0.001);
		group.SetEntry(4104, "dm", "Decimeters", 0.1);
		group.SetEntry(4105, "dam", "Decameters", 10.0);
		group.SetEntry(4106, "hm", "Hectometers", 100.0);
		group.SetEntry(4107, "Mm", "Megameters", 1000000.0);
		group.SetEntry(4112, "Gm", "Gigameters", 1000000000.0);
		group.SetEntry(4113, "nmi", "Nautical Miles", 1852.0);
		group.SetEntry(4108, "µµ", "Micromicrons", 1E-12);
		group.SetEntry(4109, "Å", "Angstroms", 1E-10);
		group.SetEntry(4110, "mµ", "Millimicrons", 1E-09);
		group.SetEntry(4111, "µ", "Microns", 1E-06);
		group.SetEntry(4114, "AU", "Astronomical Units", 149598000000.0);
		group.SetEntry(4115, "ly", "Light Years", 9460528404879358.0);
		group.SetEntry(4116, "pc", "Parsecs", 30856802484953068.0);
		group.SetEntry(4117, "cubit", "Cubits", 0.4572);
		group.SetEntry(4118, "fath", "Fathoms", 1.8287999999999998);
		group.SetEntry(4119, "fur", "Furlongs", 201.16799999999998);
		group.SetEntry(4120, "hand", "Hands", 0.1016);
		group.SetEntry(4121, "pace", "Paces", 0.762);
		group.SetEntry(4122, "rod", "Rods", 5.0291999999999994);
		group.SetEntry(4123, "chain", "Chains", 20.116799999999998);
		group.SetEntry(4124, "link", "Links", 0.20116799999999999);
		group.SetEntry(4125, "pc", "Picas", 0.0042175176);
		group.SetEntry(4126, "pt", "Points", 0.0003514598);
	}
	/// <summary>
	/// Factors are in square meters, so a square foot is 0.3048 squared, 0.09290304.
	/// </summary>
	private void RegisterAreaUnits(OffsetIndexedList group)
	{
		this.RegisterGroup(group);
		group.SetEntry(8192, "m²", "Square Meters", 1.0);
		group.SetEntry(8193, "cm²", "Square Centimeters", 1E-04);
		group.SetEntry(8195, "in²", "Square Inches", 0.00064516);
		group.SetEntry(8196, "ft²", "Square Feet", 0.09290303999999998);
		group.SetEntry(8198, "yd²", "Square Yards", 0.8361273599999998);
		group.SetEntry(8199, "mm²", "Square Millimeters", 1E-06);
		group.SetEntry(8194, "km²", "Square Kilometers", 1000000.0);
		group.SetEntry(8200, "dm²", "Square Decimeters", 0.01);
		group.SetEntry(8201, "dam²", "Square Decameters", 100.0);
		group.SetEntry(8202, "hm²", "Square Hectometers", 10000.0);
		group.SetEntry(8197, "mi²", "Square Miles", 2589988.1103359996);
		group.SetEntry(8203, "acre", "Acres", 4046.856422399999);
		group.SetEntry(8204, "ca", "Centares", 1.0);
		group.SetEntry(8205, "a", "Ares", 100.0);
		group.SetEntry(8206, "ha", "Hectares", 10000.0);
		group.SetEntry(8207, "rod", "Square Rods", 25.292852639999996);
	}
	/// <summary>
	/// Factors are in cubic meters; a liter is 0.001, so a milliliter, 1E-06, equals a cubic
	/// centimeter.
	/// </summary>
	private void RegisterVolumeUnits(OffsetIndexedList group)
	{
		this.RegisterGroup(group);
		group.SetEntry(12288, "m³", "Cubic Meters", 1.0);
		group.SetEntry(12289, "cm³", "Cubic Centimeters", 1E-06);
		group.SetEntry(12292, "in³", "Cubic Inches", 1.6387064E-05);
		group.SetEntry(12293, "ft³", "Cubic Feet", 0.02831684659199999);
		group.SetEntry(12296, "mm³", "Cubic Millimeters", 1E-09);
		group.SetEntry(12297, "dm³", "Cubic Decimeters", 0.001);
		group.SetEntry(12298, "dam³", "Cubic Decameters", 1000.0);
		group.SetEntry(12299, "hm³", "Cubic Hectometers", 1000000.0);
		group.SetEntry(12290, "km³", "Cubic Kilometers", 1000000000.0);
		group.SetEntry(12294, "yd³", "Cubic Yards", 0.7645548579839997);
		group.SetEntry(12295, "mi³", "Cubic Miles", 4168181825.4405785);
		group.SetEntry(12300, "ml", "MilliLiters", 1E-06);
		group.SetEntry(12301, "cl", "CentiLiters", 1E-05);
		group.SetEntry(12302, "dl", "DeciLiters", 0.0001);
		group.SetEntry(12291, "l", "Liters", 0.001);
		group.SetEntry(12303, "dal", "DecaLiters", 0.01);
		group.SetEntry(12304, "hl", "HectoLiters", 0.1);
		group.SetEntry(12305, "kl", "KiloLiters", 1.0);
		group.SetEntry(12306, "ac ft", "Acre Feet", 1233.4818375475195);
		group.SetEntry(12307, "ac in", "Acre Inches", 102.79015312895997);
		group.SetEntry(12308, "cd", "Cords", 3.6245563637759988);
		group.SetEntry(12309, "cd ft", "Cord Feet", 0.45306954547199985);
		group.SetEntry(12310, "dst", "Decisteres", 0.1);
		group.SetEntry(12311, "st", "Steres", 1.0);
		group.SetEntry(12312, "dast", "Decasteres", 10.0);
		group.SetEntry(12313, "fl gal", "Fluid Gallons", 0.0037854117839999997);
		group.SetEntry(12314, "fl qt", "Fluid Quarts", 0.0009463529459999999);
		group.SetEntry(12315, "fl pt", "Fluid Pints", 0.00047317647299999996);
		group.SetEntry(12316, "c", "Fluid Cups", 0.00023658823649999998);
		group.SetEntry(12317, "gi", "Fluid Gills", 0.00011829411824999999);
		group.SetEntry(12318, "oz", "Fluid Ounces", 2.9573529562499998E-05);
		group.SetEntry(12319, "tbsp", "Fluid Tablespoons", 1.4786764781249999E-05);
		group.SetEntry(12320, "tsp", "Fluid Teaspoons", 4.92892159375E-06);
		group.SetEntry(12321, "gal", "Dry Gallons", 0.00440488377086);
		group.SetEntry(12322, "qt", "Dry Quarts", 0.001101220942715);
		group.SetEntry(12323, "pt", "Dry Pints", 0.0005506104713575);
		group.SetEntry(12324, "pk", "Dry Pecks", 0.00880976754172);
		group.SetEntry(12325, "bk", "Dry Buckets", 0.01761953508344);
		group.SetEntry(12326, "bu", "Dry Bushels", 0.03523907016688);
		group.SetEntry(12327, "UK gal", "UK Gallons", 0.00454609);
		group.SetEntry(12328, "ptl", "UK Pottles", 0.002273045);
		group.SetEntry(12329, "UK qt", "UK Quarts", 0.0011365225);
		group.SetEntry(12330, "UK pt", "UK Pints", 0.00056826125);
		group.SetEntry(12331, "UK gi", "UK Gills", 0.0001420653125);
		group.SetEntry(12332, "UK oz", "UK Ounces", 2.84130625E-05);
		group.SetEntry(12333, "UK pk", "UK Pecks", 0.00909218);
		group.SetEntry(12334, "UK bk", "UK Buckets", 0.01818436);
		group.SetEntry(12335, "UK bu", "UK Bushels", 0.03636872);
	}
	/// <summary>
	/// Factors are in grams; a pound is 453.59237 g and a kilogram 1000.
	/// </summary>
	private void RegisterMassUnits(OffsetIndexedList group)
	{
		this.RegisterGroup(group);
		group.SetEntry(16384, "g", "Grams", 1.0);
		group.SetEntry(16385, "ng", "Nanograms", 1E-09);
		group.SetEntry(16386, "зg", "Micrograms", 1E-06);
		group.SetEntry(16387, "mg", "Milligrams", 0.001);
		group.SetEntry(16388, "cg", "Centigrams", 0.01);
		group.SetEntry(16389, "dg", "Decigrams", 0.1);
		group.SetEntry(16390, "dag", "Decagrams", 10.0);
		group.SetEntry(16391, "hg", "Hectograms", 100.0);
		group.SetEntry(16392, "kg", "Kilograms", 1000.0);
		group.SetEntry(16393, "t", "Metric Tons", 1E+06);
		group.SetEntry(16394, "dr", "Drams", 1.7718451953125);
		group.SetEntry(16395, "gr", "Grains", 0.06479891);
		group.SetEntry(16396, "UK tn", "Long Tons", 1.0160469088000001E+06);
		group.SetEntry(16397, "US tn", "Tons", 907184.74);
		group.SetEntry(16398, "oz", "Ounces", 28.349523125);
		group.SetEntry(16399, "lb", "Pounds", 453.59237);
	}
	/// <summary>
	/// Celsius is the 1.0 entry. The other scales use their own Unit objects, because they differ
	/// by offsets a single factor cannot express, such as 0 °C being 32 °F.
	/// </summary>
	private void RegisterTemperatureUnits(OffsetIndexedList group)
	{
		this.RegisterGroup(group);
		group.SetEntry(20480, "°C", "Celsius", 1.0);
		group.SetItem(20481, new KelvinUnit());
		group.SetItem(20482, new FahrenheitScale());
		group.SetItem(20483, new RankineUnit());
		group.SetItem(20484, new ReaumurScale());
	}
	/// <summary>
	/// Each list's base is the first id of its block, so RegisterGroup puts length in slot 1
	/// through temperature in slot 5.
	/// </summary>
	private void RegisterAllGroups()
	{
		this.RegisterLengthUnits(new OffsetIndexedList(4096));
		this.RegisterAreaUnits(new OffsetIndexedList(8192));
		this.RegisterVolumeUnits(new OffsetIndexedList(12288));
		this.RegisterMassUnits(new OffsetIndexedList(16384));
		this.RegisterTemperatureUnits(new OffsetIndexedList(20480));
	}
}
