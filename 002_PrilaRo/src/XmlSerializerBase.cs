/*
 * Base class for objects that read and write themselves as one XML element. ReadFrom and WriteTo
 * store the reader or writer in a field and then call the attribute hook followed by the children
 * hook, which subclasses override; the helpers in between work on that stored reader or writer, so
 * they work only inside those hooks. Numbers use one shared en-US format whose decimal separator
 * is set to '.' on every read and write. Numeric arrays are stored as an element holding a Count,
 * a Sizes string of per-value text lengths and a Data string of all values joined.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Globalization;

[ComVisible(false)]
    public class XmlSerializerBase
    {
      /// <summary>
      /// Static, so every instance and every thread share this format object; ReadFrom and WriteTo
      /// overwrite its decimal separator.
      /// </summary>
      protected static NumberFormatInfo NumberFormat = new CultureInfo("en-US").NumberFormat;
      private object tag;
      protected XmlReader reader;
      protected XmlWriter writer;

      protected virtual void OnReadAttributes()
      {
      }

      protected virtual void OnReadChildren()
      {
      }

      protected virtual void OnWriteAttributes()
      {
      }

	  protected virtual void OnWriteChildren()
	  {
	  }

      /// <summary>
      /// Advances past text, whitespace and end tags to the next start element; returns false at
      /// the end of input.
      /// </summary>
      protected bool ReadToNextElement()
      {
        while (this.reader.Read())
        {
          if (this.reader.NodeType == XmlNodeType.Element)
            return true;
        }
        return false;
      }

      protected string ReadAttribute(string name)
      {
        // A missing attribute is returned as an empty string, which the typed readers treat as
        // absent.
        string attribute = this.reader.GetAttribute(name);
        if (attribute == null)
          attribute = string.Empty;
        return attribute;
      }

      protected void WriteAttribute(string name, string value)
      {
        this.writer.WriteAttributeString(name, value);
      }

      protected int ReadInt(string name)
      {
        return this.ReadIntOrDefault(name, 0);
      }

      protected int ReadIntOrDefault(string name, int defaultValue)
      {
        string s = this.ReadAttribute(name);
        if (s != string.Empty)
        {
          int result;
          try
          {
            // int.Parse uses the current culture, unlike the double readers; text that does not
            // parse yields the default.
            result = int.Parse(s);
          }
          catch
          {
            result = defaultValue;
          }
          return result;
        }
        return defaultValue;
      }

      protected void WriteInt(string name, int value)
      {
        this.WriteAttribute(name, value.ToString());
      }

      protected bool ReadBool(string name)
      {
        return this.ReadBoolOrDefault(name, false);
      }

      protected bool ReadBoolOrDefault(string name, bool defaultValue)
      {
        string s = this.ReadAttribute(name);
        if (s != string.Empty)
          return s == "1";
        return defaultValue;
      }

      protected void WriteBool(string name, bool value)
      {
        if (value)
          this.WriteAttribute(name, "1");
        else
          this.WriteAttribute(name, "0");
      }

      protected double ReadDouble(string name)
      {
        string s = this.ReadAttribute(name);
        if (s != string.Empty)
        {
          double result;
          try
          {
            result = double.Parse(s, (IFormatProvider) XmlSerializerBase.NumberFormat);
          }
          catch
          {
            // Unparseable text, like a missing attribute, reads as 0.0.
            result = 0.0;
          }
          return result;
        }
        return 0.0;
      }

      protected double ReadFractionalDouble(string name, ref bool fractional)
      {
        // The flag lives in a companion attribute named after the value plus "fract", so "Width"
        // pairs with "Widthfract".
        fractional = this.ReadBoolOrDefault(name + "fract", false);
        return this.ReadDouble(name);
      }

      protected void WriteDouble(string name, double value)
      {
        this.WriteAttribute(name, value.ToString((IFormatProvider) XmlSerializerBase.NumberFormat));
      }

      protected void WriteFractionalDouble(string name, double value, bool fractional)
      {
        this.WriteBool(name + "fract", fractional);
        this.WriteDouble(name, value);
      }

      protected void ReadDoubleArray(string name, DoubleArray array)
      {
        // The name argument is not checked; the method reads whatever element comes next.
        this.ReadToNextElement();
        int count = this.ReadInt("Count");
        string str1 = this.ReadAttribute("Sizes");
        string str2 = this.ReadAttribute("Data");
        // Each size takes two characters, so the count is capped at half the Sizes length, and a
        // negative Count becomes 0.
        array.SetCount(Math.Max(0, Math.Min(count, str1.Length / 2)));
        int startIndex = 0;
        for (int index = 0; index < array.GetCount(); ++index)
        {
          // Sizes "0302" with Data "1.520" yields two lengths, 3 and 2, which cut Data into "1.5"
          // and "20".
          int int32 = int.Parse(str1.Substring(index * 2, 2));
          array.Values[index] = double.Parse(str2.Substring(startIndex, int32), (IFormatProvider) XmlSerializerBase.NumberFormat);
          startIndex += int32;
        }
      }

      protected void ReadFloatArray(string name, FloatColumn array)
      {
        this.ReadToNextElement();
        int count = this.ReadInt("Count");
        string str1 = this.ReadAttribute("Sizes");
        string str2 = this.ReadAttribute("Data");
        array.SetCount(Math.Max(0, Math.Min(count, str1.Length / 2)));
        int startIndex = 0;
        for (int index = 0; index < array.GetCount(); ++index)
        {
          int int32 = int.Parse(str1.Substring(index * 2, 2));
          array.values[index] = float.Parse(str2.Substring(startIndex, int32), (IFormatProvider) XmlSerializerBase.NumberFormat);
          startIndex += int32;
        }
      }

      protected void ReadIntArray(string name, IntVector array)
      {
        this.ReadToNextElement();
        int count = this.ReadInt("Count");
        string str1 = this.ReadAttribute("Sizes");
        string str2 = this.ReadAttribute("Data");
        // Integer sizes take one character each, so the count is capped at the full Sizes length.
        array.SetCount(Math.Max(0, Math.Min(count, str1.Length)));
        int startIndex = 0;
        for (int index = 0; index < array.GetCount(); ++index)
        {
          int int32 = int.Parse(str1.Substring(index, 1));
          array.Values[index] = int.Parse(str2.Substring(startIndex, int32));
          startIndex += int32;
        }
      }

      protected void WriteDoubleArray(string name, DoubleArray array)
      {
        this.writer.WriteStartElement(name);
        try
        {
          this.WriteInt("Count", array.GetCount());
          System.Text.StringBuilder stringBuilder1 = new System.Text.StringBuilder(array.GetCount() * 2);
          System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder(array.GetCount());
          for (int index = 0; index < array.GetCount(); ++index)
          {
            string str = array.Values[index].ToString((IFormatProvider) XmlSerializerBase.NumberFormat);
            // Each length is written as two digits, so a double's text must stay under 100
            // characters to round-trip through ReadDoubleArray.
            stringBuilder1.Append(str.Length.ToString("00"));
            stringBuilder2.Append(str);
          }
          this.WriteAttribute("Sizes", stringBuilder1.ToString());
          this.WriteAttribute("Data", stringBuilder2.ToString());
        }
        finally
        {
          // The end tag is written in finally so the element is closed even if formatting throws.
          this.writer.WriteEndElement();
        }
      }

      protected void WriteFloatArray(string name, FloatColumn array)
      {
        this.writer.WriteStartElement(name);
        try
        {
          this.WriteInt("Count", array.GetCount());
          System.Text.StringBuilder stringBuilder1 = new System.Text.StringBuilder(array.GetCount() * 2);
          System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder(array.GetCount());
          for (int index = 0; index < array.GetCount(); ++index)
          {
            string str = array.values[index].ToString((IFormatProvider) XmlSerializerBase.NumberFormat);
            stringBuilder1.Append(str.Length.ToString("00"));
            stringBuilder2.Append(str);
          }
          this.WriteAttribute("Sizes", stringBuilder1.ToString());
          this.WriteAttribute("Data", stringBuilder2.ToString());
        }
        finally
        {
          this.writer.WriteEndElement();
        }
      }

      protected void WriteIntArray(string name, IntVector array)
      {
        this.writer.WriteStartElement(name);
        try
        {
          this.WriteInt("Count", array.GetCount());
          System.Text.StringBuilder stringBuilder1 = new System.Text.StringBuilder(array.GetCount());
          System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder(array.GetCount());
          for (int index = 0; index < array.GetCount(); ++index)
          {
            string str = array.Values[index].ToString();
            // One digit per length, matching the single-character read in ReadIntArray.
            stringBuilder1.Append(str.Length.ToString("0"));
            stringBuilder2.Append(str);
          }
          this.WriteAttribute("Sizes", stringBuilder1.ToString());
          this.WriteAttribute("Data", stringBuilder2.ToString());
        }
        finally
        {
          this.writer.WriteEndElement();
        }
      }

      protected void ReadChild(string name, XmlSerializerBase child)
      {
        // The child reads from this object's reader, so it continues from the current position in
        // the same stream.
        child.ReadFrom(this.reader, name);
      }

      protected void WriteChild(string name, XmlSerializerBase child)
      {
        child.WriteTo(this.writer, name);
      }

      public void ReadFrom(XmlReader xmlReader, string name)
      {
        // An empty name makes the call do nothing, so neither hook runs.
        if (!(name != string.Empty))
          return;
        this.reader = xmlReader;
        XmlSerializerBase.NumberFormat.NumberDecimalSeparator = ".";
        // The name is not matched against the element; the next element in the stream is taken,
        // and its attributes are read before its children.
        this.ReadToNextElement();
        this.OnReadAttributes();
        this.OnReadChildren();
      }

      public void WriteTo(XmlWriter xmlWriter, string name)
      {
        if (!(name != string.Empty))
          return;
        this.writer = xmlWriter;
        XmlSerializerBase.NumberFormat.NumberDecimalSeparator = ".";
        // The start element and attributes are written before any children, as XmlWriter requires.
        xmlWriter.WriteStartElement(name);
        this.OnWriteAttributes();
        this.OnWriteChildren();
        this.writer.WriteEndElement();
      }

      /// <summary>
      /// An arbitrary object attached by the caller; nothing in this class reads or serializes it.
      /// </summary>
      public object GetTag()
      {
        return this.tag;
      }

      public void SetTag(object value)
      {
        this.tag = value;
      }
    }
