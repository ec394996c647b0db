/*
 * Loads the cursor texture into a sprite that draws a 30x50 region of it into a 20x20 box at the
 * origin, scaling the image down. Draw renders it untinted wherever its Destination lies, and
 * theCursor exposes the sprite for moving or replacing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Nightmare
{
    class Cursor
    {
        Sprite mCursor;
        public Cursor(GraphicsDevice theDevice, ContentManager theLoader)
        {
            Texture2D main = theLoader.Load<Texture2D>("cursor");
            mCursor = new Sprite(new Rectangle(0, 0, 20, 20), new Rectangle(0, 0, 30, 50), main);
            mCursor.Visible = true;
        }

        public Sprite theCursor
        {
            get { return mCursor; }
            set { mCursor = value; }
        }

        public void Draw(SpriteBatch theSpriteBatch)
        {
            theSpriteBatch.Draw(mCursor.Texture, mCursor.Destination, mCursor.Source, Color.White);
        }
    }
}
