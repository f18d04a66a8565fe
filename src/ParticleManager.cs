/*
 * Flies pooled "coin" sprites from a start point to an end point along randomly bent paths. Both
 * CallParticles overloads start the Create coroutine, and the first one aims at the serialized
 * standarEnd position. Create launches one MoveParticle coroutine per particle, 0.1 seconds apart.
 * Each MoveParticle copies curveX and curveY, randomizes their middle keys and uses the results as
 * progress between start and end on each axis.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class ParticleManager : Singleton<ParticleManager>
{
    [SerializeField]
    AnimationCurve curveX, curveY;

    [SerializeField]
    Transform standarEnd;

    public void CallParticles(Vector2 initPos, int cuantity, float time = 1)
    {
        CallParticles(initPos, standarEnd.position, cuantity, time);
    }

    public void CallParticles(Vector2 initPos, Vector2 endPos, int cuantity, float time = 1)
    {
        StartCoroutine(Create(initPos, endPos, cuantity, time));
    }

    /// <summary>
    /// Spawns cuantity particles at 0.1-second intervals, and a count of 0 or less spawns none.
    /// Each particle runs on its own, so 10 particles take about 0.9 s to launch, plus their flight
    /// time.
    /// </summary>
    IEnumerator Create(Vector2 initPos, Vector2 endPos, int cuantity, float time)
    {
        WaitForSeconds wait = new WaitForSeconds(0.1f);
        for (int i = 0; i < cuantity; i++)
        {
            StartCoroutine(MoveParticle(initPos, endPos, time));
            yield return wait;
        }
    }

    /// <summary>
    /// Needs curveX with at least two keys and curveY with at least three. Working on copies leaves
    /// the serialized curves unchanged while each particle gets its own path shape.
    /// </summary>
    IEnumerator MoveParticle(Vector2 initPos, Vector2 endPos, float time)
    {
        var particle = Singleton<PoolManager>.Instance.GetPooledObject("coin");
        particle.transform.localPosition = initPos;
        particle.gameObject.SetActive(true);
        float t = 0;
        var xAux = new AnimationCurve(curveX.keys);
        var yAux = new AnimationCurve(curveY.keys);

        Keyframe keyx1 = curveX.keys[1];
        Keyframe keyy1 = curveY.keys[1];
        Keyframe keyy2 = curveY.keys[2];
        // X key 1 lands between 0.3 and 0.7, which shifts the midpoint of horizontal progress. The
        // two Y keys land between -0.2 and 0.2, which makes the vertical path wobble.
        keyx1.value = UnityEngine.Random.Range(0.3f, 0.7f);
        keyy1.value = UnityEngine.Random.Range(0.2f, -0.2f);
        keyy2.value = UnityEngine.Random.Range(0.2f, -0.2f);

        xAux.MoveKey(1, keyx1);
        yAux.MoveKey(1, keyy1);
        yAux.MoveKey(2, keyy2);

        while (t < 1)
        {
            var pos = new Vector2();
            // LerpUnclamped lets curve values below 0 or above 1 place the particle beyond the
            // start or end point, so the Y keys can bow the path outward.
            pos.x = Mathf.LerpUnclamped(initPos.x, endPos.x, xAux.Evaluate(t));
            pos.y = Mathf.LerpUnclamped(initPos.y, endPos.y, yAux.Evaluate(t));
            particle.transform.localPosition = pos;
            yield return null;
            // Progress grows by deltaTime/time, so time is the flight duration in seconds; with
            // time 1 at 60 fps, t reaches 1 after about 60 frames.
            t += Time.deltaTime / time;
        }
        particle.gameObject.SetActive(false);
    }

    private void DistorsionMove(Vector2 initPos, Vector2 endPos, Vector2 pos, float time)
    {
        var xAux = new AnimationCurve(curveX.keys);
        var yAux = new AnimationCurve(curveY.keys);

        Keyframe keyx1 = curveX.keys[1];
        Keyframe keyy1 = curveY.keys[1];
        Keyframe keyy2 = curveY.keys[2];
        keyx1.value = UnityEngine.Random.Range(0.3f, 0.7f);
        keyy1.value = UnityEngine.Random.Range(0, -0.2f);
        keyy2.value = UnityEngine.Random.Range(0, -0.2f);

        xAux.MoveKey(1, keyx1);
        yAux.MoveKey(1, keyy1);
        yAux.MoveKey(2, keyy2);

        pos.x = Mathf.LerpUnclamped(initPos.x, endPos.x, xAux.Evaluate(time));
        pos.y = Mathf.LerpUnclamped(initPos.y, endPos.y, yAux.Evaluate(time));
    }

    private void Distorsion()
    {
        var xAux = new AnimationCurve(curveX.keys);
        var yAux = new AnimationCurve(curveY.keys);

        Keyframe keyx1 = curveX.keys[1];
        Keyframe keyy1 = curveY.keys[1];
        Keyframe keyy2 = curveY.keys[2];
        keyx1.value = UnityEngine.Random.Range(0.3f, 0.7f);
        keyy1.value = UnityEngine.Random.Range(0, -0.2f);
        keyy2.value = UnityEngine.Random.Range(0, -0.2f);

        xAux.MoveKey(1, keyx1);
        yAux.MoveKey(1, keyy1);
        yAux.MoveKey(2, keyy2);
    }
}
