using System.Collections;
using SeltaVel.Core.Unity;
using UnityEngine;

namespace SeltaVel.Effects.Creators.SimpleFlashes
{
    /// <summary>
    /// Shows one randomly chosen child flash at a time. Awake collects every child into flashes,
    /// hides them, gives them the nominal scale and files the object under "MuzzleFlashes". Fire
    /// hides any flash still showing, picks a child, sets a random roll and length, shows it and
    /// schedules DeactivateNaturally. flashChoice and isActive are the shared state between Fire
    /// and the hide methods. FireSeveral plays a short sequence from a coroutine with its own local
    /// index, so it leaves that state alone.
    /// </summary>
    public class MuzzleFlasher : MonoBehaviour
    {
        public float flashTime = 0.02f;
        public int flashChoice;
        public Transform[] flashes;
        public float nominalLengthScale = 0.05f;
        public float nominalScale = 0.05f;
        public bool isActive;

        public void Awake()
        {
            flashes = new Transform[transform.childCount];
            for (var i = 0; i < transform.childCount; i++)
            {
                flashes[i] = transform.GetChild(i);
                flashes[i].gameObject.SetActive(false);
                flashes[i].localScale = new Vector3(nominalScale, nominalScale, nominalLengthScale);
            }
            TransformOrganiser.Instance.Organise(transform, "MuzzleFlashes");
        }

        public void Fire()
        {
            // The previous flash is hidden, but isActive stays true because Fire sets it again
            // just below.
            if (isActive)
                Deactivate();

            // Rounding a float from 0 to n-1 means the first and last children are picked half as
            // often as the others; with 4 children, index 0 covers only [0, 0.5). At least one
            // child is needed.
            flashChoice = Mathf.RoundToInt(Random.Range(0f, flashes.Length - 1f));
            isActive = true;
            // The int overload gives a roll of 0 to 359 degrees.
            flashes[flashChoice].localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
            flashes[flashChoice].localScale = new Vector3(nominalScale, nominalScale,
                nominalLengthScale*Random.Range(0.75f, 1.25f));
            flashes[flashChoice].gameObject.SetActive(true);

            // Cancelling first means a quick second shot restarts the timer, so an older Invoke
            // cannot hide the new flash early.
            CancelInvoke("DeactivateNaturally");
            // Invoke counts scaled time, so dividing by timeScale keeps the flash about flashTime
            // long in real seconds; at a timeScale of 0.5, 0.02 becomes 0.04 scaled, which is 0.02
            // real.
            Invoke("DeactivateNaturally", flashTime/Time.timeScale);
        }

        public void Deactivate()
        {
            // Hides the current flash but leaves isActive set.
            flashes[flashChoice]?.gameObject.SetActive(false);
        }

        public void DeactivateNaturally()
        {
            flashes[flashChoice]?.gameObject.SetActive(false);
            isActive = false;
        }

        public void DeactivateAll()
        {
            foreach (var flash in flashes)
                if (flash != null)
                    flash.gameObject.SetActive(false);
        }

        public void OnDisable()
        {
            // The length check keeps this from indexing an array that is missing or too short.
            if (flashes != null && flashes.Length > flashChoice)
                if (flashes[flashChoice].gameObject != null)
                    flashes[flashChoice].gameObject.SetActive(false);
        }

        public void ForceDeactivate()
        {
            // Acts only when no flash is marked active.
            if (!isActive)
                for (var i = 0; i < flashes.Length; i++)
                    flashes[i].gameObject.SetActive(false);
        }

        public void FireSeveral(int flashes)
        {
            // StartCoroutine cannot run on an inactive object, so the call is skipped when the
            // object is inactive.
            if (gameObject.activeInHierarchy)
                StartCoroutine(IEFireSeveral(flashes));
        }

        public IEnumerator IEFireSeveral(int flashes)
        {
            var flashChoice_ = 0;
            for (var ii = 0; ii < flashes; ii++)
            {
                // Each later step hides the flash shown on the step before.
                if (ii > 0)
                    this.flashes[flashChoice_].gameObject.SetActive(false);
                flashChoice_ = Mathf.RoundToInt(Random.Range(0f, this.flashes.Length - 1f));
                this.flashes[flashChoice_].localEulerAngles = new Vector3(0, 0,
                    Random.Range(0f, 360f));
                this.flashes[flashChoice_].localScale = new Vector3(nominalScale, nominalScale,
                    nominalLengthScale*Random.Range(0.75f, 1.25f));
                this.flashes[flashChoice_].gameObject.SetActive(true);

                // timeScale is clamped at 0.2, so the wait is at most five times flashTime in
                // scaled time; at a timeScale of 0.1 that is 0.1 scaled seconds, or 1 real second.
                yield return new WaitForSeconds(flashTime/Mathf.Max(Time.timeScale, 0.2f));
            }
            // The last flash is hidden once the loop ends; with a count of 0 this hides child 0.
            this.flashes[flashChoice_].gameObject.SetActive(false);
        }
    }
}
