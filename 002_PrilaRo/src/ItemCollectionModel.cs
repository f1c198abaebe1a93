/*
 * A Widget that holds WidgetGroup items, tracks one selected index, and grows its own width and
 * height to the largest item added. Item visibility works as the per-item flag. ResetItems clears
 * it, and the selection, counting and selected-weight methods look only at visible items.
 * Selecting an index copies that item into this model. Two comparers order items by priority
 * first, then by weight per area or by area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PrilaRo
{
	[DefaultMember("Item")]
	[ComVisible(false)]
	public sealed class ItemCollectionModel : Widget
	{
		/// <summary>
		/// The base is built with zero position and size, and the size only grows as items are
		/// added.
		/// </summary>
		public ItemCollectionModel(double width, double height) : base(0.0, 0.0, 0.0, 0.0)
		{
		}

		public override Widget CreateNew()
		{
			return new ItemCollectionModel(0.0, 0.0);
		}

		/// <summary>
		/// Items are added at zero size and then copied from the source. This model's own width and
		/// height stay at zero after ClearAll here.
		/// </summary>
		public void CopyFrom(ItemCollectionModel source)
		{
			this.ClearAll();
			for (int i = 0; i < source.Count(); i++)
			{
				WidgetGroup group = source.GetItem(i);
				this.AddItem(0.0, 0.0).CopyFrom(group);
			}
		}

		/// <summary>
		/// Hides every item and clears its title and weight, but keeps the items in the collection.
		/// </summary>
		public void ResetItems()
		{
			for (int i = 0; i < this.items.GetCount(); i++)
			{
				WidgetGroup group = this.GetItem(i);
				group.SetVisible(false);
				group.SetTitle(string.Empty);
				group.SetWeight(0.0);
			}
		}

		/// <summary>
		/// Selects the first visible item. Returning false leaves the selection unchanged.
		/// </summary>
		public bool SelectFirstUnused()
		{
			for (int i = 0; i < this.items.GetCount(); i++)
			{
				if (this.GetItem(i).IsVisible())
				{
					this.SelectIndex(i);
					return true;
				}
			}
			return false;
		}

		public bool SelectNextUnused()
		{
			// With no selection (-1), the scan starts at index 0.
			for (int i = this.GetSelectedIndex() + 1; i < this.items.GetCount(); i++)
			{
				if (this.GetItem(i).IsVisible())
				{
					this.SelectIndex(i);
					return true;
				}
			}
			return false;
		}

		public void ClearAll()
		{
			this.selectedIndex = -1;
			this.items.Clear();
			this.SetWidth(0.0);
			this.SetHeight(0.0);
		}

		public WidgetGroup AddItem(double width, double height)
		{
			// The name is the item's position when added, such as "3" for the fourth item. The
			// item is added hidden with priority 0.
			return this.AddItemWithOptions(width, height, false, 0, this.items.GetCount().ToString());
		}

		/// <summary>
		/// Width and height grow independently. Example: items 4x1 and 2x3 make the model 4x3.
		/// </summary>
		public WidgetGroup AddItemWithOptions(double width, double height, bool visible, int priority, string name)
		{
			WidgetGroup group = new WidgetGroup(width, height, priority, name);
			group.SetVisible(visible);
			this.items.Add(group);
			if (this.GetWidth() < width)
			{
				this.SetWidth(width);
			}
			if (this.GetHeight() < height)
			{
				this.SetHeight(height);
			}
			return group;
		}

		public void SetSortingFlag(bool value)
		{
			this.items.SetSortingFlag(value);
		}

		public void SortByDescending(bool descending)
		{
			this.items.Sort(new ItemCollectionModel.DensityComparer(descending));
		}

		public void SortByScore()
		{
			this.items.Sort(new ItemCollectionModel.ScoreComparer());
		}

		public override void Rotate()
		{
			base.Rotate();
			for (int i = 0; i < this.items.GetCount(); i++)
			{
				this.items.GetItem(i).Rotate();
			}
		}

		/// <summary>
		/// Returns the widest matching item, keeping the earlier one on ties. It returns -1 when no
		/// matching item has a width above zero.
		/// </summary>
		public int FindBestIndex(bool onlyVisible)
		{
			double num = 0.0;
			int result = -1;
			for (int i = 0; i < this.items.GetCount(); i++)
			{
				WidgetGroup group = this.GetItem(i);
				if (group.IsVisible() || !onlyVisible)
				{
					if (group.GetWidth() > num)
					{
						num = group.GetWidth();
						result = i;
					}
				}
			}
			return result;
		}

		public int GetSelectedIndex()
		{
			return this.selectedIndex;
		}

		/// <summary>
		/// The index is stored before copying and is not range-checked here.
		/// </summary>
		public void SelectIndex(int index)
		{
			this.selectedIndex = index;
			this.CopyFrom(this.items.GetItem(this.selectedIndex));
		}

		public WidgetGroup GetItem(int index)
		{
			return (WidgetGroup)this.items.GetItem(index);
		}

		/// <summary>
		/// Sums the areas of all items, whether visible or not.
		/// </summary>
		public double TotalValue()
		{
			double num = 0.0;
			for (int i = 0; i < this.items.GetCount(); i++)
			{
				num += this.items.GetItem(i).GetArea();
			}
			return num;
		}

		public double TotalSelectedValue()
		{
			double num = 0.0;
			for (int i = 0; i < this.Count(); i++)
			{
				WidgetGroup group = (WidgetGroup)this.items.GetItem(i);
				if (group.IsVisible())
				{
					num += group.GetWeight();
				}
			}
			return num;
		}

		public int Count()
		{
			return this.items.GetCount();
		}

		public int CountSelected()
		{
			int num = 0;
			for (int i = 0; i < this.Count(); i++)
			{
				if (this.items.GetItem(i).IsVisible())
				{
					num++;
				}
			}
			return num;
		}

		private int selectedIndex = -1;

		private PartCollection items = new PartCollection();

		/// <summary>
		/// Orders higher priority first, then higher weight per area, then titles in reverse string
		/// order.
		/// </summary>
		private sealed class ScoreComparer : IComparer<Widget>
		{
			public int Compare(Widget first, Widget second)
			{
				WidgetGroup group = (WidgetGroup)first;
				WidgetGroup group2 = (WidgetGroup)second;
				int num = group2.GetPriority() - group.GetPriority();
				if (num == 0)
				{
					double value = group.GetWeight() / group.GetArea();
					double value2 = group2.GetWeight() / group2.GetArea();
					num = Math.Sign(value2 - value);
					if (num == 0)
					{
						num = group2.GetTitle().CompareTo(group.GetTitle());
					}
				}
				return num;
			}
		}

		private sealed class DensityComparer : IComparer<Widget>
		{
			public DensityComparer(bool descending)
			{
				this.descending = descending;
			}

			/// <summary>
			/// Higher priority always comes first. Within one priority, the larger area and then
			/// the larger width come first, and descending reverses only those two steps.
			/// </summary>
			public int Compare(Widget first, Widget second)
			{
				WidgetGroup group = (WidgetGroup)first;
				WidgetGroup group2 = (WidgetGroup)second;
				int num = group2.GetPriority() - group.GetPriority();
				if (num == 0)
				{
					double value = group.GetWidth() * group.GetHeight();
					double value2 = group2.GetWidth() * group2.GetHeight();
					num = Math.Sign(value2 - value);
					if (num == 0)
					{
						num = Math.Sign(group2.GetWidth() - group.GetWidth());
					}
					if (this.descending)
					{
						num = -num;
					}
				}
				return num;
			}

			public bool descending;
		}
	}
}
