/*
 * Runs one 800x600 game in which a mummy walks a scrolling city, damages citizens and soldiers,
 * and is shot by soldiers. Each frame, Update reads the mouse, advances the mummy, and steps it
 * one pixel toward its destination. It shifts the mummy and the city together when the mummy nears
 * a screen edge, then undoes steps that push the mummy into buildings or living characters. Combat
 * and soldier pursuit use Manhattan distances between sprite positions. Draw lays a pavement grid,
 * then the city, buildings, characters, mummy, interface and cursor, in that order within a single
 * deferred sprite batch.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Nightmare
{
    /// <summary>
    /// Ability identifiers; with no explicit values, each member takes its declaration index, so
    /// SOUL_SUCK is 0 and HEAL is 6.
    /// </summary>
    public enum AbilityList
    {
        SOUL_SUCK,
        RAISE_MINION,
        RAISE_MINION2,
        LOCUSTS,
        LOCUSTS2,
        PLAGUE,
        HEAL
    }
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        ContentManager content;

        Mummy theMummy;
        City theCity;
        Interface theInterface;
        Cursor cursor;

        /// <summary>
        /// One texture per background row; Draw indexes this array by row, so its length must match
        /// the 24 rows drawn there.
        /// </summary>
        private Texture2D[] mBackgroundTexture = new Texture2D[24];
        /// <summary>
        /// The previous and current mouse snapshots; UpdateMouse shifts current into old before
        /// reading a new state.
        /// </summary>
        private MouseState old_mouse, current_mouse;

        /// <summary>
        /// Running total of elapsed game seconds, increased once per Update.
        /// </summary>
        double counter;

        // for drawing and positioning
        // SpriteBatch instance for drawing backgrounds and reporting frame rate
        private SpriteBatch mSpriteBatch = null;

        /// <summary>
        /// Requests an 800x600 back buffer; the screen-scroll thresholds in Update and the tile
        /// grid in Draw are sized around this area.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            content = new ContentManager(Services);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The four world objects receive the graphics device and this class's content manager,
            // so whatever they load through it is released by the same Unload call.
            cursor = new Cursor(graphics.GraphicsDevice, content);
            theMummy = new Mummy(graphics.GraphicsDevice, content);
            theCity = new City(graphics.GraphicsDevice, content);
            theInterface = new Interface(graphics.GraphicsDevice, content);

            base.Initialize();
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            LoadResources();
        }

        /// <summary>
        /// Loads the same pavement asset into all 24 slots and creates the sprite batch that Draw
        /// relies on, so LoadContent must run before the first Draw.
        /// </summary>
        private void LoadResources()
        {
            // The pavement textures come from the field's manager, which UnloadContent unloads.
            for (int row = 0; row < 24; row++)
            {
                mBackgroundTexture[row] = content.Load<Texture2D>("pavement");
            }

            mSpriteBatch = new SpriteBatch(graphics.GraphicsDevice);
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Unloads everything loaded through this manager, including assets the mummy, city,
            // interface and cursor may have loaded with it.
            content.Unload();
        }


        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // A pressed Back button on the first gamepad ends the game before any other work in
            // this frame.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // Mouse handling comes before the mummy update, so an Attacking state set by a click
            // is visible to theMummy.Update in the same frame.
            UpdateMouse(gameTime);
            UpdateBackgrounds();

            theMummy.Update(gameTime.ElapsedGameTime.TotalSeconds);

            // While walking, each axis gets a unit step of -1, 0 or 1 toward destx/desty; on any
            // other state both stay 0, so nothing below steps or undoes a step.
            int dirX = 0, dirY = 0;
            if (theMummy.mMummyState == Mummy.MummyState.Walking)
            {
                if (theMummy.mMummy.Position.X < theMummy.destx)
                    dirX = 1;
                else if (theMummy.mMummy.Position.X > theMummy.destx)
                    dirX = -1;

                if (theMummy.mMummy.Position.Y < theMummy.desty)
                    dirY = 1;
                else if (theMummy.mMummy.Position.Y > theMummy.desty)
                    dirY = -1;

            }

            // Near an edge, the scroll offset moves the mummy and the city by the same amount and
            // shifts the destination too, so the target stays at the same point in the city.
            // Example: X at 710 gives dispX -350, pulling the mummy back toward the left of the
            // screen.
            int dispX = 0, dispY = 0;
            //Screen Scrolling
            if (theMummy.mMummy.Position.X >= 700)
            {
                dispX = -350;
                theMummy.destx -= 350;
            }
            else if (theMummy.mMummy.Position.X <= 100)
            {
                dispX = 250;
                theMummy.destx += 250;
            }
            if (theMummy.mMummy.Position.Y >= 350)
            {
                dispY = -250;
                theMummy.desty -= 250;
            }
            else if (theMummy.mMummy.Position.Y <= 100)
            {
                dispY = 150;
                theMummy.desty += 150;
            }

            // The mummy moves by its step plus the scroll, while the city moves by the opposite
            // step plus the same scroll.
            theMummy.MoveMummy(dirX + dispX, dirY + dispY);
            theCity.Update((-dirX) + dispX, (-dirY) + dispY);

            //Mummy colliding with stuff
            bool Col = false;
            // For each city footprint, the loop reverses the step until the mummy's footprint no
            // longer overlaps it, and stops the walk.
            for (int i = 0; i < theCity.Footprints.Length; i++)
            {
                Col = Sprite.Intersects(theMummy.Footprint, theCity.Footprints[i]);

                while (Col)
                {
                    theMummy.MoveMummy(-dirX, -dirY);
                    theCity.Update(dirX, dirY);
                    Col = Sprite.Intersects(theMummy.Footprint, theCity.Footprints[i]);
                    theMummy.CurrentMummyState = Mummy.MummyState.Standing;
                }
            }

            //Updating things that move
            counter += gameTime.ElapsedGameTime.TotalSeconds;
            //Citizens
            // The strike frame is read once, so every citizen and soldier within reach is hit.
            bool strike = theMummy.mMummy.TexturePositionX == 516;
            for (int i = 0; i < theCity.Citizens.Length; i++)
            {
                theCity.Citizens[i].Update(gameTime.ElapsedGameTime.TotalSeconds);
                //Determining death via mummy raise dead ability
                if (strike && (Math.Abs(theMummy.mMummy.Position.X + 25 - (theCity.Citizens[i].CitizenSprite.Position.X + 29)) +
                    Math.Abs(theMummy.mMummy.Position.Y + 50 - (theCity.Citizens[i].CitizenSprite.Position.Y + 54)) <= 90))
                {
                    // Reached only while the mummy's frame sat at texture column 516 and the
                    // citizen is within 90 of it. Distance is Manhattan distance between points
                    // offset into each sprite (+25,+50 for the mummy, +29,+54 for the citizen).
                    // Example: mummy at (100,100) and citizen at (150,120) give |125-179| +
                    // |150-174| = 78, which is a hit.
                    theCity.Citizens[i].HP -= 50;
                    // A hit also drops the mummy out of its attack state, so the strike frame does
                    // not repeat on later frames.
                    theMummy.CurrentMummyState = Mummy.MummyState.Standing;
                }

                //Determining collision with mummy

                Col = Sprite.Intersects(theMummy.Footprint, theCity.Citizens[i].Footprint);
                
                // Only a walk step can be undone: a mummy that did not step this frame stays put.
                while (Col && theCity.Citizens[i].CurrentCitizenState != Citizen.CitizenState.Dead && (dirX != 0 || dirY != 0))
                {
                    // Each pass reverses one step of both the mummy and the city. An attack that
                    // is in progress keeps its state; any other state becomes Standing.
                    theMummy.MoveMummy(-dirX, -dirY);
                    theCity.Update(dirX, dirY);
                    Col = Sprite.Intersects(theMummy.Footprint, theCity.Citizens[i].Footprint);
                    if(theMummy.CurrentMummyState != Mummy.MummyState.Attacking)
                        theMummy.CurrentMummyState = Mummy.MummyState.Standing;
                }
            }

            //Soldiers
            for (int i = 0; i < theCity.Soldiers.Length; i++)
            {
                // Soldiers follow the same strike rule as citizens, then they can fire, approach,
                // or be pushed back against.
                theCity.Soldiers[i].Update(gameTime.ElapsedGameTime.TotalSeconds);

                //Determining death via mummy raise dead ability
                if (strike && (Math.Abs(theMummy.mMummy.Position.X + 25 - (theCity.Soldiers[i].SoldierSprite.Position.X + 29)) + 
                    Math.Abs(theMummy.mMummy.Position.Y + 50 - (theCity.Soldiers[i].SoldierSprite.Position.Y + 54)) <= 90))
                {
                    theCity.Soldiers[i].HP -= 50;
                    theMummy.CurrentMummyState = Mummy.MummyState.Standing;
                }

                // Column 300 is treated as a soldier's shot frame. A shot costs the mummy 2 HP
                // when it is within 300 by the offset Manhattan distance, and the soldier returns
                // to Standing.
                if (theCity.Soldiers[i].SoldierSprite.TexturePositionX == 300 && (Math.Abs(theMummy.mMummy.Position.X + 25 - (theCity.Soldiers[i].SoldierSprite.Position.X + 29)) +
                    Math.Abs(theMummy.mMummy.Position.Y + 50 - (theCity.Soldiers[i].SoldierSprite.Position.Y + 54)) <= 300))
                {
                    theMummy.HP -= 2;
                    theCity.Soldiers[i].CurrentSoldierState = Soldier.SoldierState.Standing;
                }

                //Determining shooting at mummy
                if (theCity.Soldiers[i].CurrentSoldierState != Soldier.SoldierState.Dead && theCity.Soldiers[i].CurrentSoldierState != Soldier.SoldierState.Firing && (Math.Abs(theMummy.mMummy.Position.X + 25 - (theCity.Soldiers[i].SoldierSprite.Position.X + 29)) +
                    Math.Abs(theMummy.mMummy.Position.Y + 50 - (theCity.Soldiers[i].SoldierSprite.Position.Y + 54)) <= 200))
                {
                    // A living soldier that is not already firing starts firing once the mummy
                    // comes within 200, measured from the same sprite offsets as the strike.
                    theCity.Soldiers[i].CurrentSoldierState = Soldier.SoldierState.Firing;
                }
                //Determining walking toward mummy
                else if (theCity.Soldiers[i].CurrentSoldierState != Soldier.SoldierState.Dead && distance(theCity.Soldiers[i]) < 500 && distance(theCity.Soldiers[i]) > 200)
                {
                    // Between 200 and 500 by the unoffset distance(), the soldier records the
                    // mummy's current position as its destination and takes one aStar step this
                    // frame.
                    theCity.Soldiers[i].destX = (int)theMummy.mMummy.Position.X;
                    theCity.Soldiers[i].destY = (int)theMummy.mMummy.Position.Y;

                    theCity.Soldiers[i].CurrentSoldierState = Soldier.SoldierState.Walking;
                    aStar(theCity.Soldiers[i]);
                }

                //Determining collision with mummy
                Col = Sprite.Intersects(theMummy.Footprint, theCity.Soldiers[i].Footprint);

                // Same step-undo rule as for citizens; dead soldiers never block the mummy.
                while (Col && theCity.Soldiers[i].CurrentSoldierState != Soldier.SoldierState.Dead && (dirX != 0 || dirY != 0))
                {
                    theMummy.MoveMummy(-dirX, -dirY);
                    theCity.Update(dirX, dirY);
                    Col = Sprite.Intersects(theMummy.Footprint, theCity.Soldiers[i].Footprint);
                    if(theMummy.CurrentMummyState != Mummy.MummyState.Attacking)
                        theMummy.CurrentMummyState = Mummy.MummyState.Standing;
                }
            }

            // The interface receives the mummy's current and maximum HP and MP after all damage
            // for the frame has been applied.
            theInterface.Update(gameTime.ElapsedGameTime.TotalSeconds, theMummy.HP, theMummy.MaxHP, theMummy.MP, theMummy.MaxMP);



            base.Update(gameTime);
        }

        protected void UpdateMouse(GameTime elapsed)
        {
            // The previous snapshot is kept before a new one is read, but the checks below test
            // only the current button state, so holding the button acts on every frame.
            old_mouse = current_mouse;
            current_mouse = Mouse.GetState();

            //Update position
            cursor.theCursor.Position = new Vector2(current_mouse.X, current_mouse.Y);

            // Points at or left of 640 and at or below 478 use cursor column 30. Hovering and
            // clicking characters is checked only outside that region.
            if (current_mouse.X <= 640 && current_mouse.Y >= 478)
            {
                cursor.theCursor.TexturePositionX = 30;
            }
            else
            {
                cursor.theCursor.TexturePositionX = 0;

                //Adjust texture based on what the cursor is over
                for (int i = 0; i < theCity.Citizens.Length; i++)
                {
                    // The first citizen under the cursor sets column 62. A left press starts an
                    // attack only if that citizen is alive and within 60 of the mummy.
                    if (Sprite.Intersects(cursor.theCursor, theCity.Citizens[i].CitizenSprite))
                    {
                        cursor.theCursor.TexturePositionX = 62;
                        if (current_mouse.LeftButton == ButtonState.Pressed)
                        {
                            if (theCity.Citizens[i].CurrentCitizenState != Citizen.CitizenState.Dead && (Math.Abs(theMummy.mMummy.Position.X + 25 - (theCity.Citizens[i].CitizenSprite.Position.X + 29)) + Math.Abs(theMummy.mMummy.Position.Y + 50 - (theCity.Citizens[i].CitizenSprite.Position.Y + 54)) <= 60))
                            {
                                theMummy.CurrentMummyState = Mummy.MummyState.Attacking;
                            }
                        }
                        // Only the first citizen under the cursor is considered; the soldier loop
                        // below still runs and can also set column 62 or an attack.
                        break;
                    }
                }
                for (int i = 0; i < theCity.Soldiers.Length; i++)
                {
                    if (Sprite.Intersects(cursor.theCursor, theCity.Soldiers[i].SoldierSprite))
                    {
                        cursor.theCursor.TexturePositionX = 62;
                        if (current_mouse.LeftButton == ButtonState.Pressed)
                        {
                            if (theCity.Soldiers[i].CurrentSoldierState != Soldier.SoldierState.Dead && (Math.Abs(theMummy.mMummy.Position.X + 25 - (theCity.Soldiers[i].SoldierSprite.Position.X + 29)) + Math.Abs(theMummy.mMummy.Position.Y + 50 - (theCity.Soldiers[i].SoldierSprite.Position.Y + 54)) <= 60))
                            {
                                theMummy.CurrentMummyState = Mummy.MummyState.Attacking;
                            }
                        }
                        break;
                    }
                }
            }

            // A left press inside the rectangle from 181 to 204 horizontally and 491 to 536
            // vertically exits the game, whatever else the cursor is over.
            if (current_mouse.LeftButton == ButtonState.Pressed && current_mouse.X >= 181 && current_mouse.X <= 204 && current_mouse.Y >= 491 && current_mouse.Y <= 536)
                this.Exit();
        }

        protected void UpdateBackgrounds()
        {
        }
        /// <summary>
        /// A greedy single step: it tries all nine offsets of -1, 0 or 1 on each axis, undoing each
        /// trial move. It keeps the first offset that avoids city footprints and gives the smallest
        /// distance, so a soldier with no better offset moves by (0,0).
        /// </summary>
        private void aStar(Soldier follower) 
        {
            // Example: a soldier at (300,0) and the mummy at (0,0) start at 300. The trial (-1,-1)
            // gives 300, which is not smaller, and (-1,0) gives 299, so the chosen step is (-1,0).
            float curSmallest = this.distance(follower);
            int destX = 0, destY = 0;
            for (int hold = 0; hold < 3; hold++)
                for (int i = 0; i < 3; i++)
                {
                    follower.Move(hold - 1, i - 1);
                    if (!this.HitsCity(follower)) 
                        if (this.distance(follower) < curSmallest)
                        {
                            destX = hold - 1;
                            destY = i - 1;
                            curSmallest = this.distance(follower);
                        }
                    follower.Move(-(hold - 1), -(i - 1));
                }
            follower.Move(destX, destY);
        }
        /// <summary>
        /// Checks the soldier's whole sprite rectangle against every city footprint and returns at
        /// the first overlap; an empty footprint array gives false.
        /// </summary>
        private Boolean HitsCity(Soldier follower)
        {
            for (int i = 0; i < theCity.Footprints.Length; i++)
            {
                if (Sprite.Intersects(follower.SoldierSprite, theCity.Footprints[i]))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Manhattan distance between the top-left positions of the soldier and the mummy, without
        /// the sprite offsets used by the combat checks.
        /// </summary>
        private float distance(Soldier follower) 
        {
            return Math.Abs(follower.SoldierSprite.Position.X - theMummy.mMummy.Position.X) + Math.Abs(follower.SoldierSprite.Position.Y - theMummy.mMummy.Position.Y);
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            // Deferred mode draws in call order, so each draw below appears on top of earlier
            // ones. NonPremultiplied applies the alpha given in each Color as plain transparency.
            mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // The pavement grid is 24 rows by 8 columns of 171x57 tiles, placed every 126 pixels
            // across and 56 down from x = -40. Neighbours overlap by 45 pixels horizontally and 1
            // vertically; the last column ends at x = 1013, past the 800-pixel width.
            int x = -40, y = 0;
            for (int row = 0; row < 24; row++)
            {
                for (int col = 0; col < 8; col++)
                {
                    mSpriteBatch.Draw(mBackgroundTexture[row],
                        // Determine the destination rectangle
                        new Rectangle(x,
                                      y,
                                      171,
                                      57),
                         // Color is white
                         Color.White);
                    x += 126;
                }
                x = -40;
                y += 56;
            }

            theCity.Draw(mSpriteBatch);

            // Buildings and characters the mummy's footprint overlaps are drawn at alpha 100
            // instead of 255.
            int newAlpha = 255;
            for (int i = 0; i < theCity.BuildingSprites.Length; i++)
            {
                if (Sprite.Intersects(theMummy.Footprint, theCity.BuildingSprites[i]))
                {
                    newAlpha = 100;
                    // Footprints and BuildingSprites are read at the same index, so the footprint
                    // array needs at least as many entries as the building array.
                    mSpriteBatch.Draw(theCity.Footprints[i].Texture, theCity.Footprints[i].Destination, theCity.Footprints[i].Source, Color.White);
                }
                else
                    newAlpha = 255;

                mSpriteBatch.Draw(theCity.BuildingSprites[i].Texture, theCity.BuildingSprites[i].Destination, theCity.BuildingSprites[i].Source, new Color(255, 255, 255, MathHelper.Clamp(newAlpha, 0, 255)));
            }

            for (int i = 0; i < theCity.Citizens.Length; i++)
            {
                if (Sprite.Intersects(theMummy.Footprint, theCity.Citizens[i].CitizenSprite))
                {
                    newAlpha = 100;
                }
                else
                    newAlpha = 255;

                mSpriteBatch.Draw(theCity.Citizens[i].CitizenSprite.Texture, theCity.Citizens[i].CitizenSprite.Destination, theCity.Citizens[i].CitizenSprite.Source, new Color(255, 255, 255, MathHelper.Clamp(newAlpha, 0, 255)));
            }
            for (int i = 0; i < theCity.Soldiers.Length; i++)
            {
                if (Sprite.Intersects(theMummy.Footprint, theCity.Soldiers[i].SoldierSprite))
                {
                    newAlpha = 100;
                }
                else
                    newAlpha = 255;

                mSpriteBatch.Draw(theCity.Soldiers[i].SoldierSprite.Texture, theCity.Soldiers[i].SoldierSprite.Destination, theCity.Soldiers[i].SoldierSprite.Source, new Color(255, 255, 255, MathHelper.Clamp(newAlpha, 0, 255)));
            }

            // The mummy, interface and cursor come last, so in deferred mode the cursor is drawn
            // above everything else.
            theMummy.Draw(mSpriteBatch);

            theInterface.Draw(mSpriteBatch);

            cursor.Draw(mSpriteBatch);

            mSpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
