/*
 * Lists seven achievement categories as an enum with implicit values 0 through 6, from Start to
 * Backgrounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace DalvaVo
{
    public enum AchievementType
    {
        Start,
        Rounds,
        Roundfail,
        Roundreached,
        Rank,
        Bubblesets,
        Backgrounds
    };
}
