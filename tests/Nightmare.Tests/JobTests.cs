/*
 * Tests each job of the game against a real Game1 that Play.Start has run for one frame. Play.Get
 * and Play.Call reach its private fields and methods by reflection, and Play.Step calls Update
 * with a chosen frame length. Most tests first call Play.ClearStreets, which moves every citizen
 * and soldier 5000 px away; they then bring back or place only the actors they need, often by
 * moving them -5000 plus an offset. Play.RunWithClick runs the game's own loop while xdotool holds
 * a real mouse button, so those tests need a display and share the one pointer, and the assembly
 * runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Nightmare.Tests
{
    /// <summary>One test a job of the game, in the order of shared/jobs.md.</summary>
    public class JobTests
    {
        /// <summary>
        /// Expected colours are compared exactly against rendered pixels, so any tint or blending
        /// on these sprites or bars makes the pixel checks fail.
        /// </summary>
        static readonly Color MummyColour = new Color(0xc8, 0xb0, 0x60);
        static readonly Color BuildingColour = new Color(0x8b, 0x5a, 0x2b);
        static readonly Color HealthColour = new Color(0xff, 0x40, 0x60);
        static readonly Color ManaColour = new Color(0x40, 0xa0, 0xff);

        [Fact]
        public void StartOpensTheCityIn800x600()
        {
            using (Game1 game = Play.Start())
            {
                // The back buffer, not the window, must be 800x600, because pixel indices below
                // assume rows 800 wide.
                Assert.Equal(800, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(600, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                City city = Play.City(game);
                // Later tests index Citizens[3], Citizens[4] and Soldiers[0], so they rely on at
                // least these counts.
                Assert.Equal(new[] { 20, 5, 2 }, new[] { city.BuildingSprites.Length, city.Citizens.Length, city.Soldiers.Length });
                Color[] screen = Play.Render(game);
                // A rendered pixel is read at index y * 800 + x, so this samples (375, 300) and
                // the next line samples (30, 515).
                Assert.Equal(MummyColour, screen[300 * 800 + 375]);
                Assert.Equal(HealthColour, screen[515 * 800 + 30]);
            }
        }

        [Fact]
        public void LeftClickWalksTheMummyThere()
        {
            using (Game1 game = Play.Start())
            {
                Play.ClearStreets(game);
                Mummy mummy = Play.Mummy(game);
                Vector2 last = mummy.mMummy.Position;
                bool walked = false, steps = true;
                int row = -1;
                // Button 1 is the left button for xdotool; the lambda runs on every game tick and
                // ends the loop once a walk has started and then stopped.
                bool done = Play.RunWithClick(game, 1, 450, 300, () =>
                {
                    Vector2 now = mummy.mMummy.Position;
                    // Each tick may move the mummy at most 1 px on each axis; one larger jump
                    // anywhere clears steps for good.
                    steps &= Math.Abs(now.X - last.X) <= 1 && Math.Abs(now.Y - last.Y) <= 1;
                    last = now;
                    if (mummy.CurrentMummyState == Mummy.MummyState.Walking)
                    {
                        walked = true;
                        // The sheet row is recorded while walking; for this walk to the right and
                        // up it must be 145.
                        row = mummy.mMummy.TexturePositionY;
                    }
                    return walked && mummy.CurrentMummyState == Mummy.MummyState.Standing;
                }, 15);
                Assert.True(done);
                Assert.True(steps);
                Assert.Equal(145, row);
                // A click at (450, 300) gives the destination (425, 250), 25 px left and 50 px up
                // of the click.
                Assert.Equal(new Point(425, 250), new Point(mummy.destx, mummy.desty));
                // Arrival is checked as a Manhattan distance of at most 5 from the destination.
                Assert.True(Math.Abs(last.X - 425) + Math.Abs(last.Y - 250) <= 5);
            }
        }

        [Fact]
        public void PastTheRightAndLowerBandsTheWorldScrolls()
        {
            using (Game1 game = Play.Start())
            {
                Mummy mummy = Play.Mummy(game);
                City city = Play.City(game);
                // Placing the mummy at (360, 110) puts it into a scroll band, so the next update
                // moves the world instead.
                mummy.MoveMummy(360, 110);
                Citizen still = city.Citizens[4];
                Vector2 building = city.BuildingSprites[0].Position, footprint = city.Footprints[0].Position,
                    block = city.Background[0].Position, citizen = still.CitizenSprite.Position,
                    soldier = city.Soldiers[0].SoldierSprite.Position;
                // The citizen's first agenda task is read privately so its destination can be
                // checked after the scroll.
                Task stop = Play.Get<Task[]>(still, "agenda")[0];
                Play.Step(game, 0.01);
                // One update shifts the world by (-350, -250) while the mummy keeps its screen
                // position at (360, 110).
                Vector2 shift = new Vector2(-350, -250);
                Assert.Equal(new Vector2(360, 110), mummy.mMummy.Position);
                // The destination, expected at (20, 100) before the scroll, moves with the world,
                // and so do building sprites, footprints, ground blocks, citizens, their task
                // targets and soldiers; if any one of them were left out it would drift from the
                // rest.
                Assert.Equal(new Point(20 - 350, 100 - 250), new Point(mummy.destx, mummy.desty));
                Assert.Equal(building + shift, city.BuildingSprites[0].Position);
                Assert.Equal(footprint + shift, city.Footprints[0].Position);
                Assert.Equal(block + shift, city.Background[0].Position);
                Assert.Equal(citizen + shift, still.CitizenSprite.Position);
                Assert.Equal(new Point(300 - 350, 300 - 250), new Point(stop.destx, stop.desty));
                Assert.Equal(soldier + shift, city.Soldiers[0].SoldierSprite.Position);
            }
        }

        [Fact]
        public void BuildingsStopTheMummyAndFadeOverIt()
        {
            using (Game1 game = Play.Start())
            {
                Play.ClearStreets(game);
                // Rendering with the streets cleared keeps citizens and soldiers out of the
                // sampled pixels.
                Color[] screen = Play.Render(game);
                // house5 is under the mummy's footprint at the start; house1 is not.
                Assert.NotEqual(BuildingColour, screen[300 * 800 + 520]);
                Assert.Equal(BuildingColour, screen[200 * 800 + 20]);

                // A footprint sprite is reused as an 85x150 opaque block placed just right of the
                // mummy, so only the block can stop it.
                Sprite lamp = Play.City(game).Footprints[1];
                lamp.Texture = Play.Solid(game, 85, 150, 255);
                lamp.Position = new Vector2(401, 250);
                Mummy mummy = Play.WalkEastOneFrame(game);
                // The blocked step leaves the mummy at (350, 250) and sets it Standing, and the
                // footprints still do not overlap.
                Assert.Equal(Mummy.MummyState.Standing, mummy.CurrentMummyState);
                Assert.Equal(new Vector2(350, 250), mummy.mMummy.Position);
                Assert.False(Sprite.Intersects(mummy.Footprint, lamp));
            }
        }

        [Fact]
        public void CitizensLoopTheirRoutesAndBlockTheMummy()
        {
            using (Game1 game = Play.Start())
            {
                // A standalone citizen with two tasks, stepped by hand in 1/60 s frames, shows its
                // route without the rest of the city.
                Citizen walker = new Citizen(game.GraphicsDevice, new ContentManager(game.Services), true, 0, 0,
                    new[] { new Task(20, 5), new Task(0, 10) });
                List<Vector2> reached = new List<Vector2>();
                Vector2 last = walker.CitizenSprite.Position;
                for (int frame = 0; frame < 200 && reached.Count < 3; frame++)
                {
                    walker.Update(1 / 60.0);
                    Vector2 now = walker.CitizenSprite.Position;
                    Assert.True(Math.Abs(now.X - last.X) <= 1 && Math.Abs(now.Y - last.Y) <= 1);
                    last = now;
                    // Targets alternate (20, 5), (0, 10), (20, 5); reaching the first task a
                    // second time shows the route loops back.
                    Vector2 target = reached.Count % 2 == 0 ? new Vector2(20, 5) : new Vector2(0, 10);
                    // Only one reach is added per target, because the target switches right after
                    // this one is counted.
                    if (Math.Abs(now.X - target.X) + Math.Abs(now.Y - target.Y) <= 5) reached.Add(now);
                }
                Assert.Equal(3, reached.Count);

                Play.ClearStreets(game);
                Citizen blocker = Play.City(game).Citizens[4];
                // This undoes ClearStreets' 5000 px shift and then places the citizen 101 px right
                // of and 50 px above its start.
                blocker.Move(-5000 + 101, -5000 - 50);
                // An opaque 58x103 footprint makes the pixel collision test count every pixel of
                // the citizen's box.
                blocker.Footprint.Texture = Play.Solid(game, 58, 103, 255);
                Mummy mummy = Play.WalkEastOneFrame(game);
                Assert.Equal(Mummy.MummyState.Standing, mummy.CurrentMummyState);
                Assert.Equal(new Vector2(350, 250), mummy.mMummy.Position);

                blocker.Move(-4, 0);                      // 3 px into the mummy, which stands
                // A citizen overlapping the mummy does not push it; the mummy stays at (350, 250).
                Play.Step(game, 0.01);
                Assert.Equal(new Vector2(350, 250), mummy.mMummy.Position);
                Play.WalkEastOneFrame(game);
                // When the mummy is already overlapped, one step east leaves the two footprints
                // apart, so the overlap does not trap it.
                Assert.False(Sprite.Intersects(mummy.Footprint, blocker.Footprint));
            }
        }

        [Fact]
        public void CursorFrameShowsWhatIsUnderIt()
        {
            using (Game1 game = Play.Start())
            {
                Play.ClearStreets(game);
                // Only this citizen is returned to its starting place, as something for the cursor
                // to find under it.
                Play.City(game).Citizens[4].Move(-5000, -5000);
                Sprite cursor = Play.Get<Cursor>(game, "cursor").theCursor;
                int[] frames = new int[3];
                Point[] points = { new Point(310, 310), new Point(300, 550), new Point(700, 50) };
                for (int i = 0; i < 3; i++)
                {
                    // Mouse.SetPosition moves the real pointer, and the next Step reads it.
                    Mouse.SetPosition(points[i].X, points[i].Y);
                    Play.Step(game, 0.01);
                    frames[i] = cursor.TexturePositionX;
                }
                // Frames 62, 30 and 0 are the expected cursor frames at the three points, in
                // order.
                Assert.Equal(new[] { 62, 30, 0 }, frames);
                Assert.Equal(new Vector2(700, 50), cursor.Position);
            }
        }

        [Fact]
        public void AttackHitsEveryoneWithin90AndKills()
        {
            using (Game1 game = Play.Start())
            {
                Play.ClearStreets(game);
                City city = Play.City(game);
                Mummy mummy = Play.Mummy(game);
                Citizen near = city.Citizens[4], far = city.Citizens[3];
                Soldier soldier = city.Soldiers[0];
                // The offsets count from where ClearStreets left each actor; the trailing comments
                // give each centre's distance from the mummy's centre.
                near.Move(-5000 + 30, -5000 - 70);        // centre 32 from the mummy's
                far.Move(-5000 + 341, -5000 + 346);       // centre 95 off
                // The soldier is moved by the difference between its position and the target,
                // which places its sprite at (406, 266) wherever it started.
                soldier.Move((int)(406 - soldier.SoldierSprite.Position.X), (int)(266 - soldier.SoldierSprite.Position.Y)); // centre 80 off
                for (int strike = 1; strike <= 5; strike++)
                {
                    mummy.CurrentMummyState = Mummy.MummyState.Attacking;
                    // Three 0.21 s ticks are enough for an attack to finish and return the mummy
                    // to Standing.
                    for (int tick = 0; tick < 3; tick++) Play.Step(game, 0.21);
                    Assert.Equal(Mummy.MummyState.Standing, mummy.CurrentMummyState);
                    Assert.Equal(250 - 50 * strike, soldier.HP);
                    // Each strike takes 50 HP from everyone within 90, so after five the soldier
                    // reaches 0 and the near citizen -150.
                    Assert.Equal(100 - 50 * strike, near.HP);
                }
                // At 95 px the far citizen is outside the 90 px reach and keeps all 100 HP.
                Assert.Equal(100, far.HP);
                Vector2 corpse = near.CitizenSprite.Position, body = soldier.SoldierSprite.Position;
                // Five more ticks play out the deaths; the dead keep the sheet frames 229 and 350
                // and stay where they fell.
                for (int tick = 0; tick < 5; tick++) Play.Step(game, 0.21);
                Assert.Equal(Citizen.CitizenState.Dead, near.CurrentCitizenState);
                Assert.Equal(229, near.CitizenSprite.TexturePositionX);
                Assert.Equal(Soldier.SoldierState.Dead, soldier.CurrentSoldierState);
                Assert.Equal(350, soldier.SoldierSprite.TexturePositionX);
                Assert.Equal(corpse, near.CitizenSprite.Position);
                Assert.Equal(body, soldier.SoldierSprite.Position);
            }
        }

        [Fact]
        public void SoldiersFireWithin200AndWalkAroundNoBuilding()
        {
            using (Game1 game = Play.Start())
            {
                Play.ClearStreets(game);
                Mummy mummy = Play.Mummy(game);
                Soldier soldier = Play.City(game).Soldiers[0];
                // At 108 px the soldier is within its 200 px firing range.
                soldier.Move(-5000 + 390, -5000 + 190);   // 108 from the mummy
                // Ticks stop at the first change of HP, so 98 means one shot costs 2 HP.
                for (int tick = 0; tick < 10 && mummy.HP == 100; tick++) Play.Step(game, 0.21);
                Assert.Equal(98, mummy.HP);

                // At 300 px the soldier is out of range and walks toward the mummy.
                Vector2 start = new Vector2(50, 250);      // 300 from the mummy, a wall at its right
                soldier.Move((int)(start.X - soldier.SoldierSprite.Position.X), (int)(start.Y - soldier.SoldierSprite.Position.Y));
                Sprite wall = Play.City(game).Footprints[1];
                // A second footprint becomes an opaque 85x150 wall placed right up against the
                // soldier, on the side it walks toward.
                wall.Texture = Play.Solid(game, 85, 150, 255);
                wall.Position = start + new Vector2(50, -50);
                Play.Step(game, 0.01);
                Assert.Equal(Soldier.SoldierState.Walking, soldier.CurrentSoldierState);
                // A blocked soldier stays Walking but does not move.
                Assert.Equal(start, soldier.SoldierSprite.Position);
                wall.Position = new Vector2(100, 2000);
                Play.Step(game, 0.01);
                // Once the wall is moved far off, the soldier advances 1 px in one step.
                Assert.Equal(start.X + 1, soldier.SoldierSprite.Position.X);

                // Only X is changed, moving the soldier 3 px into the mummy's footprint.
                soldier.Move((int)(397 - soldier.SoldierSprite.Position.X), 0);   // 3 px into the mummy
                soldier.Footprint.Texture = Play.Solid(game, 58, 103, 255);
                Play.WalkEastOneFrame(game);
                Assert.False(Sprite.Intersects(mummy.Footprint, soldier.Footprint));
            }
        }

        [Fact]
        public void RightClickHeals()
        {
            using (Game1 game = Play.Start())
            {
                Play.ClearStreets(game);
                Mummy mummy = Play.Mummy(game);
                mummy.HP = 50;
                // Button 3 is the right button for xdotool; the loop ends as soon as HP changes
                // from 50.
                Assert.True(Play.RunWithClick(game, 3, 600, 200, () => mummy.HP != 50, 15));
                Assert.Equal(60, mummy.HP);
                // Heal costs 25 of the starting 100 MP, and mana coming back during the ticks that
                // follow can add up to 2 before the check.
                Assert.InRange(mummy.MP, 75, 77);
            }
        }

        [Fact]
        public void LocustsFlyToTheClickAndAreReused()
        {
            using (Game1 game = Play.Start())
            {
                Mummy mummy = Play.Mummy(game);
                // With Locusts active, doAbility launches a projectile that flies toward the given
                // point.
                mummy.setActive(new Ability(AbilityList.LOCUSTS));
                Dictionary<string, Projectile> locusts = Play.Get<Dictionary<string, Projectile>>(mummy, "Locusts");
                Point[] targets = { new Point(500, 350), new Point(200, 250), new Point(375, 400) };
                foreach (Point target in targets)
                {
                    Play.Call(mummy, "doAbility", target.X, target.Y);
                    // The dictionary must hold exactly one entry after each cast, so the same
                    // projectile is reused and not added again.
                    Projectile locust = Assert.Single(locusts).Value;
                    Assert.True(locust.theSprite.Visible);
                    // Updates of 0 s are called until the projectile hides, capped at 1000 frames.
                    for (int frame = 0; frame < 1000 && locust.theSprite.Visible; frame++) mummy.Update(0);
                    Assert.False(locust.theSprite.Visible);
                    Vector2 end = locust.theSprite.Position;
                    Assert.True(Math.Abs((int)end.X - target.X) + Math.Abs((int)end.Y - target.Y) <= 5);
                }
                // Three casts at 25 MP each leave 25 of 100.
                Assert.Equal(25, mummy.MP);
                mummy.MP = 50;
                mummy.setActive(new Ability(AbilityList.LOCUSTS2));
                Play.Call(mummy, "doAbility", 600, 100);
                // Locusts2 and Plague each cost 50, so from 50 both leave 0.
                Assert.Equal(0, mummy.MP);
                mummy.MP = 50;
                mummy.setActive(new Ability(AbilityList.PLAGUE));
                Play.Call(mummy, "doAbility", 600, 100);
                Assert.Equal(0, mummy.MP);
            }
        }

        [Fact]
        public void PanelBarsFollowHpAndMpAndButtonsLightUp()
        {
            using (Game1 game = Play.Start())
            {
                Interface panel = Play.Get<Interface>(game, "theInterface");
                // The panel is fed values directly; the bars are then measured from a render, not
                // from its fields.
                panel.Update(0, 90, 150, 70, 100);
                Color[] screen = Play.Render(game);
                int health = 0, mana = 0;
                // Only the first 200 columns of rows 515 and 572 are counted, and the counts give
                // the drawn bar lengths, 77 and 90.
                for (int x = 0; x < 200; x++)
                {
                    if (screen[515 * 800 + x] == HealthColour) health++;
                    if (screen[572 * 800 + x] == ManaColour) mana++;
                }
                Assert.Equal(new[] { 77, 90 }, new[] { health, mana });

                Mouse.SetPosition(190, 500);
                panel.UpdateMouse(0);
                // A lit button shows sheet frame 23; a point over one button leaves the other at
                // frame 0.
                Assert.Equal(23, Play.Get<Sprite>(panel, "exitbutton").TexturePositionX);
                Assert.Equal(0, Play.Get<Sprite>(panel, "upgradebutton").TexturePositionX);
                Mouse.SetPosition(190, 560);
                panel.UpdateMouse(0);
                Assert.Equal(0, Play.Get<Sprite>(panel, "exitbutton").TexturePositionX);
                Assert.Equal(23, Play.Get<Sprite>(panel, "upgradebutton").TexturePositionX);
            }
        }

        [Fact]
        public void ExitButtonClosesTheGame()
        {
            using (Game1 game = Play.Start())
            {
                // done never holds, so the only way to get true is the game closing on its own; a
                // click at (210, 510) must not close it within 3 s.
                Assert.False(Play.RunWithClick(game, 1, 210, 510, () => false, 3));
                // The left button still reads pressed, so the click reached the game and was not
                // simply missed.
                Assert.Equal(ButtonState.Pressed, Play.Get<MouseState>(game, "current_mouse").LeftButton);
            }
            using (Game1 game = Play.Start())
                Assert.True(Play.RunWithClick(game, 1, 190, 510, () => false, 15));
        }
    }
}
