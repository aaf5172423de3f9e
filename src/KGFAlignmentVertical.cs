/// <summary>
/// Three vertical alignments; Top is zero and so is the default value.
/// </summary>
public enum KGFAlignmentVertical
{
	Top,Middle,Bottom
}
