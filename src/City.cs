/*
 * Builds a fixed town scene at construction: two overlapping background tiles, twenty building
 * sprites each paired by index with a footprint sprite, five citizens with lists of Task
 * destinations, and two soldiers. Update takes a scroll offset and adds it to every background,
 * building, footprint, citizen and soldier, so the whole scene moves as one. Draw renders only the
 * background tiles; buildings, footprints and characters stay reachable through the public arrays.
 * The constructor fills every array slot, and Update touches each one, so an empty slot would
 * throw there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Nightmare
{
    class City
    {
        public Citizen[] Citizens;

        public Sprite[] Background;
        /// <summary>
        /// Parallel to Footprints: index i of both arrays describes the same structure, and Update
        /// walks Footprints using this array's length, so the two must stay the same size.
        /// </summary>
        public Sprite[] BuildingSprites;
        public Sprite[] Footprints;

        public Soldier[] Soldiers;


        public City(GraphicsDevice theDevice, ContentManager theLoader)
        {
            // These sizes match exactly the number of entries assigned below; growing an array
            // without filling its new slots leaves nulls that Update would dereference.
            Citizens = new Citizen[5];
            Background = new Sprite[2];
            BuildingSprites = new Sprite[20];
            Footprints = new Sprite[20];
            Soldiers = new Soldier[2];

            //Background Textures
            Background[0] = new Sprite(new Rectangle(-75, 150, 1000, 500), new Rectangle(0, 0, 1000, 500), theLoader.Load<Texture2D>("block"));
            // Both tiles are 1000 wide and start 173 apart (-75 and 98), so they overlap across
            // most of their width.
            Background[1] = new Sprite(new Rectangle(98, 150, 1000, 500), new Rectangle(0, 0, 1000, 500), theLoader.Load<Texture2D>("block"));

            //Building Textures - FootPrints

            Footprints[0] = new Sprite(new Rectangle(-50 , 100, 200, 180), new Rectangle(0, 0, 200, 180), theLoader.Load<Texture2D>("house1_footprint"));
            // Each building uses the same rectangle and texture region size as its footprint, so
            // both sprites cover the same ground.
            BuildingSprites[0] = new Sprite(new Rectangle(-50, 100, 200, 180), new Rectangle(0, 0, 200, 180), theLoader.Load<Texture2D>("house1"));
            Footprints[1] = new Sprite(new Rectangle(250, 100, 85, 150), new Rectangle(0, 0, 85, 150), theLoader.Load<Texture2D>("lamp_footprint"));
            BuildingSprites[1] = new Sprite(new Rectangle(250, 100, 85, 150), new Rectangle(0, 0, 85, 150), theLoader.Load<Texture2D>("lamp"));
            Footprints[2] = new Sprite(new Rectangle(-300, -125, 256, 257), new Rectangle(0,0,256,257), theLoader.Load<Texture2D>("house2footprint"));
            BuildingSprites[2] = new Sprite(new Rectangle(-300, -125, 256, 257), new Rectangle(0, 0, 256, 257), theLoader.Load<Texture2D>("house2"));
            Footprints[3] = new Sprite(new Rectangle(-70,-80,200,180), new Rectangle(0,0,200,180), theLoader.Load<Texture2D>("house3_footprint"));
            BuildingSprites[3] = new Sprite(new Rectangle(-70, -80, 200, 180), new Rectangle(0, 0, 200, 180), theLoader.Load<Texture2D>("house3"));
            Footprints[4] = new Sprite(new Rectangle(150,-300,237,397), new Rectangle(0,0,237,397), theLoader.Load<Texture2D>("church_footprint"));
            BuildingSprites[4] = new Sprite(new Rectangle(150, -300, 237, 397), new Rectangle(0, 0, 237, 397), theLoader.Load<Texture2D>("church"));
            Footprints[5] = new Sprite(new Rectangle(350,100,256,257), new Rectangle(0,0,256,257), theLoader.Load<Texture2D>("house5_footprint"));
            BuildingSprites[5] = new Sprite(new Rectangle(350, 100, 256, 257), new Rectangle(0, 0, 256, 257), theLoader.Load<Texture2D>("house5"));
            Footprints[6] = new Sprite(new Rectangle(550, 100, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("park_footprint"));
            BuildingSprites[6] = new Sprite(new Rectangle(550, 100, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("park"));
            Footprints[7] = new Sprite(new Rectangle(-510 , 90, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("graveyard_footprint"));
            // The graveyard picture is 475x329 while its footprint stays 430x274, both anchored at
            // the same top-left corner, so the picture extends past the footprint to the right and
            // bottom; entries 13 and 17 repeat this pattern.
            BuildingSprites[7] = new Sprite(new Rectangle(-510, 90, 475, 329), new Rectangle(0, 0, 475, 329), theLoader.Load<Texture2D>("graveyard"));
            Footprints[8] = new Sprite(new Rectangle(400, -175, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("park3_footprint"));
            BuildingSprites[8] = new Sprite(new Rectangle(400, -175, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("park3"));




            Footprints[9] = new Sprite(new Rectangle(-700, -150, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("park2_footprint"));
            BuildingSprites[9] = new Sprite(new Rectangle(-700, -150, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("park2"));
        
            // Repeated buildings such as this second church load their texture names again;
            // ContentManager returns its cached asset for a name it has already loaded.
            Footprints[10] = new Sprite(new Rectangle(975, -100, 237, 397), new Rectangle(0, 0, 237, 397), theLoader.Load<Texture2D>("church_footprint"));
            BuildingSprites[10] = new Sprite(new Rectangle(975, -100, 237, 397), new Rectangle(0, 0, 237, 397), theLoader.Load<Texture2D>("church"));
            Footprints[11] = new Sprite(new Rectangle(-900, -150, 256, 257), new Rectangle(0, 0, 256, 257), theLoader.Load<Texture2D>("house4footprint"));
            BuildingSprites[11] = new Sprite(new Rectangle(-900, -150, 256, 257), new Rectangle(0, 0, 256, 257), theLoader.Load<Texture2D>("house4"));
            Footprints[12] = new Sprite(new Rectangle(-700,150,256,257), new Rectangle(0,0,256,257), theLoader.Load<Texture2D>("house6_footprint"));
            BuildingSprites[12] = new Sprite(new Rectangle(-700, 150, 256, 257), new Rectangle(0, 0, 256, 257), theLoader.Load<Texture2D>("house6"));
            Footprints[13] = new Sprite(new Rectangle(1100, 90, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("graveyard_footprint"));
            BuildingSprites[13] = new Sprite(new Rectangle(1100, 90, 475, 329), new Rectangle(0, 0, 475, 329), theLoader.Load<Texture2D>("graveyard"));
            Footprints[14] = new Sprite(new Rectangle(-100, 250, 256, 257), new Rectangle(0, 0, 256, 257), theLoader.Load<Texture2D>("house2footprint"));
            BuildingSprites[14] = new Sprite(new Rectangle(-100, 250, 256, 257), new Rectangle(0, 0, 256, 257), theLoader.Load<Texture2D>("house2"));
            Footprints[15] = new Sprite(new Rectangle(150,300,200,180), new Rectangle(0,0,200,180), theLoader.Load<Texture2D>("house1_footprint"));
            BuildingSprites[15] = new Sprite(new Rectangle(150, 300, 200, 180), new Rectangle(0, 0, 200, 180), theLoader.Load<Texture2D>("house1"));
            Footprints[16] = new Sprite(new Rectangle(-950, 0, 237, 397), new Rectangle(0, 0, 237, 397), theLoader.Load<Texture2D>("church2_footprint"));
            BuildingSprites[16] = new Sprite(new Rectangle(-950, 0, 237, 397), new Rectangle(0, 0, 237, 397), theLoader.Load<Texture2D>("church2"));
            Footprints[17] = new Sprite(new Rectangle(-1400, 80, 430, 274), new Rectangle(0, 0, 430, 274), theLoader.Load<Texture2D>("graveyard2_footprint"));
            BuildingSprites[17] = new Sprite(new Rectangle(-1400, 80, 475, 329), new Rectangle(0, 0, 475, 329), theLoader.Load<Texture2D>("graveyard2"));
            Footprints[18] = new Sprite(new Rectangle(-950, 275, 85, 150), new Rectangle(0, 0, 85, 150), theLoader.Load<Texture2D>("lamp_footprint"));
            BuildingSprites[18] = new Sprite(new Rectangle(-950, 275, 85, 150), new Rectangle(0, 0, 85, 150), theLoader.Load<Texture2D>("lamp"));
            Footprints[19] = new Sprite(new Rectangle(-150, 300, 85, 150), new Rectangle(0, 0, 85, 150), theLoader.Load<Texture2D>("lamp_footprint"));
            BuildingSprites[19] = new Sprite(new Rectangle(-150, 300, 85, 150), new Rectangle(0, 0, 85, 150), theLoader.Load<Texture2D>("lamp"));

            //Characters

            Citizens[0] = new Citizen(theDevice, theLoader, false, 450, 101, new Task[] {new Task(300,100), new Task(900,101), new Task(900,-100), new Task(900,100)});
            // Each citizen gets a starting point followed by an array of Task destinations; this
            // list ends back at the starting point (-500,-25).
            Citizens[1] = new Citizen(theDevice, theLoader, false, -500, -25, new Task[] { new Task(-570, 300), new Task(-500,-25)});
            Citizens[2] = new Citizen(theDevice, theLoader, false, 800, 151, new Task[] { new Task(300,150), new Task(900,151), new Task(900,-150), new Task(900,150)});
            // Citizens 3 and 4 get a single Task at their own starting point, so their only
            // destination is where they already stand.
            Citizens[3] = new Citizen(theDevice, theLoader, false, 100, -100, new Task[] { new Task(100,-100)});
            Citizens[4] = new Citizen(theDevice, theLoader, false, 300, 300, new Task[] { new Task(300, 300) });
            // Soldiers are placed by top-left corner; the second starts at y 2000, far below every
            // other placed object.
            Soldiers[0] = new Soldier(theDevice, theLoader, 60, 60);
            Soldiers[1] = new Soldier(theDevice, theLoader, 60, 2000);
        }

        /// <summary>
        /// x and y are a per-call offset, not absolute coordinates: each call adds them to the
        /// current positions. For example, a sprite whose Position is (250,100) becomes (255,97)
        /// after Update(5,-3), and a second Update(5,-3) moves it to (260,94).
        /// </summary>
        public void Update(int x, int y)
        {
            //loops through background images and shifts them to match the world
            for (int i = 0; i < Background.Length; i++)
                Background[i].Position = new Vector2(Background[i].Position.X + x, Background[i].Position.Y + y);

            //grabs building images and sets their position to match the world
            for (int i = 0; i < BuildingSprites.Length; i++)
            {
                // Footprints is indexed with the BuildingSprites loop bound, which relies on both
                // arrays holding twenty entries.
                BuildingSprites[i].Position = new Vector2(BuildingSprites[i].Position.X + x, BuildingSprites[i].Position.Y + y);
                Footprints[i].Position = new Vector2(Footprints[i].Position.X + x, Footprints[i].Position.Y + y);
            }

            // Characters are shifted through their own Move methods; Soldier.Move shifts both its
            // body and footprint sprites by the same offset.
            for (int i = 0; i < Citizens.Length; i++)
                Citizens[i].Move(x, y);
            for (int i = 0; i < Soldiers.Length; i++)
                Soldiers[i].Move(x, y);
        }

        protected void UpdateMouse()
        {

        }

        public void Draw(SpriteBatch theSpriteBatch)
        {
            for (int i = 0; i < Background.Length; i++)
            {
                // Only the background tiles are drawn here, untinted, from each sprite's Source
                // region into its Destination rectangle.
                theSpriteBatch.Draw(Background[i].Texture, Background[i].Destination, Background[i].Source, Color.White);
            }
        }
    }
}
