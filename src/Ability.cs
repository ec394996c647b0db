/*
 * Wraps a single AbilityList value given at construction and hands it back unchanged through ID.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Nightmare
{
    class Ability
    {
        AbilityList mID;

        public Ability(AbilityList newID)
        {
            mID = newID;
        }

        public AbilityList ID()
        {
            return mID;
        }
    }
}
