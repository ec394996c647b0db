using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Nightmare
{
    /// <summary>
    /// A waypoint in screen coordinates. It has to be shifted whenever the world scrolls.
    /// </summary>
    class Task
    {
        //The sprite object will move to the current task objective X and Y values
        //When the sprite has arrived at the destination, the task objective may change to the next one
        public int destx;
        public int desty;

        public Task(int x, int y)
        {
            destx = x;
            desty = y;
        }

        /// <summary>
        /// Shifts the waypoint by the same scroll offset as the sprites so it keeps its place in
        /// the world.
        /// </summary>
        public void Update(int dx, int dy)
        {
            destx += dx;
            desty += dy;
        }
    }
}
