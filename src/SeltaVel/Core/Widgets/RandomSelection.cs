using System;
using System.Collections.Generic;

namespace SeltaVel.Core.Widgets
{
    /// <summary>
    /// Picks one of the added items at random, each with the chance of its weight; NullChance is the
    /// weight of picking nothing, which gives the default value.
    /// </summary>
    public class RandomSelection<T>
    {
        private readonly List<T> _items = new List<T>();

        public float NullChance { get; set; }

        public void Add(T item)
        {
            _items.Add(item);
        }

        public T Select(Func<T, float> weight)
        {
            var weights = new float[_items.Count];
            float total = Math.Max(0f, NullChance);
            for (int i = 0; i < _items.Count; i++)
            {
                weights[i] = Math.Max(0f, weight(_items[i]));
                total += weights[i];
            }
            if (total <= 0f)
            {
                return default(T);
            }
            float pick = UnityEngine.Random.Range(0f, total);
            for (int i = 0; i < _items.Count; i++)
            {
                if (weights[i] > 0f && pick < weights[i])
                {
                    return _items[i];
                }
                pick -= weights[i];
            }
            return default(T);
        }
    }
}
