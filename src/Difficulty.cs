/// <summary>
/// The values 4, 6, 8 and 10 match the sizes that EditorLevelList passes for each level folder.
/// </summary>
public enum Difficulty {
	EASY = 4,
	NORMAL = 6,
	HARD = 8,
	VERY_HARD = 10
}
