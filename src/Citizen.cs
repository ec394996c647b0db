/*
 * Moves a citizen sprite and its footprint through a looping list of task destinations and
 * animates a four-frame walk from a 58x103 sheet. Update reads the current task's target and steps
 * one pixel per axis toward it, but only while Walking. It then picks Standing or a diagonal
 * heading from where the target lies. Arriving within 5 pixels, measured as Manhattan distance,
 * moves on to the next task and wraps at the end of the list. At zero HP or below, the route
 * shrinks to the citizen's own spot and the Dead frame is set.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Nightmare
{
    //I've had to structure the Citizen differently to Mummy because they will eventually be implemented as enemies
    class Citizen
    {
        /// <summary>
        /// Only Standing and Dead set a frame in the state setter. Walking picks its frames in
        /// UpdateCitizenWalking, and Panicked is never set.
        /// </summary>
        public enum CitizenState { Standing, Walking, Panicked, Dead }
        /// <summary>
        /// Starts Standing, so a new citizen takes no step on its first Update; Walking is only
        /// chosen after that frame's movement has been applied.
        /// </summary>
        protected CitizenState mCitizenState = CitizenState.Standing;
        private int mHP;
        private int panic;
        /// <summary>
        /// May run past the end of agenda, because Update and Move wrap it back to 0 before use,
        /// which makes the route loop.
        /// </summary>
        private int currenttask = 0;
        Task[] agenda;
        private Sprite mCitizen;
        private Sprite mFootprint;

        /// <summary>
        /// Seconds gathered toward the next walk frame; it is kept across state changes rather than
        /// reset when the citizen stops.
        /// </summary>
        private double mCitizenElapsed = 0d;

        //Constructor for the citizen class, takes the task list it follows.
        public Citizen(GraphicsDevice theDevice, ContentManager theLoader, bool Male, int x, int y ,Task[] theagenda)
        {
            mHP = 100;
            agenda = theagenda;
            Texture2D msprite;
            Texture2D mfoot;
            //Used for difference in male and female spritesheets
             if (Male)
             {
                 // Only the body sheet differs between the two branches; both load the same
                 // footprint asset.
                 msprite = theLoader.Load<Texture2D>("citizen_msprite");
                 mfoot = theLoader.Load<Texture2D>("citizen_f_footprint");
             }
             else
             {
                 msprite = theLoader.Load<Texture2D>("citizen_fsprite");
                 mfoot = theLoader.Load<Texture2D>("citizen_f_footprint");
             }

             mCitizen = new Sprite(new Rectangle(x, y, 58, 103), new Rectangle(0, 0,
                                                58, 103 ), msprite);
             mFootprint = new Sprite(new Rectangle(x, y, 58, 103),
                    new Rectangle(0, 0,
                    58, 103),
                    mfoot);
             // Only the body is made visible; the footprint keeps the Sprite default of hidden.
             mCitizen.Visible = true;

        }
        //Setters and getters
        public int HP
        {
            get { return mHP; }
            set { mHP = value; }
        }
        public Sprite Footprint
        {
            get { return mFootprint; }
            set { mFootprint = value; }
        }

        //A fairly self explanatory state machine.
        public CitizenState CurrentCitizenState
        {
            get { return mCitizenState; }
            set
            {
                mCitizenState = value;

                // Update assigns Walking on every frame while moving, so leaving the frame
                // untouched for Walking lets the cycle in UpdateCitizenWalking advance instead of
                // restarting.
                switch (mCitizenState)
                {
                    case CitizenState.Standing:
                        mCitizen.TexturePositionX = 0;
                        mCitizen.TexturePositionY = 0;
                        break;

                    case CitizenState.Dead:
                        mCitizen.TexturePositionX = 229;
                        mCitizen.TexturePositionY = 0;
                        break;

                }
            }
        }

        //setter and getters
        protected Sprite FootPrint
        {
            get { return mFootprint; }
            set { mFootprint = value; }
        }
        public Sprite CitizenSprite
        {
            get { return mCitizen; }
            set { mCitizen = value; }
        }




        //Update method.
        public void Update(double elapsed)
        {

            //If the citizen is "Dead" or more accurately HP less than 0
            //then change in to a corpse, else we actually update.
            if (mHP <= 0)
            {
                // Rebuilt on every Update while HP stays at or below zero, giving a one-stop route
                // at the body's current spot; currenttask is left as it was and is wrapped back
                // into range if HP is raised again.
                agenda = new Task[] { new Task((int)mCitizen.Position.X, (int)mCitizen.Position.Y) };
                CurrentCitizenState = CitizenState.Dead;
            }

            else
            {


                // With agenda [A, B] the targets go A, B, A, B, and so on.
                if (currenttask >= agenda.Length) { currenttask = 0; }
                int x = 0, y=0;
                int destx = agenda[currenttask].destx;
                int desty = agenda[currenttask].desty;
                    


                    // See if animation should be updated (Walking)
                    if (mCitizenState == CitizenState.Walking)
                    {

                        // Each axis moves at most one pixel per call, whatever elapsed is: from
                        // (10,10) toward (13,12) the citizen goes to (11,11).
                        if (mCitizen.Position.X < destx)
                            x++;
                        else if (mCitizen.Position.X > destx)
                            x--;

                        if (mCitizen.Position.Y < desty)
                            y++;
                        else if (mCitizen.Position.Y > desty)
                            y--;


                    }

                    mCitizen.Position = new Microsoft.Xna.Framework.Vector2(mCitizen.Position.X + x,
                            mCitizen.Position.Y + y);

                    mFootprint.Position = new Microsoft.Xna.Framework.Vector2(mFootprint.Position.X + x,
                                mFootprint.Position.Y + y);

                    switch (CurrentCitizenState)
                    {
                        case CitizenState.Walking:
                            UpdateCitizenWalking(elapsed);
                            break;

                    }

                    // At (100,100) with a target at (103,102) the sum is 5, so the citizen stops
                    // and currenttask moves on; the next target is only read on the following
                    // Update.
                    if (System.Math.Abs(destx - mCitizen.Position.X)
                        + System.Math.Abs(desty - mCitizen.Position.Y) <= 5)
                    {

                        CurrentCitizenState = CitizenState.Standing;
                        mCitizen.Direction = Sprite.eDirection.None;
                        currenttask++;

                    }
                    else if ((destx >= mCitizen.Position.X) && (desty > mCitizen.Position.Y))
                    {
                        // The branches pick the target's quadrant, with equal x counted as east
                        // first. A target on the citizen's own row, with desty equal to Y but far
                        // off in x, matches none of them, so state and direction stay as they
                        // were.
                        CurrentCitizenState = CitizenState.Walking;
                        mCitizen.Direction = Sprite.eDirection.SE;
                    }
                    else if ((destx <= mCitizen.Position.X) && (desty > mCitizen.Position.Y))
                    {
                        CurrentCitizenState = CitizenState.Walking;
                        mCitizen.Direction = Sprite.eDirection.SW;
                    }
                    else if ((destx >= mCitizen.Position.X) && (desty < mCitizen.Position.Y))
                    {
                        CurrentCitizenState = CitizenState.Walking;
                        mCitizen.Direction = Sprite.eDirection.NE;
                    }
                    else if ((destx <= mCitizen.Position.X) && (desty < mCitizen.Position.Y))
                    {
                        CurrentCitizenState = CitizenState.Walking;
                        mCitizen.Direction = Sprite.eDirection.NW;
                    }


                    if (System.Math.Abs(destx - mCitizen.Position.X)
                        + System.Math.Abs(desty - mCitizen.Position.Y) <= 5)
                    {

                        CurrentCitizenState = CitizenState.Standing;
                        mCitizen.Direction = Sprite.eDirection.None;
                    }
                
                
            }



        }

        //Shifts the citizen, its footprint and its agenda by the given offset.
        public void Move(int dx, int dy)
        {
            if (currenttask >= agenda.Length) { currenttask = 0; }
            // Every task gets the offset, not only the current one, so later stops keep their
            // place relative to the moved citizen.
            for (int i = 0; i < agenda.Length; i++)
            {
                agenda[i].Update(dx, dy);
            }

            mCitizen.Position = new Microsoft.Xna.Framework.Vector2(mCitizen.Position.X + dx,
                        mCitizen.Position.Y + dy);

            mFootprint.Position = new Microsoft.Xna.Framework.Vector2(mFootprint.Position.X + dx,
                       mFootprint.Position.Y + dy);
        }

        //Updater depending on which state it is in, decoupled
        private void UpdateCitizenWalking(double elapsed)
        {
            // The timer is set back to 0 rather than reduced by 0.2, so any time past the
            // threshold is dropped.
            mCitizenElapsed += elapsed;
            if (mCitizenElapsed > 0.2)
            {
                mCitizenElapsed = 0;
                // Columns 0, 58, 116 and 174 form the cycle: at 116 the test passes and X becomes
                // 174; at 174 it fails and X returns to 0.
                if (mCitizen.TexturePositionX < 174) // 3 * width of frame
                    mCitizen.TexturePositionX += 58;
                else
                    mCitizen.TexturePositionX = 0;
            }

            // Rows are 103 apart: SW 0, SE 103, NE 206, NW 309. Direction None leaves the row as
            // it was.
            switch (mCitizen.Direction)
            {
                case Sprite.eDirection.NE:
                    mCitizen.TexturePositionY = 206;
                    break;

                case Sprite.eDirection.NW:
                    mCitizen.TexturePositionY = 309;
                    break;

                case Sprite.eDirection.SW:
                    mCitizen.TexturePositionY = 0;
                    break;

                case Sprite.eDirection.SE:
                    mCitizen.TexturePositionY = 103;
                    break;
            }
        }
    }




}
