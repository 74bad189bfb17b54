/// <summary>
/// Three detail settings, Low, Standard and High, declared outside any namespace.
/// </summary>
public enum LevelOfDetail
{
	Low,
	Standard,
	High
}
