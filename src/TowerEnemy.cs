/*
 * A shooting enemy that fires bullet bursts on request, each shot playing a sound and spawning a
 * muzzle effect and a bullet ahead of it. One coroutine handle keeps bursts from overlapping, and
 * onHide stops the burst and clears the handle. Turn flips the facing used by later shots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerEnemy : EnemyObject
{
    private Rigidbody2D m_rigidbody;
    private Coroutine m_shotCoroutine = null;

    protected override void OnStart()
    {
        m_rigidbody = gameObject.GetComponent<Rigidbody2D>();
    }

    protected override void OnUpdate()
    {
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
    }

    public override void Create(Vector3 pos, bool dirRight)
    {
        base.Create(pos, dirRight);
    }

    protected override void kill()
    {
        base.kill();
        gameObject.SetActive(false);
    }

    public void Shot(int num = 1)
    {
        // A call made while a burst is still running is ignored, not queued.
        if(m_shotCoroutine == null)
        {
            m_shotCoroutine = StartCoroutine(shotRoutine(num));
        }
    }

    protected override void onHide()
    {
        StopAllCoroutines();
        // StopAllCoroutines skips the routine's own reset of the handle, so the handle is cleared
        // here instead.
        m_shotCoroutine = null;
    }

    IEnumerator shotRoutine(int num)
    {
        for(var i=0; i<num; i++)
        {
            // Spawn point is 0.16 ahead in the facing direction and 0.04 down.
            var vecPos = transform.position +  Vector3.right * XDirectionVec * 0.16f + Vector3.down * 0.04f;
            //サウンド
            SoundManager.Instance.Play(SoundManager.AudioSE.AUDIO_ENEMY_SHOT, 1.0f);
            //エフェクト
            EffectManager.Instance.CreateEffect(EffectManager.EffectType.EFFECT_MUZZLE, vecPos, true, true);
            //弾生成
            EnemyManager.Instance.CreateEnemy(EnemyManager.EnemyType.ENEMY_BULLET, vecPos, IsDirectionRight, null);
            
            // With 0.1 s after each shot, num = 3 keeps the handle set for about 0.3 s.
            yield return new WaitForSeconds(0.1f);
        }
        m_shotCoroutine = null;
    }

    public void Turn()
    {
        IsDirectionRight = !IsDirectionRight;
    }
}
