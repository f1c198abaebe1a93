using System.Collections.Generic;
using System.Runtime.InteropServices;

// The cut lines of each sheet, with the sheets' sizes.
[ComVisible(false)]
public sealed class CutGeometry
{
	private List<List<double[]>> lines = new List<List<double[]>>();

	private List<double[]> sizes = new List<double[]>();

	// the number of sheets
	public int GetCount()
	{
		return this.lines.Count;
	}

	public void SetCount(int count)
	{
		while (this.lines.Count > count)
		{
			this.lines.RemoveAt(this.lines.Count - 1);
			this.sizes.RemoveAt(this.sizes.Count - 1);
		}
		while (this.lines.Count < count)
		{
			this.lines.Add(new List<double[]>());
			this.sizes.Add(new double[3]);
		}
	}

	public void SetSheetCount(int count)
	{
		this.SetCount(count);
	}

	public void SetSheetSize(int sheet, double width, double height, double trim)
	{
		this.sizes[sheet] = new double[] { width, height, trim };
	}

	public void AddLine(int sheet, double x1, double y1, double x2, double y2)
	{
		if (sheet >= this.lines.Count)
		{
			this.SetCount(sheet + 1);
		}
		this.lines[sheet].Add(new double[] { x1, y1, x2, y2 });
	}

	public void Clear()
	{
		this.lines.Clear();
		this.sizes.Clear();
	}

	public void Reset()
	{
		this.Clear();
	}

	public int GetLineCount(int sheet)
	{
		if (sheet < 0 || sheet >= this.lines.Count)
		{
			return 0;
		}
		return this.lines[sheet].Count;
	}

	public int GetTotalLineCount()
	{
		int count = 0;
		for (int i = 0; i < this.lines.Count; i++)
		{
			count += this.lines[i].Count;
		}
		return count;
	}

	public bool GetLine(int sheet, int index, out double x1, out double y1, out double x2, out double y2)
	{
		x1 = 0.0;
		y1 = 0.0;
		x2 = 0.0;
		y2 = 0.0;
		if (index < 0 || index >= this.GetLineCount(sheet))
		{
			return false;
		}
		double[] line = this.lines[sheet][index];
		x1 = line[0];
		y1 = line[1];
		x2 = line[2];
		y2 = line[3];
		return true;
	}

	// line index counted over all sheets, with its sheet
	public bool GetLineOverall(int index, out int sheet, out double x1, out double y1, out double x2, out double y2)
	{
		for (sheet = 0; sheet < this.lines.Count; sheet++)
		{
			if (index < this.lines[sheet].Count)
			{
				return this.GetLine(sheet, index, out x1, out y1, out x2, out y2);
			}
			index -= this.lines[sheet].Count;
		}
		sheet = -1;
		x1 = 0.0;
		y1 = 0.0;
		x2 = 0.0;
		y2 = 0.0;
		return false;
	}
}
