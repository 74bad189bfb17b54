/*
 * Emits flame particles above the water and splash particles below it, at a rate equal to the size
 * of the applied force, and turns both systems to point along the force's sign. Effects is meant
 * to be called repeatedly but refreshes only on every 21st call. Both wrappers are built in Awake
 * from the children named "flame effect" and "splash effect".
 */
using UnityEngine;
using SeltaVel.Effects.Regulation.Particles;

public class StabiliserEffect : MonoBehaviour
{
    public ParticleSystemWrapper flameEffect;
    public ParticleSystemWrapper splashEffect;
    public int count;
    public int lastDirection;

    public void Awake()
    {
        flameEffect = new ParticleSystemWrapper(transform.Find("flame effect").GetComponent<ParticleSystem>(), false);
        splashEffect = new ParticleSystemWrapper(transform.Find("splash effect").GetComponent<ParticleSystem>(), false);
    }

    public void Effects(float forceToApply, float waterLevel)
    {
        count += 1;
        // count runs from 1 to 21, and on the 21st call it resets and the effects refresh.
        if (count > 20)
        {
            count = 0;
            EffectsUpdate(forceToApply, waterLevel);
        }
    }

    private void EffectsUpdate(float forceToApply, float waterLevel)
    {
        if (transform.position.y >= waterLevel)
        {
            flameEffect.EmissionRate = Mathf.Abs(forceToApply);
            splashEffect.EmissionRate = 0f;
        }
        else
        {
            flameEffect.EmissionRate = 0f;
            splashEffect.EmissionRate = Mathf.Abs(forceToApply);
        }
        // lastDirection starts at 0, so the first refresh always sets the rotation. After that, 1
        // marks a positive force and 2 a zero or negative one, and the rotation changes only when
        // the sign changes.
        if (forceToApply > 0f && lastDirection != 1)
        {
            lastDirection = 1;
            flameEffect.LocalEulerAngles = new Vector3(90f, 0f, 0f);
            splashEffect.LocalEulerAngles = new Vector3(90f, 0f, 0f);
        }
        else if (forceToApply <= 0f && lastDirection != 2)
        {
            lastDirection = 2;
            flameEffect.LocalEulerAngles = new Vector3(-90f, 0f, 0f);
            splashEffect.LocalEulerAngles = new Vector3(-90f, 0f, 0f);
        }
    }
}
