/*
 * Models one soldier with 250 starting hit points, a four-state animation machine, a 50x100 body
 * sprite and a footprint sprite. On each Update call, a soldier at zero or fewer hit points is
 * switched to Dead and nothing else happens. Otherwise it picks a diagonal facing toward
 * destX/destY, advances the walking or firing frames, and keeps any other state Standing.
 * Assigning CurrentSoldierState jumps the body to that state's first frame, and Move shifts body
 * and footprint together by a scroll offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Nightmare
{
    class Soldier
    {
        //enums
        public enum SoldierState
        {
            Standing,
            Walking,
            Firing,
            Dead
        }

        //variables
        int mHP;
        int panic;
        int currenttask = 0;
        Task[] agenda;

        //rendering
        protected SoldierState mSoldierState = SoldierState.Standing;
        Sprite mSoldier;
        Sprite mFootprint;
        private double mSoldierElapsed = 0;

        public Soldier(GraphicsDevice theDevice, ContentManager theLoader, int x, int y)
        {
            mHP = 250;
            Texture2D soldier_texture = theLoader.Load<Texture2D>("soldiersprite");
            
            Texture2D footprint_texture = theLoader.Load<Texture2D>("citizen_f_footprint");

           
            // Body and footprint share the top-left corner (x,y), but the footprint is slightly
            // larger: 58x103 against 50x100.
            mSoldier = new Sprite(new Rectangle(x, y, 50, 100), new Rectangle(0, 0, 50, 100), soldier_texture);
            mFootprint = new Sprite(new Rectangle(x, y, 58, 103), new Rectangle(0, 0, 58, 103), footprint_texture);


            mSoldier.Visible = true;
        }

        //HP stuff
        public int HP
        {
            get { return mHP; }
            set { mHP = value; }
        }

        //destinations for the task system
        //dest_x and dest_y will be where the soldier is going to and needs to move to
        int mdestx; public int destX{get{return mdestx;}set{mdestx = value;}}
        /// <summary>
        /// Together with destX, this is the point Update compares with the body's Position to
        /// choose a facing.
        /// </summary>
        int mdesty; public int destY{get{return mdesty;}set{mdesty = value;}}


        //update and animate
        #region State
        public SoldierState CurrentSoldierState
        {
            get { return mSoldierState; }
            // Setting the state jumps the body to that state's first frame: Standing to (0,0),
            // Firing to (200,0), Dead to (350,0). Walking has no case, so its frame stays where it
            // was and the walking animation continues from there.
            set 
            { 
                mSoldierState = value;
                switch (mSoldierState)
                {
                    case SoldierState.Standing:
                        mSoldier.TexturePositionX = 0;
                        mSoldier.TexturePositionY = 0;
                        break;
                    case SoldierState.Dead:
                        mSoldier.TexturePositionX = 350;
                        mSoldier.TexturePositionY = 0;
                        break;
                    case SoldierState.Firing:
                        mSoldier.TexturePositionX = 200;
                        mSoldier.TexturePositionY = 0;
                        break;
                }
               
            }
        }
        #endregion


        #region Sprites
        protected Sprite FootPrint
        {
            get { return mFootprint; }
            set { mFootprint = value; }
        }

        public Sprite Footprint
        { get { return mFootprint; } set { mFootprint = value; } }

        public Sprite SoldierSprite
        {
            get { return mSoldier; }
            set { mSoldier = value; }
        }
        #endregion
        public void Update(double elapsed)
        {
            //make sure the Soldier is alive
            if (mHP <= 0)
            {
                CurrentSoldierState = SoldierState.Dead;
                return;
            }

            //find the direction to move the sprite in
            if (destX >= mSoldier.Position.X && destY > mSoldier.Position.Y)
                    mSoldier.Direction = Sprite.eDirection.SE;
            else if (destX <= mSoldier.Position.X && destY > mSoldier.Position.Y)
                    mSoldier.Direction = Sprite.eDirection.SW;
            else if (destX >= mSoldier.Position.X && destY < mSoldier.Position.Y)
                    mSoldier.Direction = Sprite.eDirection.NE;
            else if (destX <= mSoldier.Position.X && destY < mSoldier.Position.Y)
                    mSoldier.Direction = Sprite.eDirection.NW;

            //Animate the sprite
            switch (CurrentSoldierState)
            {
                case SoldierState.Walking:
                    UpdateSoldierWalking(elapsed);
                    break;
                case SoldierState.Firing:
                    UpdateSoldierFiring(elapsed);
                    break;
            }

            // Only Standing reaches this branch; reassigning it on every call resets the frame to
            // (0,0) and clears the facing chosen above.
            if(CurrentSoldierState != SoldierState.Walking && CurrentSoldierState != SoldierState.Dead && CurrentSoldierState != SoldierState.Firing)
            {
                CurrentSoldierState = SoldierState.Standing;
                mSoldier.Direction = Sprite.eDirection.None;
            }
        }
        /// <summary>
        /// Applies the same offset to body and footprint so they stay aligned; destX and destY are
        /// left unchanged.
        /// </summary>
        public void Move(int dx, int dy)
        {
            mSoldier.Position = new Vector2(mSoldier.Position.X + dx, mSoldier.Position.Y + dy);
            mFootprint.Position = new Vector2(mFootprint.Position.X + dx, mFootprint.Position.Y + dy);
        }
        private void UpdateSoldierWalking(double elapsed)
        {
            mSoldierElapsed += elapsed;

            // The timer is shared with the firing animation and is reset to 0 rather than reduced
            // by 0.2, so leftover time is dropped. The X offset cycles 0, 50, 100, 150 and back to
            // 0, giving four frames.
            if (mSoldierElapsed > 0.2)
            {
                mSoldierElapsed = 0;
                if (mSoldier.TexturePositionX < 150)
                {
                    mSoldier.TexturePositionX += 50;
                }
                else
                    mSoldier.TexturePositionX = 0;
            }

            // Facing selects the frame row: SW 0, SE 100, NE 200, NW 300; None leaves the row
            // unchanged.
            switch (mSoldier.Direction)
            {
                case Sprite.eDirection.NE:
                    mSoldier.TexturePositionY = 200;
                     break;
                case Sprite.eDirection.NW:
                    mSoldier.TexturePositionY = 300;
                     break;
                case Sprite.eDirection.SW:
                    mSoldier.TexturePositionY = 0;
                     break;
                case Sprite.eDirection.SE:
                     mSoldier.TexturePositionY = 100;
                     break;
            }
        }
        private void UpdateSoldierFiring(double elapsed)
        {
            mSoldierElapsed += elapsed;

            if (mSoldierElapsed > 0.2)
            {
                mSoldierElapsed = 0;
                // Starting from the 200 set by the state setter, frames run 200, 250, 300, 350;
                // the step after 350 resets X to 0 and returns to Standing, so a shot lasts four
                // timer intervals.
                if (mSoldier.TexturePositionX < 350)
                    mSoldier.TexturePositionX += 50;
                else
                {
                    mSoldier.TexturePositionX = 0;
                    CurrentSoldierState = SoldierState.Standing;
                }
            }

            switch (mSoldier.Direction)
            {
                case Sprite.eDirection.NE:
                    mSoldier.TexturePositionY = 200;
                    break;
                case Sprite.eDirection.NW:
                    mSoldier.TexturePositionY = 300;
                    break;
                case Sprite.eDirection.SW:
                    mSoldier.TexturePositionY = 0;
                    break;
                case Sprite.eDirection.SE:
                    mSoldier.TexturePositionY = 100;
                    break;
            }
        }
    }
}
