/// <summary>
/// What an item or a reward adds to.
/// </summary>
public enum Items
{
	Gold,
	Health,
	Attack,
	Defence,
	Experience
}
