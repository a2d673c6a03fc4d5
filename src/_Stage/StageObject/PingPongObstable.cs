/*
 * Serializable data holder: two positions, duration, start delay and DOTween easing type.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class PingPongObstable
{
	public Vector3 startPos;
	public Vector3 endPos;
	public float duration;
	public float startDelay;
	public Ease easeType;
}
