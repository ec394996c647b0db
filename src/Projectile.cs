using System;

namespace Nightmare
{
    /// <summary>
    /// Moves a sprite one pixel per update along x toward a fixed target, and hides the sprite once
    /// it is within 5 pixels (Manhattan distance) of it.
    /// </summary>
    class Projectile
    {
        private Sprite mSprite;
        private int destx;
        private int desty;
        private float slope;


        public Projectile(Sprite theSprite, int mx, int my)
        {
           
                destx = mx;
                desty = my;
                mSprite = theSprite;
                // Slope is fixed at construction from the start point. A destination directly
                // above or below the start is taken as one pixel to its left, the way Update then
                // steps, so the divisor is never zero.
                float run = destx - mSprite.Position.X;
                slope = (desty - mSprite.Position.Y) / (run == 0 ? -1 : run);

           
        }
        //setters and getters
        public Sprite theSprite
        {
            get { return mSprite; }
            set { mSprite = value; }   
        }
        /*******************************************************************
       *  Our update method
       *******************************************************************/
        public void Update(double elapsed)
        {

            // Arrival is measured as |dx| + |dy| <= 5. For example, a sprite at (100,100) with
            // target (103,102) gives 3 + 2 = 5, so it stops there.
            if ((System.Math.Abs((int)mSprite.Position.X - destx) + System.Math.Abs((int)mSprite.Position.Y - desty)) <= 5)
            {
                mSprite.Visible = false;
                return;
            }
            else if (mSprite.Position.X < destx)
            {
                if (mSprite.Position.Y < desty)
                {
                    mSprite.Direction = Sprite.eDirection.SW;
                    mSprite.TexturePositionX = 0;

                }
                else
                {
                    mSprite.Direction = Sprite.eDirection.NW;
                    mSprite.TexturePositionX = mSprite.Height * 3;
                }
                mSprite.Position = new Microsoft.Xna.Framework.Vector2(mSprite.Position.X + 1, mSprite.Position.Y + slope);

            }
            else
            {
                if (mSprite.Position.Y < desty)
                {
                    mSprite.Direction = Sprite.eDirection.SE;
                    mSprite.TexturePositionX = mSprite.Height;

                }
                else
                {
                    mSprite.Direction = Sprite.eDirection.NE;
                    mSprite.TexturePositionX = mSprite.Height * 2;
                }
                mSprite.Position = new Microsoft.Xna.Framework.Vector2(mSprite.Position.X - 1, mSprite.Position.Y - slope);



            }
            // Y moves by the slope for each pixel that x moves, so the sprite follows the line to
            // the target from either side.

        }

    }
}
