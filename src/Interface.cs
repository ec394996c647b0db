/*
 * Draws the bottom control bar: a 640x122 panel at y 478, exit and upgrade buttons, the active
 * ability icon, and health and mana bars whose widths come from percentages. Update first turns
 * current and maximum health and mana into those percentages, then polls the mouse to set each
 * button's hovered or idle look. Both percentages start at 100, so the bars are full until the
 * first Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Nightmare
{
    class Interface
    {
        //textures
        Texture2D main;
        Sprite upgradebutton;
        Sprite exitbutton;
        Texture2D health;
        Texture2D mana;
        MouseState current_mouse;
        Sprite active_ability;


        //variables
        int currenthealth = 100;
        int currentmana = 100;
        
        public Interface(GraphicsDevice theDevice, ContentManager theLoader)
        {
            main = theLoader.Load<Texture2D>("interface");
            upgradebutton = new Sprite(new Rectangle(181, 545, 23, 45), new Rectangle(0, 0, 23, 45), theLoader.Load<Texture2D>("upgrade"));
            exitbutton = new Sprite(new Rectangle(181, 491, 23, 45), new Rectangle(0, 0, 23, 45), theLoader.Load<Texture2D>("exit"));
            active_ability = new Sprite(new Rectangle(346, 487, 118, 103), new Rectangle(0, 0, 118, 103), theLoader.Load<Texture2D>("ability_big"));
            health = theLoader.Load<Texture2D>("health");
            mana = theLoader.Load<Texture2D>("mana");
        }
        public void Update(double elapsed, int hp, int maxhp, int mp, int maxmp)
        {
            UpdateInterface(elapsed, hp, maxhp, mp, maxmp);
            UpdateMouse(elapsed);
        }
        public void Draw(SpriteBatch mSpriteBatch)
        {
            mSpriteBatch.Draw(main, new Rectangle(0, 478, 640, 122), Color.White);
            mSpriteBatch.Draw(exitbutton.Texture, exitbutton.Destination, exitbutton.Source, Color.White);
            mSpriteBatch.Draw(upgradebutton.Texture, upgradebutton.Destination, upgradebutton.Source, Color.White);
            // Bar width is 129 pixels scaled by the percentage: 100 gives 129, 50 gives (int)64.5
            // = 64, and a percentage above 100 draws past 129.
            mSpriteBatch.Draw(health, new Rectangle(28, 506, (int)(129 * ((double)currenthealth/100)), 18), Color.White);
            mSpriteBatch.Draw(mana, new Rectangle(28, 563, (int)(129 * ((double)currentmana/100)), 18), Color.White);
            mSpriteBatch.Draw(active_ability.Texture, active_ability.Destination, active_ability.Source, Color.White);
        }
        public void UpdateInterface(double elapsed, int hp, int maxhp, int mp, int maxmp)
        {
            // Truncated integer percentage: hp 75 of maxhp 150 gives 50, hp 1 of 3 gives 33. maxhp
            // must be positive, because zero makes the division infinite or NaN and the int cast
            // then yields an unspecified value.
            currenthealth = (int)((double)hp / maxhp * 100);
            currentmana = (int)((double)mp / maxmp * 100);
        }
        public void UpdateMouse(double elapsed)
        {
            current_mouse = Mouse.GetState();
            // Inclusive bounds 181..204 by 491..536 cover the exit button's rectangle
            // (181,491,23,45) plus its right and bottom edge pixels. The two button regions do not
            // overlap, so at most one button gets the hovered offset of 23, its width.
            if (current_mouse.X >= 181 && current_mouse.X <= 204 && current_mouse.Y >= 491 && current_mouse.Y <= 536)
            {
                exitbutton.TexturePositionX = 23;
                upgradebutton.TexturePositionX = 0;
            }
            else 
            { 
                exitbutton.TexturePositionX = 0;
                if (current_mouse.X >= 181 && current_mouse.X <= 204 && current_mouse.Y >= 545 && current_mouse.Y <= 590) 
                upgradebutton.TexturePositionX = 23;
                else
                    upgradebutton.TexturePositionX = 0;
            }
        }
    }
}
