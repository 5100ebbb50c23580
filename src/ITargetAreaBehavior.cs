/*
 * A target area that holds an arbitrary context object and a base color; Setup assigns both in one
 * call.
 */
using UnityEngine;
using CymeMex.Models.v1;

public interface ITargetAreaBehavior {

	object Context { get; set; }
	Color BaseColor { get; set; }
	void Setup(object context, Color baseColor);

}
