/// <summary>
/// Delegate that takes no arguments and returns nothing, so any such method or lambda can be
/// assigned to it.
/// </summary>
public delegate void Callback();
