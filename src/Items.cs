/// <summary>
/// Kinds of collectable; each Collectable's item field holds one.
/// </summary>
public enum Items
{
    root,
    mushroom,
    cherry,
    stick,
    oil,
    flint
}
