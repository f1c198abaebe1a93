/*
 * Delegate for a method that maps a LayoutNode to an int.
 */
using System.Runtime.InteropServices;

[System.Runtime.InteropServices.ComVisible(false)]
public delegate int NodeCostFunction(LayoutNode node);
