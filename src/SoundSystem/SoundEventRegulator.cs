/*
 * Caps how many players a group of requests sharing one regulator can hold, keeping them in a ring
 * of slots. ThisIsYourPlayer moves the index on and stores the new player there.
 * ReturnExistingPlayer gives a player back only when every slot holds an active player that is
 * still latched to a request of this regulator. It then advances to the next slot, which is the
 * oldest entry, so the group reuses its own players instead of taking more from the pool.
 */
using System;
using SeltaVel.Effects.SoundSystem.Internal;
using UnityEngine;

namespace SeltaVel.Effects.SoundSystem
{
    public class SoundEventRegulator
    {
        private readonly AdvSoundPlayer[] _currentSounds;
        private readonly int _numberOfSounds;
        private int _index;

        public SoundEventRegulator(int numberOfSounds)
        {
            // At least one slot, so the modulo in GetSlot and the ring loop always have a slot to
            // work with.
            numberOfSounds = Math.Max(1, numberOfSounds);
            _numberOfSounds = numberOfSounds;
            _currentSounds = new AdvSoundPlayer[numberOfSounds];
        }

        public AdvSoundPlayer ReturnExistingPlayer()
        {
            var playerAvailable = false;

            // Walks all slots starting at _index; GetSlot wraps past the end, so each slot is
            // checked once.
            for (var i = _index; i < _index + _numberOfSounds; i++)
            {
                AdvSoundPlayer player = GetSlot(i);

                if (player == null)
                {
                    playerAvailable = true;
                }
                else if (!player.IsActive)
                {
                    playerAvailable = true;
                }
                else if (!player.RequestLatch.IsLatched)
                {
                    playerAvailable = true;
                }
                else if (player.RequestLatch.Them.Request.Regulator != this)
                {
                    playerAvailable = true;
                }
            }

            if (!playerAvailable)
            {
                // E.g. two slots: A is stored at 1 and B at 0, leaving _index 0; the increment
                // moves to 1 and hands back A, the older player.
                return GetSlot(IncrementIndex());
            }

            return null;
        }

        public void ThisIsYourPlayer(AdvSoundPlayer player)
        {
            var i = IncrementIndex();

            _currentSounds[i] = player;
        }

        private int IncrementIndex()
        {
            _index++;

            if (_index >= _numberOfSounds)
            {
                _index = 0;
            }

            return _index;
        }

        private AdvSoundPlayer GetSlot(int index)
        {
            return _currentSounds[index%_numberOfSounds];
        }
    }
}
