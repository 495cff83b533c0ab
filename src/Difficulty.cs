/*
 * Four difficulty modes, valued implicitly from Easy at 0 to Crazy at 3.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using DalvaVo;

namespace DalvaVo
{
    /// <summary>
    /// Type of difficulty modes
    /// </summary>
    public enum Difficulty
    {
        /// <summary>
        /// Easy is the default value of a Difficulty field left unset.
        /// </summary>
        Easy,
        Normal,
        Hard,
        Crazy
    };
}
