/// <summary>
/// The faces a grocery can show.
/// </summary>
public enum ReactionType
{
	LookDown,
	Nervous
}
