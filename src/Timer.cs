/*
 * Counts elapsed game time toward a set duration and clamps it at the end, so IsActive turns false
 * and PercentComplete stays at 1 once the time is used up.
 */
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    public class Timer
    {
        public double CurrentDuration;
        public double TotalDuration;

        public bool IsActive
        {
            get { return CurrentDuration < TotalDuration; }
        }

        public float PercentComplete
        {
            get { return (float)(CurrentDuration / TotalDuration); }
        }

        public void Start(double seconds)
        {
            CurrentDuration = 0.0;
            TotalDuration = seconds;
        }

        public void Update(GameTime gameTime)
        {
            CurrentDuration += gameTime.ElapsedGameTime.TotalSeconds;

            // With 2 seconds total and 2.1 accumulated, CurrentDuration is clamped back to 2, so
            // PercentComplete reads exactly 1.
            if (CurrentDuration > TotalDuration)
            {
                CurrentDuration = TotalDuration;
            }
        }

    }
}
