// Stand-in for the third-party shield asset (FXV.FXVShield): it draws nothing; it records each hit,
// whose strength fades to nothing over a second.
using System.Collections.Generic;
using UnityEngine;

namespace FXV
{
    public class FXVShield : MonoBehaviour
    {
        public class Hit
        {
            public Vector3 Position;
            public float Scale;
            public float Strength = 1f;
        }

        public readonly List<Hit> Hits = new List<Hit>();

        public void OnHit(Vector3 position, float scale)
        {
            Hits.Add(new Hit { Position = position, Scale = scale });
        }

        private void Update()
        {
            foreach (Hit hit in Hits)
            {
                hit.Strength = Mathf.Max(0f, hit.Strength - Time.deltaTime);
            }
            Hits.RemoveAll(h => h.Strength <= 0f);
        }
    }
}
