/*
 * Lays out rectangular parts on stock sheets. For each sheet it sorts the parts and builds
 * starting patterns from blocks of the first part placed in the sheet's corner. It then expands
 * every unfinished pattern, one generation per pass, by filling its first free segment with a
 * block of one part and adding the right and bottom leftovers as new segments. Expansion stops
 * when every pattern is complete or the pattern budget is spent. The best pattern per sheet is
 * kept, and the best over all sheets, with the smaller sheet winning a tie, ends in bestSheet.
 */
using System;
using System.Collections;
using Parts;
using Geometry;
using Microsoft.VisualBasic;
using Model;
namespace CuttingStock
{
	using Unit = Geometry.Unit;
	/// <summary>
	/// Patterns are Candidate objects holding placed Items as elements and free Units as segments;
	/// parts hold requested counts, and elements hold placed counts.
	/// </summary>
	internal class StockCutter
	{
		private ArrayList sheets;
		private ArrayList parts;
		/// <summary>
		/// Candidate.Yield() value at or above which a starting pattern is stored in results at
		/// once and marked complete.
		/// </summary>
		private double threshold;
		/// <summary>
		/// ExpandCandidate makes two split variants only when the chosen waste is strictly larger
		/// than this.
		/// </summary>
		private double minimumRemnantSize = 10.0;
		private Candidate bestSheet = new Candidate();
		/// <summary>
		/// Sum of the requested counts of all parts; it is the denominator of the count share in
		/// the SortParts keys.
		/// </summary>
		private int totalQuantity;
		/// <summary>
		/// Budget per sheet: starts at the number of starting patterns and grows by one per
		/// expanded candidate.
		/// </summary>
		private int maxPatternCount = 40000;
		/// <summary>
		/// Selects the SortParts key (0 to 4); any other value leaves the part order as given.
		/// </summary>
		private short sortOrder;
		internal StockCutter (ArrayList sheets, ArrayList parts)
		{
			this.sheets = new ArrayList ();
			this.parts = new ArrayList ();
			// The lists passed in are stored by reference and replace the empty lists made just
			// above, so SortParts reorders the caller's parts list.
			this.sheets = sheets;
			this.parts = parts;
			// Computed once here, so count changes made to parts afterwards do not reach the sort
			// keys.
			int last = this.parts.Count - 1;
			for (int index = 0; index <= last; index ++) {
				totalQuantity = totalQuantity + ((Item)this.parts[index]).GetCount();
			}
		}
		internal double GetThreshold ()
		{
			return threshold;
		}
		internal void SetThreshold (double value)
		{
			this.threshold = value;
		}
		/// <summary>
		/// True when every item from startIndex either has nothing left to place in this candidate
		/// or fits none of its segments; a candidate with no segments also returns true.
		/// </summary>
		private bool NoPartFits (Candidate candidate, ArrayList items, int startIndex)
		{
			int last = items.Count - 1;
			for (int index = startIndex; index <= last; index ++) {
				Item item = (Item)items[index];
				if (RemainingQuantity(item, candidate) > 0) {
					int lastSegment = candidate.GetSegments().Count - 1;
					for (int segmentIndex = 0; segmentIndex <= lastSegment; segmentIndex ++) {
						Unit segment = (Unit)candidate.GetSegments()[segmentIndex];
						if (segment.CanFit(item))
						{
							return false;
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Returns the first item with the given id, or null when none matches.
		/// </summary>
		private Item FindItem (ArrayList items, int id)
		{
			int last = items.Count - 1;
			for (int index = 0; index <= last; index ++) {
				Item item = (Item)items[index];
				if (item.GetId() == id)
				{
					return item;
				}
			}
			return null;
		}
		/// <summary>
		/// Requested count minus the counts of all candidate elements with the same id; for
		/// example, 10 requested with elements of 4 and 3 leaves 3.
		/// </summary>
		private int RemainingQuantity (Item item, Candidate candidate)
		{
			Item copy = new Item (item);
			int used = 0;
			int last = candidate.GetElements().Count - 1;
			for (int index = 0; index <= last; index ++) {
				Item element = (Item)candidate.GetElements()[index];
				if (element.GetId() == copy.GetId())
				{
					used = used + element.GetCount();
				}
			}
			return copy.GetCount() - used;
		}
		/// <summary>
		/// Both sides must be strictly positive, so zero-size and overshot negative leftovers are
		/// dropped.
		/// </summary>
		private static bool HasArea (Unit unit)
		{
			return !(unit.GetWidth() <= 0f) && !(unit.GetHeight() <= 0f);
		}
		/// <summary>
		/// Puts the block at the segment's origin and sets the item's count to the whole block,
		/// rows times columns.
		/// </summary>
		private void PlaceItem (Item item, Unit segment, int rows, int columns, bool rotated)
		{
			item.SetX(segment.GetX());
			item.SetY(segment.GetY());
			item.SetRows(rows);
			item.SetColumns(columns);
			item.SetCount(rows * columns);
			item.SetRotated(rotated);
		}
		/// <summary>
		/// Pieces run along the segment's width (x) and height (y) and each step takes one kerf.
		/// For a 100 by 50 segment with kerf 2, 20 by 10 pieces, 4 columns and 3 rows, the block
		/// spans 88 by 36, so right is 12 wide at x+88 and bottom is 14 high at y+36. Without
		/// fullHeight, right is 34 high (no trailing kerf) and bottom spans the full 100. With
		/// fullHeight, right is the full 50 high and bottom is 86 wide.
		/// </summary>
		private void CreateSegments (Unit segment, Item item, bool rotated, int rows, int columns, bool fullHeight, out Unit right, out Unit bottom)
		{
			// Rotation swaps which item side runs along x.
			var pieceLength = rotated ? item.GetWidth() : item.GetLength();
			var pieceWidth = rotated ? item.GetLength() : item.GetWidth();
			if (fullHeight)
			{
				right = new Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (pieceLength + segment.GetKerf()), segment.GetHeight(), 1, segment.GetKerf(), segment.GetDefense());
			}
			else
			{
				right = new Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth() - columns * (pieceLength + segment.GetKerf()), rows * (pieceWidth + segment.GetKerf()) - segment.GetKerf(), 1, segment.GetKerf(), segment.GetDefense());
			}
			right.SetX(segment.GetX() + columns * (pieceLength + segment.GetKerf()));
			right.SetY(segment.GetY());
			if (fullHeight)
			{
				bottom = new Unit(segment.GetId(), segment.GetLabel(), columns * (pieceLength + segment.GetKerf()) - segment.GetKerf(), segment.GetHeight() - rows * (pieceWidth + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			}
			else
			{
				bottom = new Unit(segment.GetId(), segment.GetLabel(), segment.GetWidth(), segment.GetHeight() - rows * (pieceWidth + segment.GetKerf()), 1, segment.GetKerf(), segment.GetDefense());
			}
			bottom.SetX(segment.GetX());
			bottom.SetY(segment.GetY() + rows * (pieceWidth + segment.GetKerf()));
		}
		private void AddCandidate (ArrayList result, Candidate source, Item item, Unit right, Unit bottom)
		{
			Candidate next = new Candidate(source);
			// Segment 0 is the one just filled. New leftovers are appended, so older segments are
			// filled before newer ones.
			next.GetSegments().RemoveAt(0);
			next.AddElement(item);
			if (HasArea(right))
			{
				next.AddSegment(right);
			}
			if (HasArea(bottom))
			{
				next.AddSegment(bottom);
			}
			result.Add(next.Clone());
		}
		/// <summary>
		/// Fills the candidate's first segment and returns the resulting child candidates: one, or
		/// two when the leftover is large enough to split both ways.
		/// </summary>
		private ArrayList ExpandCandidate (Candidate candidate, ArrayList items, int startIndex)
		{
			int rows = 0;
			int columns = 0;
			double normalWidthWaste = 0.0;
			double normalHeightWaste = 0.0;
			double rotatedWidthWaste = 0.0;
			double rotatedHeightWaste = 0.0;
			double bestWaste = 0.0;
			ArrayList result = new ArrayList ();
			Item item = null;
			Unit segment = (Unit)candidate.GetSegments()[0];
			int normalWidthId = -1;
			int normalHeightId = -1;
			int rotatedWidthId = -1;
			int rotatedHeightId = -1;
			int last = items.Count - 1;
			// For each orientation the loop tracks the item that leaves the least width waste and
			// the one that leaves the least height waste. The strict comparison keeps the earlier
			// item on a tie.
			for (int index = startIndex; index <= last; index ++) {
				item = ((Item)items[index]).Clone();
				item.SetCount(RemainingQuantity(item, candidate));
				// Items whose count is fully placed in this candidate are skipped.
				if (item.GetCount() != 0)
				{
					if (segment.TryGetFit(item, false, ref rows, ref columns))
					{
						if (normalWidthId == -1)
						{
							normalWidthId = item.GetId();
							normalWidthWaste = segment.GetWidth() - columns * (item.GetLength() + segment.GetKerf());
						}
						else if (segment.GetWidth() - columns * (item.GetLength() + segment.GetKerf()) < normalWidthWaste)
						{
							normalWidthId = item.GetId();
							normalWidthWaste = segment.GetWidth() - columns * (item.GetLength() + segment.GetKerf());
						}
						if (normalHeightId == -1)
						{
							normalHeightId = item.GetId();
							normalHeightWaste = segment.GetHeight() - rows * (item.GetWidth() + segment.GetKerf());
						}
						else if (segment.GetHeight() - rows * (item.GetWidth() + segment.GetKerf()) < normalHeightWaste)
						{
							normalHeightId = item.GetId();
							normalHeightWaste = segment.GetHeight() - rows * (item.GetWidth() + segment.GetKerf());
						}
					}
					if (item.GetRotatable() && segment.TryGetFit(item, true, ref rows, ref columns))
					{
						if (rotatedWidthId == -1)
						{
							rotatedWidthId = item.GetId();
							rotatedWidthWaste = segment.GetWidth() - columns * (item.GetWidth() + segment.GetKerf());
						}
						else if (segment.GetWidth() - columns * (item.GetWidth() + segment.GetKerf()) < rotatedWidthWaste)
						{
							rotatedWidthId = item.GetId();
							rotatedWidthWaste = segment.GetWidth() - columns * (item.GetWidth() + segment.GetKerf());
						}
						if (rotatedHeightId == -1)
						{
							rotatedHeightId = item.GetId();
							rotatedHeightWaste = segment.GetHeight() - rows * (item.GetLength() + segment.GetKerf());
						}
						else if (segment.GetHeight() - rows * (item.GetLength() + segment.GetKerf()) < rotatedHeightWaste)
						{
							rotatedHeightId = item.GetId();
							rotatedHeightWaste = segment.GetHeight() - rows * (item.GetLength() + segment.GetKerf());
						}
					}
				}
			}
			// Mode picks the smallest of the four wastes: 0 normal width, 1 normal height, 2
			// rotated width, 3 rotated height. A tie keeps the earlier mode.
			int mode = -1;
			if (normalWidthId != -1)
			{
				mode = 0;
				bestWaste = normalWidthWaste;
				// The item is re-read from the list, so its count is the requested one until the
				// remaining quantity replaces it below.
				item = FindItem(items, normalWidthId).Clone();
			}
			if (mode != -1 && normalHeightId != -1)
			{
				if (normalHeightWaste < bestWaste)
				{
					mode = 1;
					bestWaste = normalHeightWaste;
					item = FindItem(items, normalHeightId).Clone();
				}
			}
			else if (mode == -1 && normalHeightId != -1)
			{
				mode = 1;
				bestWaste = normalHeightWaste;
				item = FindItem(items, normalHeightId).Clone();
			}
			if (mode != -1 && rotatedWidthId != -1)
			{
				if (rotatedWidthWaste < bestWaste)
				{
					mode = 2;
					bestWaste = rotatedWidthWaste;
					item = FindItem(items, rotatedWidthId).Clone();
				}
			}
			else if (mode == -1 && rotatedWidthId != -1)
			{
				mode = 2;
				bestWaste = rotatedWidthWaste;
				item = FindItem(items, rotatedWidthId).Clone();
			}
			if (mode != -1 && rotatedHeightId != -1)
			{
				if (rotatedHeightWaste < bestWaste)
				{
					mode = 3;
					bestWaste = rotatedHeightWaste;
					item = FindItem(items, rotatedHeightId).Clone();
				}
			}
			else if (mode == -1 && rotatedHeightId != -1)
			{
				mode = 3;
				bestWaste = rotatedHeightWaste;
				item = FindItem(items, rotatedHeightId).Clone();
			}
			item.SetCount(RemainingQuantity(item, candidate));
			// Nothing fits the first segment, so it is moved to the end of the list and the next
			// pass tries another segment.
			if (mode == -1)
			{
				Candidate remainder = new Candidate(candidate);
				Unit copy = new Unit(segment);
				remainder.GetSegments().RemoveAt(0);
				if (HasArea(copy))
				{
					remainder.AddSegment(copy.Clone());
				}
				result.Add(remainder.Clone());
				return result;
			}
			bool rotated = mode >= 2;
			// Rows and columns are fetched again for the chosen item and orientation, since the
			// scan left them holding another item's values.
			segment.TryGetFit(item, rotated, ref rows, ref columns);
			// Width-based modes keep the column count and cut rows to full columns that the
			// remaining count can fill; for example, 7 left with 3 columns and 4 rows becomes 2
			// rows, placing 6. Height-based modes cut columns the same way.
			if (mode == 0 || mode == 2)
			{
				if (rows > Conversion.Int((double)item.GetCount() / (double)columns))
				{
					rows = (int)Math.Round(Conversion.Int((double)item.GetCount() / (double)columns));
				}
			}
			else
			{
				if (columns > Conversion.Int((double)item.GetCount() / (double)rows))
				{
					columns = (int)Math.Round(Conversion.Int((double)item.GetCount() / (double)rows));
				}
			}
			Unit right;
			Unit bottom;
			// A large leftover gets both splits, partial-height right with full-width bottom and
			// full-height right with block-width bottom, so the search can compare them.
			if (bestWaste > minimumRemnantSize)
			{
				PlaceItem(item, segment, rows, columns, rotated);
				CreateSegments(segment, item, rotated, rows, columns, false, out right, out bottom);
				AddCandidate(result, candidate, item, right, bottom);
				CreateSegments(segment, item, rotated, rows, columns, true, out right, out bottom);
				AddCandidate(result, candidate, item, right, bottom);
				return result;
			}
			// A small leftover gets one split: full-height right for height-based modes,
			// full-width bottom for width-based ones.
			CreateSegments(segment, item, rotated, rows, columns, mode == 1 || mode == 3, out right, out bottom);
			PlaceItem(item, segment, rows, columns, rotated);
			AddCandidate(result, candidate, item, right, bottom);
			return result;
		}
		/// <summary>
		/// Exchange sort in place that swaps when the outer part's key is smaller, which leaves
		/// parts in descending key order. Swapped slots get clones. The totalQuantity parameter
		/// hides the field of the same name.
		/// </summary>
		private void SortParts (double sheetWidth, double sheetHeight, int totalQuantity, short sortOrder)
		{
			int lastOuter = parts.Count - 2;
			for (int outer = 0; outer <= lastOuter; outer ++) {
				int lastInner = parts.Count - 1;
				for (int inner = outer + 1; inner <= lastInner; inner ++) {
					Item held;
					Item right = ((Item)parts[inner]).Clone();
					Item left = ((Item)parts[outer]).Clone();
					switch (sortOrder)
					{
					case 0:
						// Key is area share of the sheet plus count share; on a 100 by 50 sheet
						// with a total of 20, a 20 by 10 part with count 5 scores 0.04 + 0.25 =
						// 0.29.
						if (!(left.GetLength() * left.GetWidth() / (sheetWidth * sheetHeight) + (double)left.GetCount() / (double)totalQuantity < right.GetLength() * right.GetWidth() / (sheetWidth * sheetHeight) + (double)right.GetCount() / (double)totalQuantity)) {
							continue;
						}
						held = right.Clone();
						parts[inner] = (object)left.Clone();
						parts[outer] = (object)held.Clone();
						break;
					case 1:
						// Longer first, and on equal length, wider first.
						if (!(left.GetLength() < right.GetLength()) && (left.GetLength() != right.GetLength() || !(left.GetWidth() < right.GetWidth()))) {
							continue;
						}
						held = right.Clone();
						parts[inner] = (object)left.Clone();
						parts[outer] = (object)held.Clone();
						break;
					case 2:
						if (!(left.GetLength() * left.GetWidth() / (sheetWidth * sheetHeight) < right.GetLength() * right.GetWidth() / (sheetWidth * sheetHeight))) {
							continue;
						}
						held = right.Clone();
						parts[inner] = (object)left.Clone();
						parts[outer] = (object)held.Clone();
						break;
					case 3:
						// Count share only.
						if (!((double)left.GetCount() / (double)totalQuantity < (double)right.GetCount() / (double)totalQuantity)) {
							continue;
						}
						held = right.Clone();
						parts[inner] = (object)left.Clone();
						parts[outer] = (object)held.Clone();
						break;
					case 4:
						// Like case 0, but area share counts double.
						if (!(left.GetLength() * left.GetWidth() / (sheetWidth * sheetHeight) * 2.0 + (double)left.GetCount() / (double)totalQuantity < right.GetLength() * right.GetWidth() / (sheetWidth * sheetHeight) * 2.0 + (double)right.GetCount() / (double)totalQuantity)) {
							continue;
						}
						held = right.Clone();
						parts[inner] = (object)left.Clone();
						parts[outer] = (object)held.Clone();
						break;
					default:
						continue;
					}
				}
			}
		}
		internal short GetSortOrder ()
		{
			return sortOrder;
		}
		internal void SetSortOrder (short value)
		{
			this.sortOrder = value;
		}
		internal int GetMaxPatternCount ()
		{
			return maxPatternCount;
		}
		internal void SetMaxPatternCount (int value)
		{
			this.maxPatternCount = value;
		}
		internal double GetMinimumRemnantSize ()
		{
			return minimumRemnantSize;
		}
		internal void SetMinimumRemnantSize (double value)
		{
			this.minimumRemnantSize = value;
		}
		internal Candidate GetBestSheet ()
		{
			return bestSheet;
		}
		/// <summary>
		/// Adds a starting pattern for every block of rows by columns, up to the fitted maximum,
		/// whose size does not exceed the part's count. Each block sits at the origin with its
		/// leftovers named top and side.
		/// </summary>
		private void AddStartPatterns (Unit sheet, Item part, bool rotated, int rowCount, int columnCount, ArrayList patterns, Candidate[] results, int index)
		{
			var pieceLength = rotated ? part.GetWidth() : part.GetLength();
			var pieceWidth = rotated ? part.GetLength() : part.GetWidth();
			for (int rows = 1; rows <= rowCount; rows = rows + 1)
			{
				for (int columns = 1; columns <= columnCount; columns = columns + 1)
				{
					if (part.GetCount() >= columns * rows)
					{
						Item placed = new Item(part);
						placed.SetCount(columns * rows);
						placed.SetRows(rows);
						placed.SetColumns(columns);
						placed.SetX(0f);
						placed.SetY(0f);
						placed.SetRotated(rotated);
						// First layout: top spans the full sheet width above the block, and side
						// is only as high as the block.
						Unit top = new Unit(0, sheet.GetLabel(), sheet.GetWidth(), sheet.GetHeight() - rows * (pieceWidth + sheet.GetKerf()), 1, sheet.GetKerf(), sheet.GetDefense());
						top.SetX(0f);
						top.SetY(rows * (pieceWidth + sheet.GetKerf()));
						Unit side = new Unit(0, sheet.GetLabel(), sheet.GetWidth() - columns * (pieceLength + sheet.GetKerf()), rows * (pieceWidth + sheet.GetKerf()) - sheet.GetKerf(), 1, sheet.GetKerf(), sheet.GetDefense());
						side.SetX(columns * (pieceLength + sheet.GetKerf()));
						side.SetY(0f);
						Candidate pattern = new Candidate();
						pattern.SetSheet(sheet);
						pattern.AddElement(placed);
						if (HasArea(top))
						{
							pattern.AddSegment(top);
						}
						if (HasArea(side))
						{
							pattern.AddSegment(side);
						}
						patterns.Add(pattern.Clone());
						// The copy already added to patterns is not the one marked complete. If
						// this layout passes the threshold, the second layout is not built.
						if (pattern.Yield() >= this.threshold)
						{
							pattern.SetIsComplete(true);
							results[index] = pattern.Clone();
						}
						else
						{
							// Second layout: top is only as wide as the block, and side spans the
							// full sheet height.
							top = new Unit(0, sheet.GetLabel(), columns * (pieceLength + sheet.GetKerf()) - sheet.GetKerf(), sheet.GetHeight() - rows * (pieceWidth + sheet.GetKerf()), 1, sheet.GetKerf(), sheet.GetDefense());
							top.SetX(0f);
							top.SetY(rows * (pieceWidth + sheet.GetKerf()));
							side = new Unit(0, sheet.GetLabel(), sheet.GetWidth() - columns * (pieceLength + sheet.GetKerf()), sheet.GetHeight(), 1, sheet.GetKerf(), sheet.GetDefense());
							side.SetX(columns * (pieceLength + sheet.GetKerf()));
							side.SetY(0f);
							pattern = new Candidate();
							pattern.SetSheet(sheet);
							pattern.AddElement(placed);
							if (HasArea(top))
							{
								pattern.AddSegment(top);
							}
							if (HasArea(side))
							{
								pattern.AddSegment(side);
							}
							patterns.Add(pattern.Clone());
							if (pattern.Yield() >= this.threshold)
							{
								pattern.SetIsComplete(true);
								results[index] = pattern.Clone();
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Runs the search on each sheet and stores the overall winner in bestSheet, or null when
		/// no sheet produced a result. Parts must not be empty.
		/// </summary>
		internal void Optimize ()
		{
			int index;
			ArrayList[] patterns = new ArrayList [sheets.Count - 1 + 1];
			Candidate[] results = new Candidate[sheets.Count - 1 + 1];
			int lastSheet = sheets.Count - 1;
			for (index = 0; index <= lastSheet; index = index + 1)
			{
				int rowCount = 0;
				int columnCount = 0;
				Unit sheet = (Unit)sheets[index];
				patterns[index] = new ArrayList();
				// Sorting per sheet matters because the area-based keys depend on the sheet's
				// size, and parts[0] becomes the seed part.
				this.SortParts(sheet.GetWidth(), sheet.GetHeight(), this.totalQuantity, this.sortOrder);
				Item first = (Item)this.parts[0];
				// A sheet is skipped only when the first part fits neither unrotated nor, being
				// not rotatable, rotated.
				if (!sheet.TryGetFit(first, false, ref rowCount, ref columnCount))
				{
					if (!first.GetRotatable())
					{
						continue;
					}
				}
				else
				{
					AddStartPatterns(sheet, first, false, rowCount, columnCount, patterns[index], results, index);
				}
				if (first.GetRotatable() && sheet.TryGetFit(first, true, ref rowCount, ref columnCount))
				{
					AddStartPatterns(sheet, first, true, rowCount, columnCount, patterns[index], results, index);
				}
				// No starting pattern means nothing to expand for this sheet.
				if (patterns[index].Count == 0)
				{
					continue;
				}
				ArrayList pending = (ArrayList)patterns[index].Clone();
				int patternCount = patterns[index].Count;
				while (true)
				{
					ArrayList expanded = new ArrayList();
					// Index 0 is skipped because the first part is already placed in every
					// starting pattern, unless it is the only part.
					int startIndex = 1;
					if (this.parts.Count == 1)
					{
						startIndex = 0;
					}
					int lastPending = pending.Count - 1;
					for (int pendingIndex = 0; pendingIndex <= lastPending; pendingIndex = pendingIndex + 1)
					{
						Candidate current = (Candidate)pending[pendingIndex];
						if (current.IsComplete())
						{
							expanded.Add(current.Clone());
						}
						else if (this.NoPartFits(current, this.parts, startIndex))
						{
							current.SetIsComplete(true);
							expanded.Add(current.Clone());
						}
						else
						{
							ArrayList children = ExpandCandidate(current, parts, startIndex);
							int lastChild = children.Count - 1;
							for (int childIndex = 0; childIndex <= lastChild; childIndex ++)
							{
								Candidate child = (Candidate)children[childIndex];
								expanded.Add(child.Clone());
							}
							// The budget counts expanded candidates, not the children they
							// produce.
							patternCount = patternCount + 1;
						}
					}
					pending.Clear();
					pending = (ArrayList)expanded.Clone();
					bool allComplete = true;
					int lastExpanded = pending.Count - 1;
					for (int expandedIndex = 0; expandedIndex <= lastExpanded; expandedIndex ++)
					{
						if (!((Candidate)pending[expandedIndex]).IsComplete())
						{
							allComplete = false;
							break;
						}
					}
					// When the budget runs out, some pending patterns may still be unfinished;
					// they take part in the choice below as they are.
					if (allComplete || patternCount >= maxPatternCount)
					{
						break;
					}
				}
				// Picks the highest Yield among pending patterns, and on a tie the earliest one.
				Candidate best = (Candidate)pending[0];
				int bestIndex = 0;
				double bestResidual = best.Yield();
				int lastCandidate = pending.Count - 1;
				for (int candidateIndex = 1; candidateIndex <= lastCandidate; candidateIndex = candidateIndex + 1)
				{
					best = (Candidate)pending[candidateIndex];
					if (best.Yield() > bestResidual)
					{
						bestIndex = candidateIndex;
						bestResidual = best.Yield();
					}
				}
				// Replaces any starting pattern stored in this slot by AddStartPatterns.
				results[index] = ((Candidate)pending[bestIndex]).Clone();
			}
			// Slots stay null for sheets that were skipped or had no patterns.
			int firstFound = 0;
			while (firstFound < results.Length && results[firstFound] == null)
			{
				firstFound = firstFound + 1;
			}
			if (firstFound == results.Length)
			{
				this.bestSheet = null;
				return;
			}
			double bestValue = results[firstFound].Yield();
			int chosen = firstFound;
			int lastResult = results.Length - 1;
			index = firstFound;
			for (; index <= lastResult; index = index + 1)
			{
				if (results[index] != null)
				{
					if (results[index].Yield() > bestValue)
					{
						chosen = index;
						bestValue = results[index].Yield();
					}
					else if (results[index].Yield() == bestValue && results[index].GetSheet().GetArea() < results[chosen].GetSheet().GetArea())
					{
						chosen = index;
						bestValue = results[index].Yield();
					}
				}
			}
			this.bestSheet = results[chosen];
			return;
		}
	}
}
