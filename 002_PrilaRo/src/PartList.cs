/*
 * Holds a list of placeable items that is read from and written to XML through the hooks of
 * XmlSerializerBase. The element's Count and IsDetection attributes are written first, then each
 * item as a child element named Part_0, Part_1 and so on. Reading clears the list, takes Count
 * from the attributes, and builds that many items through CreatePart, which subclasses override to
 * produce their own item type. The same list can also be written to a CSV file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Globalization;

[DefaultMember("Item")]
    [ComVisible(false)]
    public class PartList : XmlSerializerBase
    {
      protected List<PlaceableItem> parts = new List<PlaceableItem>();
      private bool isDetection;
      private int readCount;

      protected override void OnReadAttributes()
      {
        this.parts.Clear();
        // A missing, malformed or negative Count becomes 0, so no children are read.
        this.readCount = Math.Max(0, this.ReadInt("Count"));
        this.isDetection = this.ReadBool("IsDetection");
      }

      protected override void OnReadChildren()
      {
        for (int num = 0; num < this.readCount; ++num)
        {
          // CreatePart is virtual, so a subclass decides the type of each item read.
          PlaceableItem part = this.CreatePart();
          part.ReadFrom(this.reader, "Part_" + num.ToString());
          // An item whose read reaches the end of the XML is dropped and reading stops, so the
          // list can hold fewer than Count items.
          if (this.reader.EOF)
            break;
          this.parts.Add(part);
        }
      }

      protected override void OnWriteAttributes()
      {
        this.WriteInt("Count", this.parts.Count);
        this.WriteBool("IsDetection", this.isDetection);
      }

	  protected override void OnWriteChildren()
	  {
		int num = 0;
		foreach (PlaceableItem part in this.parts)
		{
		  part.WriteTo(this.writer, "Part_" + num.ToString());
		  ++num;
		}
	  }

      protected virtual PlaceableItem CreatePart()
      {
        return new PlaceableItem();
      }

      public void Clear()
      {
        this.parts.Clear();
        this.isDetection = false;
      }

      public void ExportCsv(string path, bool includeRotation)
      {
        // The en-US number format writes widths and lengths with a '.' decimal point whatever the
        // current culture.
        NumberFormatInfo numberFormatInfo = new CultureInfo("en-US").NumberFormat;
        numberFormatInfo.CurrencyDecimalSeparator = ".";
        StreamWriter streamWriter = new StreamWriter(path);
        try
        {
          streamWriter.WriteLine(includeRotation ? (object) " ID,Width,Length,Count,Rotate" : (object) " ID,Width,Length,Count");
          foreach (PlaceableItem part in this.parts)
          {
            // Rotatability becomes "Yes" or "No", and is written only when includeRotation is
            // true.
            string str = !part.GetRotatable() ? "No" : "Yes";
            if (includeRotation)
              streamWriter.WriteLine("\"{0}\",{1},{2},{3},{4}", (object) part.GetId(), (object) part.GetWidth().ToString((IFormatProvider) numberFormatInfo), (object) part.GetHeight().ToString((IFormatProvider) numberFormatInfo), (object) part.GetCount(), (object) str);
            else
              streamWriter.WriteLine("\"{0}\",{1},{2},{3}", (object) part.GetId(), (object) part.GetWidth().ToString((IFormatProvider) numberFormatInfo), (object) part.GetHeight().ToString((IFormatProvider) numberFormatInfo), (object) part.GetCount());
          }
        }
        finally
        {
          // Closing in finally flushes and releases the file even if a write throws.
          streamWriter.Close();
        }
      }

      public PlaceableItem GetPart(int index)
      {
        return this.parts[index];
      }

      public int GetCapacity()
      {
        return this.parts.Capacity;
      }

      public void SetCapacity(int value)
      {
        this.parts.Capacity = value;
      }

      public void InsertPart(int index, PlaceableItem part)
      {
        this.parts.Insert(index, part);
      }

      public void RemovePart(PlaceableItem part)
      {
        this.parts.Remove(part);
      }

      public void RemovePartAt(int index)
      {
        this.parts.RemoveAt(index);
      }

      public bool ContainsPart(PlaceableItem part)
      {
        return this.parts.Contains(part);
      }

      public int IndexOfPart(PlaceableItem part)
      {
        return this.parts.IndexOf(part);
      }

      public int AddPart(PlaceableItem part)
      {
        this.parts.Add(part);
        // The index of the newly added part.
        return this.parts.Count - 1;
      }

      public int GetCount()
      {
        return this.parts.Count;
      }

      public void ResizeTo(int count)
      {
        // Shrinks or pads the list to count: with 5 parts, count 3 removes the 2 from index 3 on,
        // and count 7 adds 2 new parts from CreatePart. A negative count makes RemoveRange throw.
        int num = this.parts.Count - count;
        if (num > 0)
          this.parts.RemoveRange(count, num);
        for (int index = this.parts.Count; index < count; ++index)
          this.parts.Add(this.CreatePart());
      }

      public bool GetIsDetection()
      {
        return this.isDetection;
      }

      public void SetIsDetection(bool value)
      {
        this.isDetection = value;
      }
    }
