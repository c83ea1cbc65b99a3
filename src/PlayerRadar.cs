using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Raises OnDetectProjectile at most once per frame when any collider in radius has "Missile" in
/// its GameObject name.
/// </summary>
public class PlayerRadar : MonoBehaviour
{
	public float radius;
	public Image radarObjectPrefab;
	public Image enemyRadarObjectPrefab;
	public Action OnDetectProjectile;

	/// <summary>
	/// A human is the radar's centre; every other mech shows on it as an enemy.
	/// </summary>
	public void Initialize ()
	{
		if (GetComponent<PlayerNetwork>().isHuman)
		{
			Radar.RegisterPlayer(gameObject, radarObjectPrefab);
		}
		else
		{
			Radar.RegisterRadarObject(gameObject, enemyRadarObjectPrefab);
		}
	}

	private void OnDestroy ()
	{
		// The radar's list is static, so a mech leaving with its scene must leave the list too.
		Radar.RemoveRadarObject(gameObject);
	}

	private void LateUpdate ()
	{
		Collider[] hits = Physics.OverlapSphere(transform.position, radius);
		for(int i = 0; i < hits.Length; i++)
		{
			if(hits[i] == null) continue;
			if(!hits[i].gameObject.name.Contains("Missile")) continue;
			if(OnDetectProjectile != null)
			{
				OnDetectProjectile();
			}
			// One notification per frame is enough, so the scan stops at the first match.
			break;
		}
	}
}
