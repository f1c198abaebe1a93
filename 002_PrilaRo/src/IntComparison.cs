/// <summary>
/// Delegate for a method that takes two ints and returns an int.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public delegate int IntComparison(int left, int right);
