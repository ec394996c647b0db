/*
 * Tests the rules the jobs depend on at their exact edges: rectangle touching against
 * intersecting, pixel collision against alpha, where clicks are rejected, the heal cap and cost,
 * mana regeneration timing, walk frame wrap, arrival distance and the soldier's firing frames.
 * Play.Start supplies a live graphics device and content; most checks then call Update on single
 * objects with chosen time steps.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Nightmare.Tests
{
    /// <summary>The rules the jobs rest on, each at its edges.</summary>
    public class RuleTests
    {
        [Fact]
        public void RectanglesThatOnlyMeetTouchButDoNotIntersect()
        {
            Rectangle a = new Rectangle(0, 0, 10, 10);
            // Meets shares only the corner point (10, 10), overlaps shares one pixel, and apart
            // leaves a 1 px gap.
            Rectangle meets = new Rectangle(10, 10, 10, 10), overlaps = new Rectangle(9, 9, 10, 10), apart = new Rectangle(11, 0, 10, 10);
            Assert.Equal(new[] { false, true, false }, new[] { Collision.Intersects(a, meets), Collision.Intersects(a, overlaps), Collision.Intersects(a, apart) });
            // Touches counts a shared corner, while Intersects needs a shared area.
            Assert.Equal(new[] { true, true, false }, new[] { Collision.Touches(a, meets), Collision.Touches(a, overlaps), Collision.Touches(a, apart) });
        }

        [Fact]
        public void SpritesCollideOnlyWherePixelsOfBothAreOverAlpha20()
        {
            using (Game1 game = Play.Start())
            {
                Sprite solid = new Sprite(new Rectangle(0, 0, 10, 10), new Rectangle(0, 0, 10, 10), Play.Solid(game, 10, 10, 255));
                Sprite faint = new Sprite(new Rectangle(5, 5, 10, 10), new Rectangle(0, 0, 10, 10), Play.Solid(game, 10, 10, 20));
                Sprite seen = new Sprite(new Rectangle(5, 5, 10, 10), new Rectangle(0, 0, 10, 10), Play.Solid(game, 10, 10, 21));
                // Alpha 20 is not enough to collide, and the result is the same in either argument
                // order.
                Assert.False(Sprite.Intersects(solid, faint) || Sprite.Intersects(faint, solid));
                Assert.True(Sprite.Intersects(solid, seen));
                seen.Position = new Vector2(10, 0);
                // At x = 10 the sprite starts just past solid's last column, 9, so they no longer
                // overlap.
                Assert.False(Sprite.Intersects(solid, seen));

                // A 20x20 sheet whose lower-right 10x10 frame alone is opaque.
                Color[] sheet = new Color[400];
                // Indices 200 to 399 are rows 10 to 19, and i % 20 >= 10 picks columns 10 to 19.
                for (int i = 200; i < 400; i++) if (i % 20 >= 10) sheet[i] = Color.White;
                Sprite framed = new Sprite(new Rectangle(5, 5, 10, 10), new Rectangle(10, 10, 10, 10), new Texture2D(game.GraphicsDevice, 20, 20));
                framed.Texture.SetData(sheet);
                // Only the texels inside the source rectangle count; (10, 10) selects the opaque
                // frame.
                Assert.True(Sprite.Intersects(solid, framed));
                framed.TexturePositionY = 0;
                // Y 0 selects the upper-right frame, which is transparent, so the same bounds no
                // longer collide.
                Assert.False(Sprite.Intersects(solid, framed));
            }
        }

        [Fact]
        public void ClicksOnThePanelAreNotValid()
        {
            using (Game1 game = Play.Start())
            {
                Mummy mummy = Play.Mummy(game);
                bool[] valid = new bool[3];
                Point[] points = { new Point(639, 479), new Point(640, 479), new Point(639, 478) };
                for (int i = 0; i < 3; i++)
                {
                    // The mouse state is set directly with the left button pressed, so Valid
                    // judges only the position.
                    typeof(Mummy).GetField("current_mouse", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .SetValue(mummy, new MouseState(points[i].X, points[i].Y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
                    valid[i] = (bool)Play.Call(mummy, "Valid");
                }
                // Of these points only (639, 479) is rejected, so the panel is x up to 639 and y
                // from 479.
                Assert.Equal(new[] { false, true, true }, valid);
            }
        }

        [Fact]
        public void HealIsCappedAndNeedsItsMana()
        {
            using (Game1 game = Play.Start())
            {
                Mummy mummy = Play.Mummy(game);
                mummy.HP = 95;
                // With no ability set, doAbility heals: 95 plus 10 is capped at 100, and it costs
                // 25 MP.
                Play.Call(mummy, "doAbility", 600, 100);
                Assert.Equal(new[] { 100, 75 }, new[] { mummy.HP, mummy.MP });
                mummy.HP = 50;
                mummy.MP = 24;
                // At 24 MP, one short of the cost, neither HP nor MP changes.
                Play.Call(mummy, "doAbility", 600, 100);
                Assert.Equal(new[] { 50, 24 }, new[] { mummy.HP, mummy.MP });
            }
        }

        [Fact]
        public void ManaComesBackAPointATickUpToMax()
        {
            using (Game1 game = Play.Start())
            {
                Mummy mummy = Play.Mummy(game);
                mummy.MP = 98;
                // Four 0.21 s ticks would give 4 points from 98, but MP stops at 100.
                for (int tick = 0; tick < 4; tick++) mummy.Update(0.21);
                Assert.Equal(100, mummy.MP);
                mummy.MP = 50;
                mummy.Update(0.1);
                Assert.Equal(50, mummy.MP);
                // Time builds up across updates: 0.1 s adds nothing, and another 0.11 s (0.21 in
                // all) adds one point.
                mummy.Update(0.11);
                Assert.Equal(51, mummy.MP);
            }
        }

        [Fact]
        public void WalkFramesWrapAfterTheFourthAndArrivalIsWithin5()
        {
            using (Game1 game = Play.Start())
            {
                Mummy mummy = Play.Mummy(game);
                mummy.destx = 356;
                mummy.desty = 250;
                mummy.CurrentMummyState = Mummy.MummyState.Walking;
                int[] frames = new int[5];
                for (int tick = 0; tick < 5; tick++)
                {
                    mummy.Update(0.21);
                    frames[tick] = mummy.mMummy.TexturePositionX;
                }
                // Walk frames step by 86 each 0.21 s and return to 0 after 258, the fourth frame.
                Assert.Equal(new[] { 86, 172, 258, 0, 86 }, frames);
                Assert.Equal(Mummy.MummyState.Walking, mummy.CurrentMummyState);
                mummy.destx = 355;
                mummy.Update(0);
                // With the destination at 355, a 0 s update already sets Standing, so arrival
                // depends on distance, not on elapsed time.
                Assert.Equal(Mummy.MummyState.Standing, mummy.CurrentMummyState);

                Citizen citizen = new Citizen(game.GraphicsDevice, new ContentManager(game.Services), false, 0, 0, new[] { new Task(500, 500) });
                // This first 0 s update starts the citizen toward its task before the timed ticks.
                citizen.Update(0);
                for (int tick = 0; tick < 5; tick++)
                {
                    citizen.Update(0.21);
                    frames[tick] = citizen.CitizenSprite.TexturePositionX;
                }
                // Citizen frames step by 58 and wrap after 174.
                Assert.Equal(new[] { 58, 116, 174, 0, 58 }, frames);
            }
        }

        [Fact]
        public void AFiringSoldierStandsAfterItsLastFrame()
        {
            using (Game1 game = Play.Start())
            {
                Soldier soldier = new Soldier(game.GraphicsDevice, new ContentManager(game.Services), 0, 0);
                soldier.CurrentSoldierState = Soldier.SoldierState.Firing;
                int[] frames = new int[4];
                for (int tick = 0; tick < 4; tick++)
                {
                    soldier.Update(0.21);
                    frames[tick] = soldier.SoldierSprite.TexturePositionX;
                }
                // Firing shows frames 250, 300 and 350, then returns to frame 0 and Standing.
                Assert.Equal(new[] { 250, 300, 350, 0 }, frames);
                Assert.Equal(Soldier.SoldierState.Standing, soldier.CurrentSoldierState);
            }
        }
    }
}
