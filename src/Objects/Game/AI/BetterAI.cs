/*
 * Declares an empty AI class that has only a parameterless constructor and no behaviour.
 */
using ZenriTec.Objects.Base;
using FlatRedBall;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ZenriTec.Objects.Game.AI
{
    public class BetterAI
    {

        public BetterAI()
        {
        }
    }
}
