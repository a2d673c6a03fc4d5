/*
 * A pickup that spins while spawned. When the player touches it, it plays effects, flags a new
 * character in UIManager and shrinks away before returning to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class Item : MonoBehaviour
{
    void OnSpawned()
    {
        transform.GetComponent<Transform>().DORotate(new Vector3(0, 360, 0), 1f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);
        GetComponent<BoxCollider>().enabled = true;
    }
    void OnDespawned()
    {
        // Killing the tweens and restoring the scale lets the next spawn start spinning at full
        // size.
        transform.DOKill();
        transform.localScale = Vector3.one;
    }

    public void OnCollPlayer()
    {
        ParticleManager.Instance.OnGetItem(transform.position);
        SoundManager.Instance.PlayerEatCharacterItem();
        UIManager.Instance.OnGetNewCharacter = true;
        // The collider is turned off first so the pickup cannot be collected twice during its 1 s
        // exit.
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<Transform>().DORotate(new Vector3(0, 960, 0), 1f, RotateMode.WorldAxisAdd).SetEase(Ease.Linear);
        GetComponent<Transform>().DOMoveY(3, 0.5f).SetEase(Ease.Linear);
        // Only the scale tween triggers the despawn, and it ends together with the rotation at the
        // 1 s mark.
        GetComponent<Transform>().DOScale(new Vector3(0.3f, 0.3f, 0.3f), 1f).SetEase(Ease.InBack, 2f).OnComplete(OnCollPlayerComplete);
    }
    public void OnCollPlayerComplete()
    {
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }
}
