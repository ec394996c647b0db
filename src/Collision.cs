using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Nightmare
{
    /// <summary>
    /// Axis-aligned rectangle tests. Intersects needs real overlap, while Touches also counts edges
    /// that only meet.
    /// </summary>
    public class Collision
    {
        //Collision base
        public static bool Intersects(Rectangle a, Rectangle b)
        {
            //detect collisions between 1 rectangle and another.
            return (a.Right > b.Left) && (a.Left < b.Right) &&
                      (a.Bottom > b.Top) && (a.Top < b.Bottom);

        }

        //Used mostly for citizen detection of footprints
        public static bool Touches(Rectangle a, Rectangle b)
        {

            //detect collisions between 1 rectangle and another.
            return (a.Right >= b.Left) && (a.Left <= b.Right) &&
                      (a.Bottom >= b.Top) && (a.Top <= b.Bottom);


        }


    }
}
