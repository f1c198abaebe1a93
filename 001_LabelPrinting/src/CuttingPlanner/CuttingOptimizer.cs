/*
 * Builds a cutting layout by trying each stock sheet in turn and keeping the candidate layout with
 * the highest yield. For each sheet, Optimize sorts the shared part list by piece area. It seeds
 * candidates by placing each rows-by-columns block of the largest part that fits and has enough
 * pieces at the sheet origin. It then keeps handing unfinished candidates to ExpandCandidate,
 * which fills a candidate's first free segment with the part whose block leaves the least leftover
 * along one edge and splits the rest into up to two new segments. NoPartFits marks a candidate
 * complete when no part with pieces left fits any of its segments, and GetRemainingQuantity
 * supplies those counts by subtracting what a candidate has already placed. The search for a sheet
 * stops when every candidate is complete or the expansion count reaches maxIterations, and the
 * winner across sheets is read through GetBestLayout.
 */
using System;
using System.Collections;

namespace CuttingPlanner
{
    class CuttingOptimizer
    {
	/// <summary>
	/// Stock units tried as sheets; each is read as a Geometry.Unit and gets its own search in
	/// Optimize.
	/// </summary>
	private ArrayList sheets;
	/// <summary>
	/// After construction this is the caller's list itself, so SortParts reorders the caller's
	/// parts in place.
	/// </summary>
	private ArrayList parts;
	/// <summary>
	/// Yield at or above which a seed candidate is marked complete; it stays 0 until
	/// SetCompletionThreshold is called.
	/// </summary>
	private double completionThreshold;
	/// <summary>
	/// Leftover above which ExpandCandidate returns two split variants instead of one; each extra
	/// variant can double the candidates carried into the next round.
	/// </summary>
	private double wasteTolerance;
	/// <summary>
	/// Holds an empty candidate until Optimize runs; afterwards it is the winning layout, or null
	/// when no sheet produced any candidate.
	/// </summary>
	private Model.Candidate bestLayout;
	/// <summary>
	/// Sum of all requested piece counts, used only as the divisor of the count terms in SortParts.
	/// Example: parts with counts 30 and 70 give 100.
	/// </summary>
	private int totalQuantity;
	/// <summary>
	/// Budget of expansions per sheet, counting the seed candidates; when it runs out, unfinished
	/// candidates are ranked as they stand.
	/// </summary>
	private int maxIterations;

	/// <summary>
	/// The lists passed in replace the empty ones created first, so the optimizer shares them with
	/// the caller; totalQuantity is summed once here and does not follow later count changes.
	/// </summary>
	internal CuttingOptimizer(ArrayList sheets, ArrayList parts)
	{
	    this.sheets = new ArrayList();
	    this.parts = new ArrayList();
	    wasteTolerance = 10;
	    bestLayout = new Model.Candidate();
	    maxIterations = 40000;
	    this.sheets = sheets;
	    this.parts = parts;
	    for (int i = 0; i <= this.parts.Count - 1; i++)
	    {
		totalQuantity += ((Parts.Item)this.parts[i]).GetCount();
	    }
	}

	internal double GetCompletionThreshold()
	{
	    return completionThreshold;
	}

	/// <summary>
	/// Read by Optimize only while seeding, so it has to be set before Optimize is called.
	/// </summary>
	internal void SetCompletionThreshold(double value)
	{
	    completionThreshold = value;
	}

	/// <summary>
	/// Returns the part's requested count minus every piece with the same id already placed in the
	/// layout. Example: a part asking for 12 in a layout holding blocks of 6 and 4 with its id
	/// gives 2.
	/// </summary>
	private int GetRemainingQuantity(Parts.Item part, Model.Candidate layout)
	{
	    Parts.Item copy = new Parts.Item(part);
	    int used = 0;
	    for (int i = 0; i <= layout.GetElements().Count - 1; i++)
	    {
		Parts.Item placed = (Parts.Item)layout.GetElements()[i];
		// Matching is by id alone, so several blocks of one part add up.
		if (placed.GetId() == copy.GetId())
		{
		    used += placed.GetCount();
		}
	    }
	    return copy.GetCount() - used;
	}

	/// <summary>
	/// Fills the front segment of the layout and returns its children: one or two when a part fits,
	/// or one layout without a new element when none does. One pass tracks four criteria, least
	/// leftover width and least leftover height, each unrotated and rotated; the smallest of the
	/// four picks the part, its orientation and which side of the block is trimmed to the remaining
	/// count.
	/// </summary>
	private ArrayList ExpandCandidate(Model.Candidate layout, ArrayList partList, int start)
	{
	    int rows = 0;
	    int columns = 0;
	    double widthWaste = 0;
	    double heightWaste = 0;
	    double rotatedWidthWaste = 0;
	    double rotatedHeightWaste = 0;
	    double bestWaste = 0;
	    layout.Clone();
	    Geometry.Unit first;
	    Geometry.Unit second;
	    Model.Candidate next = new Model.Candidate();
	    ArrayList results = new ArrayList();
	    Parts.Item part = null;
	    // Only the front segment is examined, while NoPartFits checks all segments, so a candidate
	    // it keeps open can reach the default branch here when its front segment takes nothing.
	    Geometry.Unit segment = (Geometry.Unit)layout.GetSegments()[0];
	    int widthPartId = -1;
	    int heightPartId = -1;
	    int rotatedWidthPartId = -1;
	    int rotatedHeightPartId = -1;
	    // Scanning starts at the index Optimize passes, which skips the seed part unless it is the
	    // only part.
	    for (int i = start; i <= partList.Count - 1; i++)
	    {
		part = ((Parts.Item)partList[i]).Clone();
		// A clone is used so its count can be replaced by what is still needed; parts with nothing
		// left are ignored.
		part.SetCount(GetRemainingQuantity(part, layout));
		if (part.GetCount() != 0)
		{
		    // Ends the scan early once some criterion has a part and the absolute index has passed
		    // a third of the scanned span. Example: 10 parts and start 1 give Int(9 / 3) = 3, so
		    // the scan stops at index 4 if anything was found; if nothing was, it runs on.
		    if (i > Microsoft.VisualBasic.Conversion.Int((partList.Count - start) / 3d) && (widthPartId != -1 || heightPartId != -1 || rotatedWidthPartId != -1 || rotatedHeightPartId != -1))
		    {
			break;
		    }
		    // TryGetFit writes a row and column count through its ref arguments; the leftovers
		    // below use those counts, with one kerf added per piece.
		    if (segment.TryGetFit(part, false, ref rows, ref columns))
		    {
			if (widthPartId == -1)
			{
			    widthPartId = part.GetId();
			    // Leftover width is what the block's columns leave across the segment. Example:
			    // width 1000, piece length 200, kerf 5 and 4 columns leave 1000 - 4 × 205 = 180.
			    widthWaste = segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf());
			}
			else if (segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf()) < widthWaste)
			{
			    widthPartId = part.GetId();
			    widthWaste = segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf());
			}
			if (heightPartId == -1)
			{
			    heightPartId = part.GetId();
			    // Leftover height works the same way down the segment with the piece width: 600
			    // high with 3 rows of 100 and kerf 5 leaves 600 - 315 = 285.
			    heightWaste = segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf());
			}
			else if (segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf()) < heightWaste)
			{
			    heightPartId = part.GetId();
			    heightWaste = segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf());
			}
		    }
		    // Rotated fits swap roles: piece width runs across the segment and piece length runs
		    // down it.
		    if (part.GetRotatable() && segment.TryGetFit(part, true, ref rows, ref columns))
		    {
			if (rotatedWidthPartId == -1)
			{
			    rotatedWidthPartId = part.GetId();
			    rotatedWidthWaste = segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf());
			}
			else if (segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf()) < rotatedWidthWaste)
			{
			    rotatedWidthPartId = part.GetId();
			    rotatedWidthWaste = segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf());
			}
			if (rotatedHeightPartId == -1)
			{
			    rotatedHeightPartId = part.GetId();
			    rotatedHeightWaste = segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf());
			}
			else if (segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf()) < rotatedHeightWaste)
			{
			    rotatedHeightPartId = part.GetId();
			    rotatedHeightWaste = segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf());
			}
		    }
		}
	    }
	    // Merges the four winners in the order width, height, rotated width, rotated height; a
	    // later one wins only when strictly smaller, so ties go to the earlier criterion. The
	    // chosen part is fetched again by id and its count reset to what remains.
	    int choice = -1;
	    if (widthPartId != -1)
	    {
		choice = 0;
		bestWaste = widthWaste;
		part = FindPart(partList, widthPartId).Clone();
	    }
	    if (choice != -1 && heightPartId != -1)
	    {
		if (heightWaste < bestWaste)
		{
		    choice = 1;
		    bestWaste = heightWaste;
		    part = FindPart(partList, heightPartId).Clone();
		}
	    }
	    else if (choice == -1 && heightPartId != -1)
	    {
		choice = 1;
		bestWaste = heightWaste;
		part = FindPart(partList, heightPartId).Clone();
	    }
	    if (choice != -1 && rotatedWidthPartId != -1)
	    {
		if (rotatedWidthWaste < bestWaste)
		{
		    choice = 2;
		    bestWaste = rotatedWidthWaste;
		    part = FindPart(partList, rotatedWidthPartId).Clone();
		}
	    }
	    else if (choice == -1 && rotatedWidthPartId != -1)
	    {
		choice = 2;
		bestWaste = rotatedWidthWaste;
		part = FindPart(partList, rotatedWidthPartId).Clone();
	    }
	    if (choice != -1 && rotatedHeightPartId != -1)
	    {
		if (rotatedHeightWaste < bestWaste)
		{
		    choice = 3;
		    bestWaste = rotatedHeightWaste;
		    part = FindPart(partList, rotatedHeightPartId).Clone();
		}
	    }
	    else if (choice == -1 && rotatedHeightPartId != -1)
	    {
		choice = 3;
		bestWaste = rotatedHeightWaste;
		part = FindPart(partList, rotatedHeightPartId).Clone();
	    }
	    part.SetCount(GetRemainingQuantity(part, layout));
	    switch (choice)
	    {
		// Unrotated block chosen for least leftover width: rows are cut back to whole columns of
		// remaining pieces. Example: a fit of 5 rows by 4 columns with 13 pieces left becomes
		// Int(13 / 4) = 3 rows, placing 12.
		case 0:
		    segment.TryGetFit(part, false, ref rows, ref columns);
		    if (rows > Microsoft.VisualBasic.Conversion.Int((double)part.GetCount() / (double)columns))
		    {
			rows = (int)Math.Round(Microsoft.VisualBasic.Conversion.Int((double)part.GetCount() / (double)columns));
		    }
		    // Above the tolerance both split variants are returned; within it only the first.
		    if (bestWaste > wasteTolerance)
		    {
			part.SetX(segment.GetX());
			part.SetY(segment.GetY());
			part.SetRows(rows);
			part.SetColumns(columns);
			part.SetCount(rows * columns);
			part.SetRotated(false);
			// First variant: the strip beside the block is only as tall as its rows, less the
			// trailing kerf, and the strip past the rows spans the full segment width. Example: 3
			// rows of 100-wide pieces with kerf 5 give a beside strip 3 × 105 - 5 = 310 high, and
			// the strip past the rows starts 315 down.
			first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf()), rows * (part.GetWidth() + segment.GetKerf()) - segment.GetKerf(), 1, segment.GetKerf(), segment.GetDefense());
			first.SetX(segment.GetX() + columns * (part.GetLength() + segment.GetKerf()));
			first.SetY(segment.GetY());
			second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth(), segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			second.SetX(segment.GetX());
			second.SetY(segment.GetY() + rows * (part.GetWidth() + segment.GetKerf()));
			// Each child copies the layout, drops the front segment it just filled, records the
			// block and adds only strips with positive width and height.
			next = new Model.Candidate(layout);
			next.GetSegments().RemoveAt(0);
			next.AddElement(part);
			if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
			{
			    next.AddSegment(first);
			}
			if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
			{
			    next.AddSegment(second);
			}
			results.Add(next.Clone());
			// Second variant: the strip beside the block runs the full segment height, and the
			// strip past the rows is only as wide as the block's columns less one kerf.
			first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf()), segment.GetHeight(), 1, segment.GetKerf(), segment.GetDefense());
			first.SetX(segment.GetX() + columns * (part.GetLength() + segment.GetKerf()));
			first.SetY(segment.GetY());
			second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), columns * (part.GetLength() + segment.GetKerf()) - segment.GetKerf(), segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			second.SetX(segment.GetX());
			second.SetY(segment.GetY() + rows * (part.GetWidth() + segment.GetKerf()));
			next = new Model.Candidate(layout);
			next.GetSegments().RemoveAt(0);
			next.AddElement(part);
			if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
			{
			    next.AddSegment(first);
			}
			if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
			{
			    next.AddSegment(second);
			}
			results.Add(next.Clone());
			return results;
		    }
		    // Within tolerance: the first variant only, with the same geometry as the first child
		    // above.
		    first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf()), rows * (part.GetWidth() + segment.GetKerf()) - segment.GetKerf(), 1, segment.GetKerf(), segment.GetDefense());
		    first.SetX(segment.GetX() + columns * (part.GetLength() + segment.GetKerf()));
		    first.SetY(segment.GetY());
		    second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth(), segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
		    second.SetX(segment.GetX());
		    second.SetY(segment.GetY() + rows * (part.GetWidth() + segment.GetKerf()));
		    part.SetX(segment.GetX());
		    part.SetY(segment.GetY());
		    part.SetRows(rows);
		    part.SetColumns(columns);
		    part.SetCount(rows * columns);
		    part.SetRotated(false);
		    next = new Model.Candidate(layout);
		    next.GetSegments().RemoveAt(0);
		    next.AddElement(part);
		    if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
		    {
			next.AddSegment(first);
		    }
		    if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
		    {
			next.AddSegment(second);
		    }
		    results.Add(next.Clone());
		    return results;
		// Unrotated block chosen for least leftover height: columns are trimmed instead, to whole
		// rows of remaining pieces. Example: 3 rows with 10 pieces left keep Int(10 / 3) = 3
		// columns.
		case 1:
		    segment.TryGetFit(part, false, ref rows, ref columns);
		    if (columns > Microsoft.VisualBasic.Conversion.Int((double)part.GetCount() / (double)rows))
		    {
			columns = (int)Math.Round(Microsoft.VisualBasic.Conversion.Int((double)part.GetCount() / (double)rows));
		    }
		    // Above the tolerance both variants are returned; within it this case keeps only the
		    // second, with the full-height strip beside the block.
		    if (bestWaste > wasteTolerance)
		    {
			part.SetX(segment.GetX());
			part.SetY(segment.GetY());
			part.SetRows(rows);
			part.SetColumns(columns);
			part.SetCount(rows * columns);
			part.SetRotated(false);
			first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf()), rows * (part.GetWidth() + segment.GetKerf()) - segment.GetKerf(), 1, segment.GetKerf(), segment.GetDefense());
			first.SetX(segment.GetX() + columns * (part.GetLength() + segment.GetKerf()));
			first.SetY(segment.GetY());
			second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth(), segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			second.SetX(segment.GetX());
			second.SetY(segment.GetY() + rows * (part.GetWidth() + segment.GetKerf()));
			next = new Model.Candidate(layout);
			next.GetSegments().RemoveAt(0);
			next.AddElement(part);
			if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
			{
			    next.AddSegment(first);
			}
			if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
			{
			    next.AddSegment(second);
			}
			results.Add(next.Clone());
			first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf()), segment.GetHeight(), 1, segment.GetKerf(), segment.GetDefense());
			first.SetX(segment.GetX() + columns * (part.GetLength() + segment.GetKerf()));
			first.SetY(segment.GetY());
			second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), columns * (part.GetLength() + segment.GetKerf()) - segment.GetKerf(), segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			second.SetX(segment.GetX());
			second.SetY(segment.GetY() + rows * (part.GetWidth() + segment.GetKerf()));
			next = new Model.Candidate(layout);
			next.GetSegments().RemoveAt(0);
			next.AddElement(part);
			if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
			{
			    next.AddSegment(first);
			}
			if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
			{
			    next.AddSegment(second);
			}
			results.Add(next.Clone());
			return results;
		    }
		    first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetLength() + segment.GetKerf()), segment.GetHeight(), 1, segment.GetKerf(), segment.GetDefense());
		    first.SetX(segment.GetX() + columns * (part.GetLength() + segment.GetKerf()));
		    first.SetY(segment.GetY());
		    second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), columns * (part.GetLength() + segment.GetKerf()) - segment.GetKerf(), segment.GetHeight() - rows * (part.GetWidth() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
		    second.SetX(segment.GetX());
		    second.SetY(segment.GetY() + rows * (part.GetWidth() + segment.GetKerf()));
		    part.SetX(segment.GetX());
		    part.SetY(segment.GetY());
		    part.SetRows(rows);
		    part.SetColumns(columns);
		    part.SetCount(rows * columns);
		    part.SetRotated(false);
		    next = new Model.Candidate(layout);
		    next.GetSegments().RemoveAt(0);
		    next.AddElement(part);
		    if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
		    {
			next.AddSegment(first);
		    }
		    if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
		    {
			next.AddSegment(second);
		    }
		    results.Add(next.Clone());
		    return results;
		// Rotated counterpart of case 0: rows are trimmed and the first variant is kept within
		// tolerance, with piece width and length swapped in every extent.
		case 2:
		    segment.TryGetFit(part, true, ref rows, ref columns);
		    if (rows > Microsoft.VisualBasic.Conversion.Int((double)part.GetCount() / (double)columns))
		    {
			rows = (int)Math.Round(Microsoft.VisualBasic.Conversion.Int((double)part.GetCount() / (double)columns));
		    }
		    if (bestWaste > wasteTolerance)
		    {
			part.SetX(segment.GetX());
			part.SetY(segment.GetY());
			part.SetRows(rows);
			part.SetColumns(columns);
			part.SetCount(rows * columns);
			part.SetRotated(true);
			first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf()), rows * (part.GetLength() + segment.GetKerf()) - segment.GetKerf(), 1, segment.GetKerf(), segment.GetDefense());
			first.SetX(segment.GetX() + columns * (part.GetWidth() + segment.GetKerf()));
			first.SetY(segment.GetY());
			second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth(), segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			second.SetX(segment.GetX());
			second.SetY(segment.GetY() + rows * (part.GetLength() + segment.GetKerf()));
			next = new Model.Candidate(layout);
			next.GetSegments().RemoveAt(0);
			next.AddElement(part);
			if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
			{
			    next.AddSegment(first);
			}
			if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
			{
			    next.AddSegment(second);
			}
			results.Add(next.Clone());
			first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf()), segment.GetHeight(), 1, segment.GetKerf(), segment.GetDefense());
			first.SetX(segment.GetX() + columns * (part.GetWidth() + segment.GetKerf()));
			first.SetY(segment.GetY());
			second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), columns * (part.GetWidth() + segment.GetKerf()) - segment.GetKerf(), segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			second.SetX(segment.GetX());
			second.SetY(segment.GetY() + rows * (part.GetLength() + segment.GetKerf()));
			next = new Model.Candidate(layout);
			next.GetSegments().RemoveAt(0);
			next.AddElement(part);
			if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
			{
			    next.AddSegment(first);
			}
			if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
			{
			    next.AddSegment(second);
			}
			results.Add(next.Clone());
			return results;
		    }
		    first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf()), rows * (part.GetLength() + segment.GetKerf()) - segment.GetKerf(), 1, segment.GetKerf(), segment.GetDefense());
		    first.SetX(segment.GetX() + columns * (part.GetWidth() + segment.GetKerf()));
		    first.SetY(segment.GetY());
		    second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth(), segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
		    second.SetX(segment.GetX());
		    second.SetY(segment.GetY() + rows * (part.GetLength() + segment.GetKerf()));
		    part.SetX(segment.GetX());
		    part.SetY(segment.GetY());
		    part.SetRows(rows);
		    part.SetColumns(columns);
		    part.SetCount(rows * columns);
		    part.SetRotated(true);
		    next = new Model.Candidate(layout);
		    next.GetSegments().RemoveAt(0);
		    next.AddElement(part);
		    if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
		    {
			next.AddSegment(first);
		    }
		    if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
		    {
			next.AddSegment(second);
		    }
		    results.Add(next.Clone());
		    return results;
		// Rotated counterpart of case 1: columns are trimmed to whole rows of remaining pieces.
		case 3:
		    segment.TryGetFit(part, true, ref rows, ref columns);
		    if (columns > Microsoft.VisualBasic.Conversion.Int((double)part.GetCount() / (double)rows))
		    {
			columns = (int)Math.Round(Microsoft.VisualBasic.Conversion.Int((double)part.GetCount() / (double)rows));
		    }
		    // The test is written the other way round, but the outcome matches case 1: within
		    // tolerance only the second variant, above it both.
		    if (bestWaste <= wasteTolerance)
		    {
			first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf()), segment.GetHeight(), 1, segment.GetKerf(), segment.GetDefense());
			first.SetX(segment.GetX() + columns * (part.GetWidth() + segment.GetKerf()));
			first.SetY(segment.GetY());
			second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), columns * (part.GetWidth() + segment.GetKerf()) - segment.GetKerf(), segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			second.SetX(segment.GetX());
			second.SetY(segment.GetY() + rows * (part.GetLength() + segment.GetKerf()));
			part.SetX(segment.GetX());
			part.SetY(segment.GetY());
			part.SetRows(rows);
			part.SetColumns(columns);
			part.SetCount(rows * columns);
			part.SetRotated(true);
			next = new Model.Candidate(layout);
			next.GetSegments().RemoveAt(0);
			next.AddElement(part);
			if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
			{
			    next.AddSegment(first);
			}
			if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
			{
			    next.AddSegment(second);
			}
			results.Add(next.Clone());
			return results;
		    }
		    // Above the tolerance both variants are returned, first then second, as in the other
		    // cases.
		    part.SetX(segment.GetX());
		    part.SetY(segment.GetY());
		    part.SetRows(rows);
		    part.SetColumns(columns);
		    part.SetCount(rows * columns);
		    part.SetRotated(true);
		    first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf()), rows * (part.GetLength() + segment.GetKerf()) - segment.GetKerf(), 1, segment.GetKerf(), segment.GetDefense());
		    first.SetX(segment.GetX() + columns * (part.GetWidth() + segment.GetKerf()));
		    first.SetY(segment.GetY());
		    second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth(), segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
		    second.SetX(segment.GetX());
		    second.SetY(segment.GetY() + rows * (part.GetLength() + segment.GetKerf()));
		    next = new Model.Candidate(layout);
		    next.GetSegments().RemoveAt(0);
		    next.AddElement(part);
		    if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
		    {
			next.AddSegment(first);
		    }
		    if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
		    {
			next.AddSegment(second);
		    }
		    results.Add(next.Clone());
		    first = new Geometry.Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (part.GetWidth() + segment.GetKerf()), segment.GetHeight(), 1, segment.GetKerf(), segment.GetDefense());
		    first.SetX(segment.GetX() + columns * (part.GetWidth() + segment.GetKerf()));
		    first.SetY(segment.GetY());
		    second = new Geometry.Unit(segment.GetId(), segment.GetLabel(), columns * (part.GetWidth() + segment.GetKerf()) - segment.GetKerf(), segment.GetHeight() - rows * (part.GetLength() + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
		    second.SetX(segment.GetX());
		    second.SetY(segment.GetY() + rows * (part.GetLength() + segment.GetKerf()));
		    next = new Model.Candidate(layout);
		    next.GetSegments().RemoveAt(0);
		    next.AddElement(part);
		    if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
		    {
			next.AddSegment(first);
		    }
		    if (!((second.GetWidth() <= 0) || (second.GetHeight() <= 0)))
		    {
			next.AddSegment(second);
		    }
		    results.Add(next.Clone());
		    return results;
		// No part fits the front segment: the copy loses that segment and gets a copy of it added
		// back, or simply loses it when it has no positive size; no element is placed and part is
		// not used.
		default:
		    next = new Model.Candidate(layout);
		    first = new Geometry.Unit(segment);
		    next.GetSegments().RemoveAt(0);
		    if (!((first.GetWidth() <= 0) || (first.GetHeight() <= 0)))
		    {
			next.AddSegment(first.Clone());
		    }
		    results.Add(next.Clone());
		    return results;
	    }
	}

	/// <summary>
	/// Exchange sort of the shared parts list into descending key order, with the key set by mode;
	/// pairs with equal keys are not swapped. Optimize calls only mode 1.
	/// </summary>
	private void SortParts(double width, double height, int total, short mode)
	{
	    for (int i = 0; i <= parts.Count - 2; i++)
	    {
		for (int j = i + 1; j <= parts.Count - 1; j++)
		{
		    Parts.Item swap;
		    // Comparisons run on clones, and swapped slots receive clones rather than the original
		    // items.
		    Parts.Item later = ((Parts.Item)parts[j]).Clone();
		    Parts.Item earlier = ((Parts.Item)parts[i]).Clone();
		    switch (mode)
		    {
			case 0:
			    // Mode 0: share of the sheet one piece covers plus share of all pieces requested.
			    // Example: a 200 × 100 piece on a 1000 × 500 sheet gives 0.04, and 30 of 100
			    // pieces adds 0.3, for a key of 0.34.
			    if (earlier.GetLength() * earlier.GetWidth() / (width * height) + (double)earlier.GetCount() / (double)total < later.GetLength() * later.GetWidth() / (width * height) + (double)later.GetCount() / (double)total)
			    {
				swap = later.Clone();
				parts[j] = earlier.Clone();
				parts[i] = swap.Clone();
			    }
			    break;
			case 1:
			    // Mode 1: raw piece area, so the largest piece ends at index 0, which Optimize
			    // uses to seed each sheet.
			    if (earlier.GetLength() * earlier.GetWidth() < later.GetLength() * later.GetWidth())
			    {
				swap = later.Clone();
				parts[j] = earlier.Clone();
				parts[i] = swap.Clone();
			    }
			    break;
			case 2:
			    // Mode 2 divides the same area by the sheet area, giving the same order as mode 1
			    // for any positive sheet area.
			    if (earlier.GetLength() * earlier.GetWidth() / (width * height) < later.GetLength() * later.GetWidth() / (width * height))
			    {
				swap = later.Clone();
				parts[j] = earlier.Clone();
				parts[i] = swap.Clone();
			    }
			    break;
			case 3:
			    // Mode 3: requested count alone; dividing both sides by a positive total leaves
			    // the order unchanged.
			    if ((double)earlier.GetCount() / (double)total < (double)later.GetCount() / (double)total)
			    {
				swap = later.Clone();
				parts[j] = earlier.Clone();
				parts[i] = swap.Clone();
			    }
			    break;
			case 4:
			    // Mode 4: like mode 0 but the area share counts double. Example: the 0.04 and 0.3
			    // above give 0.38.
			    if (earlier.GetLength() * earlier.GetWidth() / (width * height) * 2d + (double)earlier.GetCount() / (double)total < later.GetLength() * later.GetWidth() / (width * height) * 2d + (double)later.GetCount() / (double)total)
			    {
				swap = later.Clone();
				parts[j] = earlier.Clone();
				parts[i] = swap.Clone();
			    }
			    break;
		    }
		}
	    }
	}

	internal int GetMaxIterations()
	{
	    return maxIterations;
	}

	/// <summary>
	/// Seeds count toward this budget, so a value at or below the number of seeds ends the search
	/// after one round.
	/// </summary>
	internal void SetMaxIterations(int value)
	{
	    maxIterations = value;
	}

	internal double GetWasteTolerance()
	{
	    return wasteTolerance;
	}

	/// <summary>
	/// ExpandCandidate splits two ways only when the leftover is strictly greater, so a leftover
	/// equal to this value gives one child.
	/// </summary>
	internal void SetWasteTolerance(double value)
	{
	    wasteTolerance = value;
	}

	/// <summary>
	/// Before Optimize this returns the empty candidate made in the constructor; afterwards, the
	/// winner or null.
	/// </summary>
	internal Model.Candidate GetBestLayout()
	{
	    return bestLayout;
	}

	/// <summary>
	/// Runs one seeded search per sheet, leaving each sheet's best candidate in best[sheetIndex] or
	/// null, then picks across sheets.
	/// </summary>
	internal void Optimize()
	{
	    int sheetIndex;
	    // One slot per sheet; sheets.Count - 1 + 1 equals sheets.Count.
	    ArrayList[] layouts = new ArrayList[sheets.Count - 1 + 1];
	    Model.Candidate[] best = new Model.Candidate[sheets.Count - 1 + 1];
	    for (sheetIndex = 0; sheetIndex <= sheets.Count - 1; sheetIndex++)
	    {
		int startIndex = 0;
		int rows = 0;
		int columns = 0;
		Geometry.Unit sheet = (Geometry.Unit)sheets[sheetIndex];
		layouts[sheetIndex] = new ArrayList();
		int iterations = 0;
		// Re-sorts the shared list for each sheet; mode 1 ignores the sheet size, so every sheet
		// sees the same order.
		SortParts(sheet.GetWidth(), sheet.GetHeight(), totalQuantity, 1);
		Parts.Item firstPart = (Parts.Item)parts[0];
		// A sheet is skipped only when the part neither fits unrotated nor can be rotated; a
		// rotatable part that fails unrotated falls through to the rotated seeding.
		if (!sheet.TryGetFit(firstPart, false, ref rows, ref columns))
		{
		    if (!firstPart.GetRotatable())
		    {
			continue;
		    }
		}
		else
		{
		    // Each block from 1 × 1 up to the fit limits is seeded when the part has enough
		    // pieces. Example: a 2 × 3 fit with 4 pieces seeds 1×1, 1×2, 1×3, 2×1 and 2×2,
		    // skipping 2×3.
		    int rowLimit = rows;
		    for (int row = 1; row <= rowLimit; row++)
		    {
			int columnLimit = columns;
			for (int column = 1; column <= columnLimit; column++)
			{
			    if (firstPart.GetCount() >= column * row)
			    {
				Model.Candidate candidate = new Model.Candidate();
				Parts.Item placed = new Parts.Item(firstPart);
				placed.SetCount(column * row);
				placed.SetRows(row);
				placed.SetColumns(column);
				placed.SetX(0f);
				placed.SetY(0f);
				placed.SetRotated(false);
				// First seed variant: the strip past the rows spans the full sheet width and the
				// strip beside the block is only as tall as its rows less one kerf; positions are
				// relative to the sheet origin.
				Geometry.Unit top = new Geometry.Unit(0, sheet.GetLabel(), sheet.GetWidth(), sheet.GetHeight() - row * (firstPart.GetWidth() + sheet.GetKerf()), 1, sheet.GetKerf(), sheet.GetDefense());
				top.SetX(0f);
				top.SetY(row * (firstPart.GetWidth() + sheet.GetKerf()));
				Geometry.Unit side = new Geometry.Unit(0, sheet.GetLabel(), sheet.GetWidth() - column * (firstPart.GetLength() + sheet.GetKerf()), row * (firstPart.GetWidth() + sheet.GetKerf()) - sheet.GetKerf(), 1, sheet.GetKerf(), sheet.GetDefense());
				side.SetX(column * (firstPart.GetLength() + sheet.GetKerf()));
				side.SetY(0f);
				candidate.SetSheet(sheet);
				candidate.AddElement(placed);
				if (!((top.GetWidth() <= 0) || (top.GetHeight() <= 0)))
				{
				    candidate.AddSegment(top);
				}
				if (!((side.GetWidth() <= 0) || (side.GetHeight() <= 0)))
				{
				    candidate.AddSegment(side);
				}
				layouts[sheetIndex].Add(candidate.Clone());
				// A seed meeting completionThreshold is marked complete and recorded, and its
				// second variant is not built; since it was also added to layouts, the search
				// below replaces this record.
				if (candidate.Yield() >= completionThreshold)
				{
				    candidate.SetIsComplete(true);
				    best[sheetIndex] = candidate.Clone();
				}
				else
				{
				    // Second seed variant: the strip past the rows is only as wide as the block,
				    // and the strip beside it runs the full sheet height.
				    top = new Geometry.Unit(0, sheet.GetLabel(), column * (firstPart.GetLength() + sheet.GetKerf()) - sheet.GetKerf(), sheet.GetHeight() - row * (firstPart.GetWidth() + sheet.GetKerf()), 1, sheet.GetKerf(), sheet.GetDefense());
				    top.SetX(0f);
				    top.SetY(row * (firstPart.GetWidth() + sheet.GetKerf()));
				    side = new Geometry.Unit(0, sheet.GetLabel(), sheet.GetWidth() - column * (firstPart.GetLength() + sheet.GetKerf()), sheet.GetHeight(), 1, sheet.GetKerf(), sheet.GetDefense());
				    side.SetX(column * (firstPart.GetLength() + sheet.GetKerf()));
				    side.SetY(0f);
				    candidate = new Model.Candidate();
				    candidate.SetSheet(sheet);
				    candidate.AddElement(placed);
				    if (!((top.GetWidth() <= 0) || (top.GetHeight() <= 0)))
				    {
					candidate.AddSegment(top);
				    }
				    if (!((side.GetWidth() <= 0) || (side.GetHeight() <= 0)))
				    {
					candidate.AddSegment(side);
				    }
				    layouts[sheetIndex].Add(candidate.Clone());
				    if (candidate.Yield() >= completionThreshold)
				    {
					candidate.SetIsComplete(true);
					best[sheetIndex] = candidate.Clone();
				    }
				}
			    }
			}
		    }
		}
		// Rotated seeding runs whether or not unrotated seeding did, adding more seeds; TryGetFit
		// overwrites rows and columns with the rotated limits.
		if (firstPart.GetRotatable() && sheet.TryGetFit(firstPart, true, ref rows, ref columns))
		{
		    int rowLimit = rows;
		    for (int row = 1; row <= rowLimit; row++)
		    {
			int columnLimit = columns;
			for (int column = 1; column <= columnLimit; column++)
			{
			    if (firstPart.GetCount() >= column * row)
			    {
				Model.Candidate candidate = new Model.Candidate();
				Parts.Item placed = new Parts.Item(firstPart);
				placed.SetCount(column * row);
				placed.SetRows(row);
				placed.SetColumns(column);
				placed.SetX(0f);
				placed.SetY(0f);
				placed.SetRotated(true);
				// Same two variants with piece width across and piece length down.
				Geometry.Unit top = new Geometry.Unit(0, sheet.GetLabel(), sheet.GetWidth(), sheet.GetHeight() - row * (firstPart.GetLength() + sheet.GetKerf()), 1, sheet.GetKerf(), sheet.GetDefense());
				top.SetX(0f);
				top.SetY(row * (firstPart.GetLength() + sheet.GetKerf()));
				Geometry.Unit side = new Geometry.Unit(0, sheet.GetLabel(), sheet.GetWidth() - column * (firstPart.GetWidth() + sheet.GetKerf()), row * (firstPart.GetLength() + sheet.GetKerf()) - sheet.GetKerf(), 1, sheet.GetKerf(), sheet.GetDefense());
				side.SetX(column * (firstPart.GetWidth() + sheet.GetKerf()));
				side.SetY(0f);
				candidate.SetSheet(sheet);
				candidate.AddElement(placed);
				if (!((top.GetWidth() <= 0) || (top.GetHeight() <= 0)))
				{
				    candidate.AddSegment(top);
				}
				if (!((side.GetWidth() <= 0) || (side.GetHeight() <= 0)))
				{
				    candidate.AddSegment(side);
				}
				layouts[sheetIndex].Add(candidate.Clone());
				if (candidate.Yield() >= completionThreshold)
				{
				    candidate.SetIsComplete(true);
				    best[sheetIndex] = candidate.Clone();
				}
				else
				{
				    top = new Geometry.Unit(0, sheet.GetLabel(), column * (firstPart.GetWidth() + sheet.GetKerf()) - sheet.GetKerf(), sheet.GetHeight() - row * (firstPart.GetLength() + sheet.GetKerf()), 1, sheet.GetKerf(), sheet.GetDefense());
				    top.SetX(0f);
				    top.SetY(row * (firstPart.GetLength() + sheet.GetKerf()));
				    side = new Geometry.Unit(0, sheet.GetLabel(), sheet.GetWidth() - column * (firstPart.GetWidth() + sheet.GetKerf()), sheet.GetHeight(), 1, sheet.GetKerf(), sheet.GetDefense());
				    side.SetX(column * (firstPart.GetWidth() + sheet.GetKerf()));
				    side.SetY(0f);
				    candidate = new Model.Candidate();
				    candidate.SetSheet(sheet);
				    candidate.AddElement(placed);
				    if (!((top.GetWidth() <= 0) || (top.GetHeight() <= 0)))
				    {
					candidate.AddSegment(top);
				    }
				    if (!((side.GetWidth() <= 0) || (side.GetHeight() <= 0)))
				    {
					candidate.AddSegment(side);
				    }
				    layouts[sheetIndex].Add(candidate.Clone());
				    if (candidate.Yield() >= completionThreshold)
				    {
					candidate.SetIsComplete(true);
					best[sheetIndex] = candidate.Clone();
				    }
				}
			    }
			}
		    }
		}
		// An empty seed list means no block fit this sheet, so its slot in best stays null.
		if (layouts[sheetIndex].Count != 0)
		{
		    ArrayList current = (ArrayList)layouts[sheetIndex].Clone();
		    // Seeds count toward the iteration budget from the start.
		    iterations = layouts[sheetIndex].Count;
		    bool pending = true;
		    while (pending)
		    {
			ArrayList expanded = new ArrayList();
			// Index 0 holds the seed part, so rounds place only the other parts; with a single
			// part it stays eligible so its remaining pieces can fill the strips.
			startIndex = 1;
			if (parts.Count == 1)
			{
			    startIndex = 0;
			}
			int lastIndex = current.Count - 1;
			for (int k = 0; k <= lastIndex; k++)
			{
			    Model.Candidate candidate = (Model.Candidate)current[k];
			    // Each round rebuilds the list: complete candidates are carried over, candidates
			    // with no fitting part are marked complete and carried, and the rest are replaced
			    // by their children.
			    if (candidate.IsComplete())
			    {
				expanded.Add(candidate.Clone());
			    }
			    else if (NoPartFits(candidate, parts, startIndex))
			    {
				candidate.SetIsComplete(true);
				expanded.Add(candidate.Clone());
			    }
			    else
			    {
				ArrayList children = ExpandCandidate(candidate, parts, startIndex);
				for (int c = 0; c <= children.Count - 1; c++)
				{
				    Model.Candidate child = (Model.Candidate)children[c];
				    expanded.Add(child.Clone());
				}
				// One iteration is counted per expanded candidate, not per child, so the list can
				// grow well past maxIterations when splits return two children.
				iterations++;
			    }
			}
			current.Clear();
			current = (ArrayList)expanded.Clone();
			pending = false;
			for (int k = 0; k <= current.Count - 1; k++)
			{
			    if (!((Model.Candidate)current[k]).IsComplete())
			    {
				pending = true;
				break;
			    }
			}
			// The budget is checked only after a full round, so the last round can run past it.
			if (pending && iterations >= maxIterations)
			{
			    pending = false;
			}
		    }
		    // Picks the highest yield among all final candidates, complete or not; ties keep the
		    // earliest.
		    Model.Candidate chosen = (Model.Candidate)current[0];
		    int topIndex = 0;
		    double topResidual = chosen.Yield();
		    for (int k = 1; k <= current.Count - 1; k++)
		    {
			chosen = (Model.Candidate)current[k];
			if (chosen.Yield() > topResidual)
			{
			    topIndex = k;
			    topResidual = chosen.Yield();
			}
		    }
		    best[sheetIndex] = ((Model.Candidate)current[topIndex]).Clone();
		}
	    }
	    // Skips sheets that produced nothing; with no sheets or no usable sheet, bestLayout
	    // becomes null.
	    int firstIndex = 0;
	    while (firstIndex < best.Length && best[firstIndex] == null)
	    {
		firstIndex++;
	    }
	    if (firstIndex == best.Length)
	    {
		bestLayout = null;
		return;
	    }
	    double bestResidual = best[firstIndex].Yield();
	    int bestIndex = firstIndex;
	    for (sheetIndex = firstIndex; sheetIndex <= best.Length - 1; sheetIndex++)
	    {
		if (best[sheetIndex] != null)
		{
		    // Highest yield wins; on an exact tie the later sheet wins only when its area is
		    // strictly smaller, so equal-area ties keep the earlier sheet.
		    if (best[sheetIndex].Yield() > bestResidual)
		    {
			bestIndex = sheetIndex;
			bestResidual = best[sheetIndex].Yield();
		    }
		    else if (best[sheetIndex].Yield() == bestResidual && !(best[sheetIndex].GetSheet().GetArea() >= best[bestIndex].GetSheet().GetArea()))
		    {
			bestIndex = sheetIndex;
			bestResidual = best[sheetIndex].Yield();
		    }
		}
	    }
	    bestLayout = best[bestIndex];
	}

	/// <summary>
	/// True when no part from start with pieces left fits any segment, including when every count
	/// is used up or the layout has no segments; the first fit found returns false.
	/// </summary>
	private bool NoPartFits(Model.Candidate layout, ArrayList partList, int start)
	{
	    for (int i = start; i <= partList.Count - 1; i++)
	    {
		Parts.Item part = (Parts.Item)partList[i];
		// Parts with nothing left are not tested, so a finished part never keeps a candidate open.
		if (GetRemainingQuantity(part, layout) > 0)
		{
		    for (int j = 0; j <= layout.GetSegments().Count - 1; j++)
		    {
			Geometry.Unit segment = (Geometry.Unit)layout.GetSegments()[j];
			if (segment.CanFit(part))
			{
			    return false;
			}
		    }
		}
	    }
	    return true;
	}

	/// <summary>
	/// Linear search returning the first part with the id, or null; with duplicate ids, later
	/// entries are never found.
	/// </summary>
	private Parts.Item FindPart(ArrayList partList, int id)
	{
	    for (int i = 0; i <= partList.Count - 1; i++)
	    {
		Parts.Item part = (Parts.Item)partList[i];
		if (part.GetId() == id)
		{
		    return part;
		}
	    }
	    return null;
	}
    }
}
