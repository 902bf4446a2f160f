using System.Collections;

/// <summary>
/// A Hashtable under a short name, filled with collection initialisers:
/// new Hash(){ {"type", 1}, {"title", "x"} }.
/// </summary>
public class Hash : Hashtable
{
}
