/// <summary>
/// Which of a player's hands is raised: cards, armies, or neither.
/// </summary>
public enum PlayerHandMode {
	HandUp,
	ArmyUp,
	AllDown
}
