/// <summary>
/// Three horizontal alignments; Left is zero and so is the default value.
/// </summary>
public enum KGFAlignmentHorizontal
{
	Left,Middle,Right
}
