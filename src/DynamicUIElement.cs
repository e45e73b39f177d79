/*
 * Declares an enum of three screens and a struct that pairs a step count and current step with a
 * list of string values.
 */
using UnityEngine;
using System.Collections.Generic;

public enum activeScreen{
	AUDIO,
	GRAPHICS,
	ADVANCED
}
public struct DynamicUIElement {
	public int totalSteps;
	public int currentStep;
	public List<string> values;
}
