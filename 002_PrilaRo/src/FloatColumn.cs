using System;
using System.Collections;

/// <summary>
/// Обмен массивом вещественных чисел.
/// </summary>
[System.Reflection.DefaultMember("Item")]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class FloatColumn : SortableCollection
{
	/// <summary>
	/// Хранилище данных с типом float.
	/// </summary>
	public float[] values;

	/// <summary>
	/// Переопределение размера.
	/// </summary>
	/// <param name="oldCount">Старое количество.</param>
	/// <param name="newCount">Новое количество.</param>
	protected override void ResizeStorage(int oldCount, int newCount)
	{
		if (oldCount > 0)
		{
			int length = values.Length;
			float[] copy = new float[length];
			for (int j = 0; j < length; j++)
			{
				copy[j] = values[j];
			}
			values = new float[newCount];
			if (length > newCount)
			{
				length = newCount;
			}
			for (int k = 0; k < length; k++)
			{
				values[k] = copy[k];
			}
			return;
		}
		values = new float[newCount];
	}

	/// <summary>
	/// Перепись массива.
	/// </summary>
	/// <param name="source">Массив-источник.</param>
	protected override void CopyValuesFrom(SortableCollection source)
	{
		if (source is IntVector)
		{
			IntVector intSource = (IntVector)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				values[i] = intSource.Values[i];
			}
			return;
		}
		if (source is FloatColumn)
		{
			FloatColumn floatSource = (FloatColumn)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				values[i] = floatSource.values[i];
			}
			return;
		}
		if (source is DoubleArray)
		{
			DoubleArray doubleSource = (DoubleArray)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				values[i] = (float)doubleSource.Values[i];
			}
			return;
		}
		if (source is PointCollection)
		{
			PointCollection pointSource = (PointCollection)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				values[i] = (float)pointSource.GetSortKey(pointSource.points[i]);
			}
		}
	}

	/// <summary>
	/// Перепись массива.
	/// </summary>
	/// <param name="source">Массив-источник.</param>
	/// <param name="order">Перестановка сортировки.</param>
	protected override void CopyValuesByIndex(SortableCollection source, IntVector order)
	{
		if (source is IntVector)
		{
			IntVector intSource = (IntVector)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				values[i] = intSource.Values[order.Values[i]];
			}
			return;
		}
		if (source is FloatColumn)
		{
			FloatColumn floatSource = (FloatColumn)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				values[i] = floatSource.values[order.Values[i]];
			}
			return;
		}
		if (source is DoubleArray)
		{
			DoubleArray doubleSource = (DoubleArray)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				values[i] = (float)doubleSource.Values[order.Values[i]];
			}
			return;
		}
		if (source is PointCollection)
		{
			PointCollection pointSource = (PointCollection)source;
			for (int i = 0; i < source.GetCount(); i++)
			{
				values[i] = (float)pointSource.GetSortKey(pointSource.points[order.Values[i]]);
			}
		}
	}

	/// <summary>
	/// Сравнение двух элементов.
	/// </summary>
	/// <param name="first">Номер первого элемента.</param>
	/// <param name="second">Номер второго.</param>
	/// <returns>-1, 0 или 1.</returns>
	protected override int CompareAt(int first, int second)
	{
		return this.values[first].CompareTo(this.values[second]);
	}

	/// <summary>
	/// Перемещение данных.
	/// </summary>
	/// <param name="from">Номер первого элемента.</param>
	/// <param name="to">Положение, куда будет скопирован первый элемент.</param>
	/// <param name="count">Количество строк/элементов для перемещения</param>
	protected override void MoveRange(int from, int to, int count)
	{
		if (from == to)
		{
			return;
		}
		if (from < to)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				values[to + i] = values[from + i];
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				values[to + i] = values[from + i];
			}
		}
	}

	/// <summary>
	/// Выборочная перепись данных.
	/// </summary>
	/// <param name="source">Массив-источник.</param>
	/// <param name="mask">1 - элемент сохраняется, 0 - пропускается.</param>
	protected override void CopyFiltered(SortableCollection source, BitArray mask)
	{
		FloatColumn floatSource = (FloatColumn)source;
		int target = 0;
		for (int j = 0; j < floatSource.GetCount(); j++)
		{
			if (mask[j])
			{
				values[target] = floatSource.values[j];
				target++;
			}
		}
	}

	/// <summary>
	/// Перестановка элементов в массиве.
	/// </summary>
	/// <param name="first">Порядковый номер первого элемента.</param>
	/// <param name="second">Порядковый номер второго элемента.</param>
	public override void SwapElements(int first, int second)
	{
		float temp = this.values[second];
		this.values[second] = this.values[first];
		this.values[first] = temp;
	}

	/// <summary>
	/// Добавление нового элемента.
	/// </summary>
	/// <param name="value">Значение.</param>
	/// <returns>Порядковый номер.</returns>
	public int Add(float value)
	{
		if (this.Count == this.Capacity)
		{
			this.GrowCapacity();
		}
		this.values[this.Count] = value;
		int index = this.Count;
		this.Count++;
		return index;
	}

	/// <summary>
	/// Удаление элемента.
	/// </summary>
	/// <param name="index">Порядковый номер элемента.</param>
	public override void RemoveAt(int index)
	{
		for (int i = index + 1; i < this.GetCount(); i++)
		{
			this.values[i - 1] = this.values[i];
		}
		this.SetCount(this.GetCount() - 1);
	}

	/// <summary>
	/// Присоединение перестановки.
	/// </summary>
	/// <param name="order">Перестановка сортировки.</param>
	public override void ReorderByIndexes(IntVector order)
	{
		order.GetCount();
		float[] copy = new float[this.GetCount()];
		for (int i = 0; i < this.GetCount(); i++)
		{
			copy[i] = this.values[i];
		}
		for (int j = 0; j < this.GetCount(); j++)
		{
			this.values[j] = copy[order.Values[j]];
		}
	}

	/// <summary>
	/// Вставка элемента.
	/// </summary>
	/// <param name="index">Номер элемента.</param>
	/// <param name="value">Значение.</param>
	public void Insert(int index, float value)
	{
		this.SetCount(this.GetCount() + 1);
		for (int i = this.GetCount() - 1; i >= index + 1; i--)
		{
			this.values[i] = this.values[i - 1];
		}
		this.values[index] = value;
	}

	/// <summary>
	/// Получение одного элемента.
	/// </summary>
	/// <param name="index">Порядковый номер.</param>
	/// <returns>Значение.</returns>
	public float GetValue(int index)
	{
		return this.values[index];
	}

	/// <summary>
	/// Присвоение значения элементу.
	/// </summary>
	/// <param name="index">Номер элемента.</param>
	/// <param name="value">Значение.</param>
	public void SetValue(int index, float value)
	{
		this.values[index] = value;
	}
}
