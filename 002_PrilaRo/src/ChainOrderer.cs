/// <summary>
/// Delegate for a method that takes a NodeChain and a direction flag and returns an int.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public delegate int ChainOrderer(NodeChain chain, bool forward);
