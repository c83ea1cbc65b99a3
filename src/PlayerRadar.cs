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

	public void Initialize ()
	{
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
