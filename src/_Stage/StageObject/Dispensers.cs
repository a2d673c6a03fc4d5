/*
 * Plain serializable data holder with three float settings and no behavior.
 */
using UnityEngine;

[System.Serializable]
public class Dispensers
{
	public float FirstDelay;
	public float BulletSpawnTime;
	public float BulletSpeed;
}
