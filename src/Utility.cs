using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Small helpers shared by gameplay and menus.
/// </summary>
public static class Utility
{
	/// <summary>
	/// The component of type T on the object itself, or null.
	/// </summary>
	public static T GetComponent<T>(GameObject obj) where T : Component
	{
		return obj.GetComponent<T>();
	}

	/// <summary>
	/// Where to aim a projectile of the given speed, fired from the shooter, so that it meets a
	/// target keeping its current velocity. When no intercept exists (the target outruns the
	/// projectile) the target's current position is returned.
	/// </summary>
	public static Vector3 GetPredictiveAim(Rigidbody shooter, float projectileSpeed, Rigidbody target)
	{
		Vector3 toTarget = target.transform.position - shooter.transform.position;
		Vector3 velocity = target.velocity;

		// |toTarget + velocity * t| = projectileSpeed * t, solved for the earliest t > 0.
		float a = Vector3.Dot(velocity, velocity) - projectileSpeed * projectileSpeed;
		float b = 2f * Vector3.Dot(toTarget, velocity);
		float c = Vector3.Dot(toTarget, toTarget);
		float t = -1f;
		if (Mathf.Abs(a) < 0.0001f)
		{
			if (Mathf.Abs(b) > 0.0001f)
			{
				t = -c / b;
			}
		}
		else
		{
			float discriminant = b * b - 4f * a * c;
			if (discriminant >= 0f)
			{
				float root = (float)System.Math.Sqrt(discriminant);
				float t1 = (-b - root) / (2f * a);
				float t2 = (-b + root) / (2f * a);
				t = t1 > 0f && (t1 < t2 || t2 <= 0f) ? t1 : t2;
			}
		}

		if (t <= 0f)
		{
			return target.transform.position;
		}
		return target.transform.position + velocity * t;
	}

	/// <summary>
	/// True with the given chance in percent: 25 is true one time in four.
	/// </summary>
	public static bool RandomBool(int percent)
	{
		return Random.Range(0, 100) < percent;
	}

	/// <summary>
	/// Quits; the player is started again by whatever launched it, which then applies the
	/// settings that need a restart.
	/// </summary>
	public static void RestartApplication()
	{
		Debug.Log("Restarting application");
		Application.Quit();
	}

	public static void SelectButton(GameObject button)
	{
		SelectButton(button, EventSystem.current);
	}

	/// <summary>
	/// Selects the object in the event system, or clears the selection for null. Clearing first
	/// makes an object that was already selected receive OnSelect again.
	/// </summary>
	public static void SelectButton(GameObject button, EventSystem eventSystem)
	{
		if (eventSystem == null)
		{
			return;
		}
		eventSystem.SetSelectedGameObject(null);
		eventSystem.SetSelectedGameObject(button);
	}

	/// <summary>
	/// The anchored position, in a canvas anchored at its centre, of a world point seen by the
	/// camera.
	/// </summary>
	public static Vector2 WorldToCanvas(Canvas canvas, Vector3 worldPosition, Camera camera)
	{
		Vector3 viewport = camera.WorldToViewportPoint(worldPosition);
		Vector2 size = (canvas.transform as RectTransform).sizeDelta;
		return new Vector2((viewport.x - 0.5f) * size.x, (viewport.y - 0.5f) * size.y);
	}

	/// <summary>
	/// Moves the camera's vanishing point off centre by shifting its lens, in fractions of the
	/// view; (0, 0) is a centred view.
	/// </summary>
	public static void SetVanishingPoint(Camera camera, Vector2 perspectiveOffset)
	{
		camera.usePhysicalProperties = true;
		camera.lensShift = perspectiveOffset;
	}
}
