/*
 * Controls the player's mummy. Mouse clicks set a walk destination or cast the active ability, MP
 * refills on a 0.2-second tick, and two pools of locust projectiles are spawned, moved and drawn.
 * Update runs in a fixed order: animation and MP first, then both locust pools, then mouse input.
 * A click's state change therefore reaches the animation on the next frame. Within this class the
 * sprite only moves through MoveMummy; UpdateMouse chooses the destination, state and facing, and
 * its closing arrival check sets Standing whenever the mummy is within 5 pixels of the
 * destination. Spent locusts are hidden and later reused instead of being removed.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;


namespace Nightmare
{
    class Mummy
    {
        /// <summary>
        /// Grows by one slot on each addAbility call and stays null until the first call.
        /// </summary>
        protected Ability[] Abilities;

        public enum MummyState { Standing, Walking, Attacking, Magicking }
        public MummyState mMummyState = MummyState.Standing;
        /// <summary>
        /// Mouse state from the previous frame, compared with current_mouse so that a held button
        /// acts only once.
        /// </summary>
        private MouseState old_mouse;
        private MouseState current_mouse;
        public Sprite mMummy;
        protected int mHP = 100;
        protected int mMaxHP = 100;
        protected int mMP = 100;
        protected int mMaxMP = 100;
        private double mMummyElapsed = 0d;
        private double locustElapsed = 0d;
        public Sprite Footprint;
        public Sprite Plague;

        /// <summary>
        /// Walk target compared against the sprite's top-left corner; UpdateMouse stores the click
        /// point minus half of the 50x100 drawn size.
        /// </summary>
        protected int mdestx = 20;
        protected int mdesty = 100;

        //Ability for testing.
        private Ability active = new Ability(AbilityList.HEAL);


        private static int SOUL_SUCK = 0;
        private static int RAISE_MINION = 1;
        private static int RAISE_MINION2 = 2;
        private static int LOCUSTS = 3;
        private static int LOCUSTS2 = 4;
        private static int PLAGUE = 5;
        private static int HEAL = 6;
       
        /// <summary>
        /// Keys run Locust1, Locust2, and so on. Entries are never removed, so Count+1 always gives
        /// an unused key, and hidden entries are reused before any new one is added.
        /// </summary>
        private Dictionary<string, Projectile> Locusts = new Dictionary<string, Projectile>();
        private Texture2D LocustTexture;

        /// <summary>
        /// Keys here run Locust21, Locust22, and so on; being a separate dictionary, they cannot
        /// clash with the first pool's Locust2.
        /// </summary>
        private Dictionary<string, Projectile> Locusts2 = new Dictionary<string, Projectile>();
        private Texture2D Locust2Texture;

        private Dictionary<string, Sprite> Minions = new Dictionary<string, Sprite>();
        private Texture2D MinionTexture;

        private Dictionary<string, Sprite> Minions2 = new Dictionary<string, Sprite>();
        private Texture2D Minion2Texture;

        /// <summary>
        /// The body is drawn at 50x100 but cut from 86x145 frames, so the sheet is scaled when
        /// drawn; the footprint's frame matches its drawn size.
        /// </summary>
        public Mummy(GraphicsDevice theDevice, ContentManager theLoader)
        {
            //set mummy up!

            mMummy = new Sprite(new Rectangle(350, 250, 50, 100), new Rectangle(0, 0,
                86, 145), theLoader.Load<Texture2D>("mummysprite"));
            mMummy.Visible = true;

            //footprint generation
            Footprint = new Sprite(new Rectangle(350, 250, 50, 100),
                new Rectangle(0, 0,
                50, 100),
                theLoader.Load<Texture2D>("mummy_foot"));

            LocustTexture = theLoader.Load<Texture2D>("locusts");


        }

        //Setters and getters
        public int MP
        {
            get { return mMP; }
            set { mMP = value; }
        }
        public int MaxMP
        {
            get { return mMaxMP; }
            set { mMaxMP = value; }
        }
        public int HP
        {
            get { return mHP; }
            set { mHP = value; }
        }
        public int MaxHP
        {
            get { return mMaxHP; }
            set { mMaxHP = value; }
        }
        public int destx
        { get { return mdestx; } set { mdestx = value; } }

        public int desty
        { get { return mdesty; } set { mdesty = value; } }

        public void setActive(Ability newactive)
        {
            active = newactive;
        }

        public void addAbility(Ability newability)
        {
            // From null, the first call makes a one-slot array; with three abilities held, the
            // array is resized to four and index 3 is written.
            int index = Abilities == null ? 0 : Abilities.Length;
            Array.Resize(ref Abilities, index + 1);
            Abilities[index] = newability;
        }
        public void Update(double elapsed)
        {
            UpdateMummy(elapsed);
            UpdateLocusts(elapsed);
            UpdateLocusts2(elapsed);
            UpdateMouse(elapsed);
        }
        public void Draw(SpriteBatch theSpriteBatch)
        {
            // The mummy is drawn first, so locusts from either pool appear on top; the footprint
            // is not drawn here.
            theSpriteBatch.Draw(mMummy.Texture, mMummy.Destination,
                             mMummy.Source, Color.White);
            /***********************************************************
           *  Draws Locusts spamming screen
           ***********************************************************/


            foreach (var item in Locusts)
            {
                if (item.Value.theSprite.Visible)
                {
                    theSpriteBatch.Draw(LocustTexture, item.Value.theSprite.Destination,
                            item.Value.theSprite.Source, Color.White);
                }
            }

            foreach (var item in Locusts2)
            {
                if (item.Value.theSprite.Visible)
                {
                    // Both pools draw with LocustTexture. Locust2Texture is never loaded.
                    theSpriteBatch.Draw(LocustTexture, item.Value.theSprite.Destination,
                            item.Value.theSprite.Source, Color.White);
                }
            }


        }

        public MummyState CurrentMummyState
        {
            get { return mMummyState; }
            set
            {
                mMummyState = value;

                switch (mMummyState)
                {
                    case MummyState.Standing:
                        mMummy.TexturePositionX = 0;
                        mMummy.TexturePositionY = 0;
                        break;

                    // Keeping the frame lets each new left click reassign Walking without
                    // restarting the cycle; Magicking has no case and also keeps the current
                    // frame.
                    case MummyState.Walking:
                        break;

                    case MummyState.Attacking:
                        // The attack cycle starts at column 258, and UpdateMummyAttacking steps on
                        // from there.
                        mMummy.TexturePositionX = 258;
                        break;
                }
            }
        }

        protected void UpdateMummy(double elapsed)
        {
            // Recover MP over time.
            mMummyElapsed += elapsed;
            bool UpdateCharacter = false;
            // Each tick refills 1 MP, capped at mMaxMP (at most about 5 MP a second), and allows
            // one animation step; Standing and Magicking get no frame update.
            if (mMummyElapsed > 0.2)
            {
                mMummyElapsed = 0;
                UpdateCharacter = true;
                if (mMP < mMaxMP) mMP++;
            }



            switch (CurrentMummyState)
            {
                case MummyState.Walking:
                    UpdateMummyWalking(UpdateCharacter);
                    break;

                case MummyState.Attacking:
                    UpdateMummyAttacking(UpdateCharacter);
                    break;


            }

        }


        //Dealing with the special input case of being in either an Attacking or Magicking state, these animations overlap
        //and the state machine does not work well with this sort of thing.
        private void UpdateMummyAttacking(bool movetime)
        {
            if (movetime)
            {
                mMummyElapsed = 0;
                // Steps through 258, 344, 430 and 516; at 516 the test fails, X goes to 0 and the
                // state returns to Standing, whose setter also resets the row to 0.
                if (mMummy.TexturePositionX < 516) // 6 * width of frame
                    mMummy.TexturePositionX += 86;
                else
                {
                    mMummy.TexturePositionX = 0;
                    CurrentMummyState = MummyState.Standing;
                }
            }

            // Rows are 145 apart: SW 0, SE 145, NE 290, NW 435. None keeps the last row.
            switch (mMummy.Direction)
            {
                case Sprite.eDirection.NE:
                    mMummy.TexturePositionY = 290;
                    break;

                case Sprite.eDirection.NW:
                    mMummy.TexturePositionY = 435;
                    break;

                case Sprite.eDirection.SW:
                    mMummy.TexturePositionY = 0;
                    break;

                case Sprite.eDirection.SE:
                    mMummy.TexturePositionY = 145;
                    break;
            }
        }

        private void UpdateMummyWalking(bool movetime)
        {
            if (movetime)
            {
                mMummyElapsed = 0;
                // Walking uses columns 0, 86, 172 and 258, then wraps to 0: four frames 86 pixels
                // wide.
                if (mMummy.TexturePositionX < 258) // 3 * width of frame
                    mMummy.TexturePositionX += 86;
                else
                    mMummy.TexturePositionX = 0;
            }

            switch (mMummy.Direction)
            {
                case Sprite.eDirection.NE:
                    mMummy.TexturePositionY = 290;
                    break;

                case Sprite.eDirection.NW:
                    mMummy.TexturePositionY = 435;
                    break;

                case Sprite.eDirection.SW:
                    mMummy.TexturePositionY = 0;
                    break;

                case Sprite.eDirection.SE:
                    mMummy.TexturePositionY = 145;
                    break;
            }
        }

        /*********************************************************
         * Allows movement of the mummy in a well defined manner.
         *********************************************************/
        public void MoveMummy(int x, int y)
        {

            // Body and footprint take the same offset, so the footprint stays aligned under the
            // mummy.
            mMummy.Position = new Microsoft.Xna.Framework.Vector2(mMummy.Position.X + x, mMummy.Position.Y + y);
            Footprint.Position = new Microsoft.Xna.Framework.Vector2(Footprint.Position.X + x, Footprint.Position.Y + y);
        }



        protected void UpdateMouse(double elapsed)
        {
            //Starts with mouse processing
            old_mouse = current_mouse;
            // old_mouse must take the previous value before this read. On the first call it holds
            // the default state, whose buttons read Released, so a button already held at start
            // counts as a fresh press.
            current_mouse = Mouse.GetState();

            // A right press with the left button up casts the active ability at the cursor.
            // Requiring the other button to be up keeps one click from both moving and casting.
            if (current_mouse.RightButton == ButtonState.Pressed
                && old_mouse.RightButton == ButtonState.Released
                && Valid()
                && current_mouse.LeftButton == ButtonState.Released)
            {
                doAbility(current_mouse.X, current_mouse.Y);
            }


            if (current_mouse.LeftButton == ButtonState.Pressed
                && old_mouse.LeftButton == ButtonState.Released
            && Valid()
            && current_mouse.RightButton == ButtonState.Released)
            {
                // A click at (400,300) gives a destination of (375,250), which puts the centre of
                // the 50x100 body on the cursor.
                destx = current_mouse.X - 25;
                desty = current_mouse.Y - 50;


                //Checks its current location vs destination
                if (System.Math.Abs(destx - mMummy.Position.X)
                    + System.Math.Abs(desty - mMummy.Position.Y) <= 5)
                {

                    CurrentMummyState = MummyState.Standing;
                    mMummy.Direction = Sprite.eDirection.None;

                }
                else if ((destx >= mMummy.Position.X) && (desty >= mMummy.Position.Y))
                {
                    CurrentMummyState = MummyState.Walking;
                    mMummy.Direction = Sprite.eDirection.SE;
                }
                else if ((destx <= mMummy.Position.X) && (desty >= mMummy.Position.Y))
                {
                    CurrentMummyState = MummyState.Walking;
                    mMummy.Direction = Sprite.eDirection.SW;
                }
                else if ((destx >= mMummy.Position.X) && (desty < mMummy.Position.Y))
                {
                    CurrentMummyState = MummyState.Walking;
                    mMummy.Direction = Sprite.eDirection.NE;
                }
                else if ((destx <= mMummy.Position.X) && (desty < mMummy.Position.Y))
                {
                    CurrentMummyState = MummyState.Walking;
                    mMummy.Direction = Sprite.eDirection.NW;
                }

            }

            //See whether or not the mummy has reached its destination.
            if (System.Math.Abs(destx - mMummy.Position.X)
                + System.Math.Abs(desty - mMummy.Position.Y) <= 5)
            {

                // Runs every frame, not only on clicks. Any state, including Magicking set by a
                // right click this same frame, becomes Standing while the mummy is within 5 pixels
                // of its destination.
                CurrentMummyState = MummyState.Standing;
                mMummy.Direction = Sprite.eDirection.None;
            }



        }


        private bool Valid()
        {

            // The cursor must lie within 800x600, edges included, and outside the rectangle where
            // X is below 640 and Y above 478. A click at (100,500) is rejected; one at (700,500)
            // is accepted.
            bool position = (current_mouse.X >= 0) && (current_mouse.X <= 800)
                && (current_mouse.Y >= 0) && (current_mouse.Y <= 600);
            bool uipanel = !((current_mouse.X < 640) && (current_mouse.Y > 478));
            return position && uipanel;

        }


        /*********************************************************************
         * Deals with limitations, projectiles and calling methods in relation to
         * abilities.
         *********************************************************************/
        private void doAbility(int x, int y)
        {

            // Each cost is checked before MP is spent, so a cast with too little MP changes
            // nothing, not even the state. Heal example: HP 95 and MP 40 become HP 100 (105 capped
            // at MaxHP) and MP 15.
            switch (active.ID())
            {
                case AbilityList.HEAL:
                    if (MP >= 25)
                    {
                        CurrentMummyState = MummyState.Magicking;
                        HP += 10;
                        MP -= 25;
                        if (HP > MaxHP) HP = MaxHP;
                    }
                    break;
                case AbilityList.LOCUSTS:
                    if (MP >= 25)
                    {
                        CurrentMummyState = MummyState.Magicking;
                        MP -= 25;
                        addLocust(x, y);
                       
                    }
                    break;
                case AbilityList.LOCUSTS2:
                    if (MP >= 50)
                    {
                        CurrentMummyState = MummyState.Magicking;
                        MP -= 50;
                        addLocust2(x, y);
                      


                    }
                    break;
                case AbilityList.PLAGUE:
                    if (MP >= 50)
                    {
                        CurrentMummyState = MummyState.Magicking;
                        MP -= 50;

                    }
                    break;
                case AbilityList.RAISE_MINION:
                    break;


                case AbilityList.RAISE_MINION2:
                    break;

                case AbilityList.SOUL_SUCK:
                    break;

            }
        }





        protected void addLocust(int x, int y)
        {
            bool newLocust = true;
            foreach (var item in Locusts)
            {
                if (!item.Value.theSprite.Visible)
                {
                    // A reused locust restarts at the mummy's centre, offset by half the 50x100
                    // sprite, and is aimed at the new target.
                    item.Value.theSprite.StartPosition = new Microsoft.Xna.Framework.Vector2
                        (mMummy.Position.X + 25, mMummy.Position.Y + 50);
                    item.Value.theSprite.Position = new Microsoft.Xna.Framework.Vector2
                        (mMummy.Position.X + 25, mMummy.Position.Y + 50);
                    item.Value.theSprite.Visible = true;
                    // The entry gets a new Projectile on the same sprite, so its slope is worked
                    // out from the reset position to the new target. The break that follows means
                    // enumeration never continues after the dictionary has been written to.
                    Locusts[item.Key] = new Projectile(item.Value.theSprite, x, y);
                    newLocust = false;
                    break;
                }
            }
            
            if (newLocust){
                // With three locusts in the pool the new key is Locust4; it starts at the mummy's
                // position plus (25,50) in a 52x42 box that matches its frame.
                string name = "Locust" + (Locusts.Count+1).ToString();
            Locusts.Add(name,
                new Projectile(new Sprite(new Rectangle((int)mMummy.Position.X + 25, (int)mMummy.Position.Y + 50, 52, 42), new Rectangle(0, 0,
                52, 42), LocustTexture), x, y));

            Locusts[name].theSprite.Visible = true;
            }

        }

        protected void addLocust2(int x, int y)
        {
            bool newLocust = true;
            foreach (var item in Locusts2)
            {
                if (!item.Value.theSprite.Visible)
                {
                    // Reused second-pool locusts restart at (mummy X + 30, mummy Y), while new
                    // ones below start at the mummy's position plus (25,50) with a 50x100 box.
                    item.Value.theSprite.StartPosition = new Microsoft.Xna.Framework.Vector2
                        (mMummy.Position.X + 30, mMummy.Position.Y);
                    item.Value.theSprite.Position = new Microsoft.Xna.Framework.Vector2
                        (mMummy.Position.X + 30, mMummy.Position.Y);
                    item.Value.theSprite.Visible = true;
                    Locusts2[item.Key] = new Projectile(item.Value.theSprite, x, y);
                    newLocust = false;
                    break;
                }
            }

            if (newLocust)
            {
                string name = "Locust2" + (Locusts2.Count + 1).ToString();
                Locusts2.Add(name,
                    new Projectile(new Sprite(new Rectangle((int)mMummy.Position.X + 25, (int)mMummy.Position.Y + 50, 50, 100), new Rectangle(0, 0,
                    52, 42), Locust2Texture), x, y));

                Locusts2[name].theSprite.Visible = true;
            }

        }


        /*********************************************************************
         * Updates projectile locations
         *********************************************************************/
        private void UpdateLocusts(double elapsed)
        {
            //Controls the mummy spawning locusts.
            locustElapsed += elapsed;


            foreach (var item in Locusts)
            {
                // Only visible locusts move. Projectile.Update hides a locust once it is within 5
                // pixels of its target, which frees it for reuse by addLocust.
                if (item.Value.theSprite.Visible)
                {
                    item.Value.Update(elapsed);
                }
            }

        }

        private void UpdateLocusts2(double elapsed)
        {
            //Controls the mummy spawning locusts.
            locustElapsed += elapsed;


            foreach (var item in Locusts2)
            {
                if (item.Value.theSprite.Visible)
                {
                    item.Value.Update(elapsed);
                }
            }

        }
    }



}
