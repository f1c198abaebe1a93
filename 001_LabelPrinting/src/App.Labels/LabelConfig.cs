/*
 * Holds five text settings for a label layout and fills them from an XML file. LoadFromXml loads
 * the file, looks up elements by a tag name taken from the string table, and copies the inner text
 * of named child elements into the fields behind the properties. Failures are shown to the user
 * and reported as false.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace App.Labels
{
	internal class LabelConfig
	{
		public string RowLabNum
		{
			get
			{
				return this.rowLabNum;
			}
			set
			{
				this.rowLabNum = value;
			}
		}

		public string LabRows
		{
			get
			{
				return this.labRows;
			}
			set
			{
				this.labRows = value;
			}
		}

		public string LabColumn
		{
			get
			{
				return this.labColumn;
			}
			set
			{
				this.labColumn = value;
			}
		}

		public string GeneralLab
		{
			get
			{
				return this.generalLab;
			}
			set
			{
				this.generalLab = value;
			}
		}
		public string LabContent
		{
			get
			{
				return this.labContent;
			}
			set
			{
				this.labContent = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LoadFromXml(string path)
		{
			XmlDataDocument document = new XmlDataDocument();
			// With no resolver, external resources referenced by the file, such as DTDs, are not
			// fetched while loading.
			document.XmlResolver = null;
			try
			{
				document.Load(path);
				XmlNodeList nodes = document.GetElementsByTagName(Resources2.StringTable.GetString(45714));
				nodes.ToString();
				// Every matching element is scanned, so if a child name repeats, the last one read
				// wins. Settings not found keep their previous values, which are null if never
				// set.
				foreach (XmlNode xmlNode in nodes)
				{
					XmlElement xmlElement = (XmlElement) xmlNode;
					XmlNodeList XmlChildNodes = xmlElement.ChildNodes;
					foreach (XmlNode XmlChildNode in XmlChildNodes)
					{
						if (XmlChildNode.Name == Resources2.StringTable.GetString(45730))
						{
							this.rowLabNum = XmlChildNode.InnerText;
						}
						if (XmlChildNode.Name == Resources2.StringTable.GetString(45752))
						{
							this.labRows = XmlChildNode.InnerText;
						}
						if (XmlChildNode.Name == Resources2.StringTable.GetString(45770))
						{
							this.labColumn = XmlChildNode.InnerText;
						}
						if (XmlChildNode.Name == Resources2.StringTable.GetString(45792))
						{
							this.generalLab = XmlChildNode.InnerText;
						}
						if (XmlChildNode.Name == Resources2.StringTable.GetString(45816))
						{
							this.labContent = XmlChildNode.InnerText;
						}
					}
				}
				// This is true even when no element matched and nothing changed.
				return true;
			}
			catch (Exception ex)
			{
				// The full exception text, including the stack trace, is shown before false is
				// returned.
				MessageBox.Show(ex.ToString());
			}
			return false;
		}

		private string rowLabNum;

		private string labRows;

		private string labColumn;

		private string generalLab;

		private string labContent;
	}
}
