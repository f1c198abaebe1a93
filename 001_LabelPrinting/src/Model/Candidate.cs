/*
 * Holds one layout result: a sheet, the items placed on it, the leftover segments, a sheet count
 * and a completion flag. Yield scores the layout by the share of the sheet not covered by
 * segments. The IComparer implementation sorts candidates by sheet count first, then by that
 * score. WriteTo and ReadFrom mirror each other, so a change to one needs the same change to the
 * other.
 */
using System;
using System.IO;

namespace Model {
    /// <summary>
    /// Implementing the non-generic IComparer lets an instance be passed to sorts that take one.
    /// </summary>
    class Candidate:System.Collections.IComparer {
        System.Collections.ArrayList elements,segments;
		bool isComplete;
        Geometry.Unit sheet;
		int sheetCount;
		
		public Candidate() {
			elements = new System.Collections.ArrayList();
			segments = new System.Collections.ArrayList();
			isComplete = false;
		}
		
		public Candidate(Candidate b) {
			elements = new System.Collections.ArrayList();
			segments = new System.Collections.ArrayList();
			isComplete = false;
			sheet = b.GetSheet().Clone();
			// ArrayList.Clone is shallow, so the copy gets its own lists but shares the Item and
			// Unit objects with the source.
			elements = (System.Collections.ArrayList)b.GetElements().Clone();
			sheetCount = b.SheetCount();
			segments = (System.Collections.ArrayList)b.GetSegments().Clone();
			isComplete = b.IsComplete();
		}
		public Candidate Clone() {
			return new Candidate(this);
		}
		public bool IsComplete() {
			return isComplete;
		}
		public void SetIsComplete(bool b) {
			isComplete = b;
		}
		public int SheetCount() {
            return sheetCount;
		}
		public void SheetCount(int b) {
			sheetCount = b;
		}
		public void SetSheetCount(int b) {
			sheetCount = b;
		}
		public double Yield() {
			double segmentArea = 0;
			for(int index=0;index<=segments.Count-1;index++) {
				Geometry.Unit segment = (Geometry.Unit)segments[index];
				segmentArea += segment.GetArea();
			}
			// Example: a sheet area of 200 with segments of 30 and 20 gives 1 - 50/200 = 0.75.
			// With no segments the yield is 1.
			return Math.Round(1-segmentArea/sheet.GetArea(), 4);
		}
		public void WriteTo(ref BinaryWriter b) {
            BinaryWriter writer = b;
			// The write order is the sheet, the element count and elements, the segment count and
			// segments, the sheet count, then the flag.
			sheet.WriteState (ref b);
			writer.Write(elements.Count);
			for(int index=0;index<=elements.Count-1;index++) {
				((Parts.Item)elements[index]).WriteTo(ref b);
			}
			writer.Write(segments.Count);
			for(int index=0;index<=segments.Count-1;index++) {
				((Geometry.Unit)segments[index]).WriteState(ref b);
			}
			writer.Write(sheetCount);
			writer.Write(isComplete);
		}

		public void ReadFrom(ref BinaryReader b) {
			BinaryReader reader = b;
			sheet = new Geometry.Unit();
			sheet.ReadState(ref b);
			int count = reader.ReadInt32();
			// The lists are cleared before filling, so reading replaces the current contents
			// instead of appending to them.
			elements.Clear();
			for(int index=0;index<=count-1;index++) {
                Parts.Item item = new Parts.Item();
				item.ReadFrom (ref b);
				elements.Add(item.Clone() );
			}
			count = reader.ReadInt32();
			segments.Clear();
			for(int index=0;index<=count-1;index++) {
				Geometry.Unit segment = new Geometry.Unit();
				segment.ReadState(ref b);
				segments.Add(segment.Clone());
			}
			sheetCount = reader.ReadInt32();
			isComplete = reader.ReadBoolean();
		}
		public Geometry.Unit GetSheet() {
			return (Geometry.Unit) sheet;
		}
		public void SetSheet(Geometry.Unit b) {
			sheet = b;
		}
		public System.Collections.ArrayList GetElements() {
			return elements;
		}
		public void SetElements(System.Collections.ArrayList b) {
			elements = b;
		}
		public System.Collections.ArrayList GetSegments() {
			return segments;
		}
		public void SetSegments(System.Collections.ArrayList b) {
			segments = b;
		}
		public void AddElement(Parts.Item b) {
			elements.Add(b);
		}
		public void AddSegment(Geometry.Unit b) {
			segments.Add(b);
		}
		int System.Collections.IComparer.Compare(object first, object second) {
			Candidate left = first as Candidate;
			Candidate right = second as Candidate;
			// -2 is returned when either argument is null.
			int result = -2;
			if (first!=null && second!=null) {
				int rightSheetCount;
				double rightResidual;
				rightSheetCount = right.SheetCount();
				// Comparing right to left reverses the order, so higher sheet counts sort first;
				// for counts 3 and 2, the 3 comes first. Ties go to the higher yield.
				result = rightSheetCount.CompareTo(left.SheetCount());
				if(result==0) {
					rightResidual = right.Yield();
					result = rightResidual. CompareTo( left.Yield() );
				}
			}
			return result ;
		}
    }
}
