/*
 * Serializable data holder: one flag defaulting to false plus two float settings.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class RotateObstable
{
	public bool RotRight = false;
	public float wingScale;
	public float spd;
}
