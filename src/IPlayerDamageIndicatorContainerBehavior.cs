/*
 * Shows damage indicators from a total and an assigned amount, and exposes both values as
 * read-only properties.
 */
using CymeMex.Models.v1;
using UnityEngine;

public interface IPlayerDamageIndicatorContainerBehavior
{
	int TotalDamage { get; }
	int AssignedDamage { get; }

	void ShowDamageIndicators(int totalDamage, int assignedDamage, float duration);
}
