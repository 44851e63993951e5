/// <summary>
/// The two sides in capture the flag; Flag maps a player's name to one of them.
/// </summary>
public enum Teams
{
    Red,
    Blue
}
