using UnityEngine;

/// <summary>
/// Turns a stat value into a grade: the number of thresholds the value reaches, and the letter for
/// that number. A higher number is always the better grade.
/// </summary>
public class LoadoutGrade : ScriptableObject
{
	[Tooltip("One letter per grade, worst first; one more than there are thresholds.")]
	public string[] letters = { "E", "D", "C", "B", "A", "S" };
	[Tooltip("Ascending values; descending when lowerIsBetter.")]
	public float[] thresholds;
	[Tooltip("For stats such as load, where a smaller value is better: a value reaches a threshold by being at or below it.")]
	public bool lowerIsBetter;

	/// <summary>
	/// Example with thresholds 100, 200, 300: 250 reaches two and grades 2; NaN reaches none.
	/// </summary>
	public int GetGradeNumber(float value)
	{
		int grade = 0;
		for (int i = 0; i < thresholds.Length; i++)
		{
			if (lowerIsBetter ? value <= thresholds[i] : value >= thresholds[i])
			{
				grade = i + 1;
			}
		}
		return grade;
	}

	public string GetGradeLetter(float value)
	{
		return letters[GetGradeNumber(value)];
	}
}
