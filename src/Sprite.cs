/*
 * Holds one drawable sprite: a screen position with a drawn width and height, plus the place and
 * size of the current frame inside a sprite sheet. Destination and Source turn these into the two
 * rectangles that SpriteBatch.Draw takes, so owners pick an animation frame by changing
 * TexturePositionX and TexturePositionY. Intersects rejects on a rectangle test first, then
 * compares the alpha of both textures pixel by pixel inside the overlap.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Nightmare
{
    class Sprite
    {
        /**********************************************
        * Variables used by Sprite class
        * mWidth and mHeight indicate "should have been" size within UI terms
        * mTextureWidth and mHeight indicate actual size within image file.
        **********************************************/
        public Vector2 mPosition;
        /// <summary>
        /// Set to the position at construction; moving the sprite leaves it unchanged, and only the
        /// StartPosition setter replaces it.
        /// </summary>
        Vector2 mStartPosition;
        int mWidth;
        int mHeight;
        int mTexturePositionX = 0;
        int mTexturePositionY = 0;
        int mTextureWidth = 0;
        int mTextureHeight = 0;
        /// <summary>
        /// Sprites start hidden; owners set Visible themselves.
        /// </summary>
        bool mVisible = false;
        public Texture2D mTexture;
        public enum eDirection { None, NW, NE, SW, SE }
        /// <summary>
        /// None marks a stopped sprite; Citizen and Mummy map the other four to sheet rows.
        /// </summary>
        eDirection mDirection = eDirection.None;

        /******************************************************
         * Sprite method
         * A method that constructs the sprite itself from the
         * locations of the model and the Texture that will be used on it.
         * 
         * Inputs: Rectangle of locations
        ******************************************************/
        public Sprite(Rectangle theLocationAndSize,
                            Rectangle theTextureLocationAndSize, Texture2D tex)
        {
            Position = new Vector2(theLocationAndSize.X,
                                                theLocationAndSize.Y);
            Width = theLocationAndSize.Width;
            Height = theLocationAndSize.Height;
            TexturePositionX = theTextureLocationAndSize.X;
            TexturePositionY = theTextureLocationAndSize.Y;
            TextureWidth = theTextureLocationAndSize.Width;
            TextureHeight = theTextureLocationAndSize.Height;
            Texture = tex;
            mStartPosition = new Vector2(theLocationAndSize.X,
                                                theLocationAndSize.Y);
        }

        //Setters and getters
        public Vector2 Position
        {
            get { return mPosition; }
            set
            {
                mPosition = value;
            }
        }

        // Yet another setter and getter, just for textures.
        public Texture2D Texture
        {
            get { return mTexture; }
            set
            {
                mTexture = value;
            }
        }

        public Vector2 StartPosition
        {
            get { return mStartPosition; }
            set
            {
                mStartPosition = value;
            }
        }

        public int Width
        {
            get { return mWidth; }
            set { mWidth = value; }
        }

        public int Height
        {
            get { return mHeight; }
            set { mHeight = value; }
        }

        public int TexturePositionX
        {
            get { return mTexturePositionX; }
            set { mTexturePositionX = value; }
        }

        public int TexturePositionY
        {
            get { return mTexturePositionY; }
            set { mTexturePositionY = value; }
        }

        public int TextureWidth
        {
            get { return mTextureWidth; }
            set { mTextureWidth = value; }
        }

        public int TextureHeight
        {
            get { return mTextureHeight; }
            set { mTextureHeight = value; }
        }

        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; }
        }

        public eDirection Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        //Where we are got from own method(s)
        public Rectangle Destination
        {
            get
            {
                // The float position is truncated, so (10.7, 3.2) draws at (10, 3).
                return new Rectangle((int)Position.X, (int)Position.Y,
                                        Width,
                                        Height);
            }
        }
        public Rectangle Source
        {
            get
            {
                return new
                    Rectangle(TexturePositionX,
                              TexturePositionY,
                              TextureWidth,
                              TextureHeight);
            }
        }

        /******************************************************
         * Intersect method
         * A method that ensures that collision between sprite "a"
         * and sprite "b" are both instigated, expanded on Touches by considering
         * a piece by piece collusion system that checks whether "a" or "b" is
         * not a blank space first.
         ******************************************************/
        public static bool Intersects(Sprite a, Sprite b)
        {

            // A quick test on drawn sizes with strict overlap: a box ending at x=50 and one
            // starting at x=50 do not intersect, and then no pixels are read.
            Rectangle rect_a = new Rectangle((int)a.Position.X, (int)a.Position.Y, a.Width, a.Height);
            Rectangle rect_b = new Rectangle((int)b.Position.X, (int)b.Position.Y, b.Width, b.Height);

            if (Collision.Intersects(rect_a, rect_b))
            {
                // The full contents of both textures are copied out on every call that passes the
                // box test, whatever the frame size.
                uint[] data_a = new uint[a.Texture.Width * a.Texture.Height];
                a.Texture.GetData<uint>(data_a);
                uint[] data_b = new uint[b.Texture.Width * b.Texture.Height];
                b.Texture.GetData<uint>(data_b);


                // The scan maps each screen pixel to one texel of the current frame, so the bounds
                // come from frame size rather than drawn size. With a at (10,10) and b at (40,30),
                // both 52x42, the loops cover x 40 to 61 and y 30 to 51.
                int left = Math.Max((int)a.Position.X, (int)b.Position.X);
                int right = Math.Min((int)a.Position.X + a.TextureWidth, (int)b.Position.X + b.TextureWidth);
                int top = Math.Max((int)a.Position.Y, (int)b.Position.Y);
                int bottom = Math.Min((int)a.Position.Y + a.TextureHeight, (int)b.Position.Y + b.TextureHeight);
                for (int y = top; y < bottom; y++)
                {
                    for (int x = left; x < right; x++)
                    {
                        // Screen point minus sprite position plus frame origin gives the texel,
                        // with each row the full texture width. The top byte of XNA's packed Color
                        // is alpha, so a pixel counts when both alphas exceed 20 of 255, and the
                        // first such pair returns true.
                        if (((data_a[(x - (int)a.Position.X + a.TexturePositionX) + (y - (int)a.Position.Y + a.TexturePositionY) * a.Texture.Width] & 0xFF000000) >> 24 > 20)
                            &&
                            ((data_b[(x - (int)b.Position.X + b.TexturePositionX) + (y - (int)b.Position.Y + b.TexturePositionY) * b.Texture.Width] & 0xFF000000) >> 24 > 20)
                            ) return true;
                    }
                }

            }
            // Reached when the boxes do not overlap, or when no pair of pixels in the overlap is
            // opaque enough.
            return false;


        }


    }
}
