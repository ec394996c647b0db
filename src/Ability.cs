using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Nightmare
{
    //the munitions category has 1 ability: Dash Punch
    //the alchemy category has 3 abilities: Monster (aggros all mobs in the area), Toxin (kills civillians in same building) and sleep (sedates mobs in same building)
    //the pickpocket category has 2 abilities: Gold (obtain 2x gold from loot) and Rare (Chance for enemies to drop rare items)
    //the lockpick category has 1 ability: Unlock (unlocks all locked buildings in area)
    enum AbilityList
    {
        /// <summary>
        /// Abilities grouped by category, in the order listed in the comments above.
        /// </summary>
        DashPunch,
        Monster,
        Toxin,
        Sleep,
        Gold,
        Rare,
        Unlock
    }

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
