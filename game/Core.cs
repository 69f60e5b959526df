/*
 * Declares serializable enums of achievement identifiers and event codes, each with an explicit
 * numeric value.
 */
using UnityEngine;

[System.Serializable]
public enum AchievementName
{
    OnTheHop = 2,
    ExperiencedJumper = 3,
    Mario = 4,
    HugeSuccess = 5,
    PartOfTheProblem = 6,
}

[System.Serializable]
public enum MyEvents
{
	CHANGE_COLOR = 0,
	JUMP = 1,
	LENGTH = 2,
}
