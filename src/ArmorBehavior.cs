/*
 * Picks a target from the shared World.powerUps array, whose slots may be null, storing its
 * position in PowerUpLocation and returning whether one was found; only CheckForPowerUps clears
 * that location on failure.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    public class ArmorBehavior : Behavior
    {
        private World world;

        public Vector2? PowerUpLocation { get; private set; }

        public ArmorBehavior(Ship ship):base(ship)
        {
            
        }
        
        public bool CheckForPowerUps()
        {
            // Takes the first non-null slot in array order, not the nearest one.
            var powerups = from myPowerUp in World.powerUps where myPowerUp != null select myPowerUp;
            var powerup = powerups.FirstOrDefault();
            if (powerup == null)
            {
                PowerUpLocation = null;
                return false;
            }
            PowerUpLocation = powerup.Position;
            return true;
        }

        public bool CheckForClosestPowerUp()
        {
            // Find closest powerup
            float smallestValue = (float)Math.Pow(10,14);
            // Distances stay squared, so no square root is needed; a slot at or beyond the 10^14
            // starting bound never becomes the pick.
            float closest = smallestValue;
            int index = 0;
            for (int i = 0; i < World.powerUps.Length; i++)
            {
                if(World.powerUps[i]!=null)
                   smallestValue = Vector2.DistanceSquared(World.powerUps[i].Position, shipOBJ.Position);

                if (smallestValue < closest)
                {
                    index = i;
                    closest = smallestValue;
                }
            }
            // If every slot is null, index stays 0 and this returns false.
            if (World.powerUps[index] == null)
                return false;
            PowerUpLocation = World.powerUps[index].Position;
            return true;
        }

        public bool CheckForPowerUpByShipIndex()
        {
            // Pick a powerup by the ship's unique index
            int choice = shipOBJ.UniqueIndex % World.powerUps.Count();
            if (World.powerUps[choice] == null)
                return false;
            PowerUpLocation = World.powerUps[choice].Position;
            return true;
        }


    }
}
