using System;
using System.IO;

namespace Model {
    class Candidate:System.Collections.IComparer {
        System.Collections.ArrayList elements,segments;
		bool isComplete;
        Geometry.Unit total;
		int rank;
		
		public Candidate() {
			elements = new System.Collections.ArrayList();
			segments = new System.Collections.ArrayList();
			isComplete = false;
		}
		
		public Candidate(Candidate b) {
			elements = new System.Collections.ArrayList();
			segments = new System.Collections.ArrayList();
			isComplete = false;
			total = b.GetTotal().Clone();
			elements = (System.Collections.ArrayList)b.GetElements().Clone();
			rank = b.Rank();
			segments = (System.Collections.ArrayList)b.GetSegments().Clone();
			isComplete = b.IsComplete();
		}
		public Candidate Clone2() {
			return new Candidate(this);
		}
		public bool IsComplete() {
			return isComplete;
		}
		public void SetIsComplete(bool b) {
			isComplete = b;
		}
		public int Rank() {
            return rank;
		}
		public void Rank(int b) {
			rank = b;
		}
		public void SetRank(int b) {
			rank = b;
		}
		public double Residual() {
			double segmentArea = 0;
			for(int index=0;index<=segments.Count-1;index++) {
				Geometry.Unit segment = (Geometry.Unit)segments[index];
				segmentArea += segment.GetArea();
			}
			return Math.Round(1-segmentArea/total.GetArea(), 4);
		}
		public void WriteTo(ref BinaryWriter b) {
            BinaryWriter writer = b;
			total.WriteState (ref b);
			writer.Write(elements.Count);
			for(int index=0;index<=elements.Count-1;index++) {
				((Parts.Item)elements[index]).WriteTo(ref b);
			}
			writer.Write(segments.Count);
			for(int index=0;index<=segments.Count-1;index++) {
				((Geometry.Unit)segments[index]).WriteState(ref b);
			}
			writer.Write(rank);
			writer.Write(isComplete);
		}

		public void ReadFrom(ref BinaryReader b) {
			BinaryReader reader = b;
			total = new Geometry.Unit();
			total.ReadState(ref b);
			int count = reader.ReadInt32();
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
			rank = reader.ReadInt32();
			isComplete = reader.ReadBoolean();
		}
		public Geometry.Unit GetTotal() {
			return (Geometry.Unit) total;
		}
		public void SetTotal(Geometry.Unit b) {
			total = b;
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
			int result = -2;
			if (first!=null && second!=null) {
				int rightRank;
				double rightResidual;
				rightRank = right.Rank();
				result = rightRank.CompareTo(left.Rank());
				if(result==0) {
					rightResidual = right.Residual();
					result = rightResidual. CompareTo( left.Residual() );
				}
			}
			return result ;
		}
    }
}
