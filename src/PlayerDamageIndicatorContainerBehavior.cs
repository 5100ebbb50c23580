using UnityEngine;

/// <summary>
/// Keeps a player's damage counts and shows them as dots on its damage widget: one dot per point
/// of damage, the assigned ones white.
/// </summary>
public class PlayerDamageIndicatorContainerBehavior : MonoBehaviour, IPlayerDamageIndicatorContainerBehavior
{
	public InGameDamageWidgetBehavior damageWidget;

	public int TotalDamage { get; private set; }

	public int AssignedDamage { get; private set; }

	/// <summary>
	/// The widget fades in over its own fade time; duration is not used.
	/// </summary>
	public void ShowDamageIndicators(int totalDamage, int assignedDamage, float duration)
	{
		TotalDamage = totalDamage;
		AssignedDamage = assignedDamage;

		damageWidget.SetUp(totalDamage);
		damageWidget.SetAssigned(assignedDamage);
		damageWidget.Show();
	}
}
