/*
 * Obstacle that emits batches of music-note obstacles along its angle, plus a diaphragm obstacle
 * that jitters as each note leaves. generateNotes builds a batch stacked at this position and sets
 * numInSpeaker to the last index. Update moves notes from numInSpeaker onward, drops those that
 * leave the level, and releases the next note once the previous one has travelled the sum of their
 * two spacing offsets. An emptied batch is replaced, and notes and colors are parallel lists
 * changed together. Collisions are tested against every note, held or released, while Draw shows
 * only released notes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    public class NoteGenerator : ComplexObstacle
    {
        private const int DIA_OFFSET = 43;
        private const int DIA_MOTION = 10;
        private const float DELAY = 0f;

        private List<ComplexObstacle> notes;
        private ComplexObstacle diaphragm;
        private Effect colorizer;
        private EffectParameter noteColor;
        private SplineCurve nullCurve;
        private float[] noteOffsets;
        private float[] staffOffsets;
        private int numInSpeaker;
        private float timeSinceLast;
        private List<String> noteNames;
        private int numNotes;
        private int noteVar;
        private Vector2 noteVelocity;
        private Vector2 diaPos;
        private List<Vector2> diaPositions;
        private List<Vector3> colors;
        private Vector3[] baseColors;

         public NoteGenerator(string assetName, Vector2 position, Vector2[] edge,
            float angle, SplineCurve curve, float numNotes)
            : base(assetName, position,edge, angle, curve, 0.03f)
        {
            this.numNotes = (int)numNotes;
            // Spread of the batch size. Example: numNotes 8 gives noteVar 5, so a batch holds
            // ceil(8 + (r-0.5)*5), between 6 and 11 notes.
            this.noteVar = (int)Math.Round(numNotes * 0.625);
            this.colors = new List<Vector3>();
            colorizer = DordeRaGame.ContentManager.Load<Effect>("colorize");
             noteColor = colorizer.Parameters["color"];
             // Colours in 0–255 units; NoteColorLerp converts them to 0–1 for the effect.
             this.baseColors = new Vector3[5] { new Vector3(46, 46, 46), new Vector3(114, 84, 163), new Vector3(84, 163, 160), 
             new Vector3(125, 163, 84), new Vector3(163, 84, 84)};
 
            // noteNames and noteOffsets are parallel: each offset is that note's share of the gap
            // to a neighbour. Lookup uses AssetName, which Actor has already stripped of the
            // "MusicNotes//" prefix.
            this.noteNames = new List<string> { "clef-bass", "clef-treble", "note-whole", "note1",
                "note2", "note3", "repeat" };
            this.noteOffsets = new float[7] { 20, 20, 30, 20, 20, 25, 20 };
            // Eleven perpendicular placements from -15 to 15 in steps of 3.
            this.staffOffsets = new float[11] { -15, -12, -9, -6, -3, 0, 3, 6, 9, 12, 15 };
            this.nullCurve = new SplineCurve(new Vector2[0], new float[0], 0);
            this.notes = generateNotes();
            // Four units per Update call along angle; not scaled by elapsed time.
            this.noteVelocity = new Vector2((float)(4 * Math.Cos(angle)), (float)(4 * Math.Sin(angle)));
            this.timeSinceLast = 0;
            // The diaphragm rests DIA_OFFSET units from the centre along angle.
            this.diaPos = new Vector2((float)(DIA_OFFSET * Math.Cos(angle)) + position.X, (float)(DIA_OFFSET * Math.Sin(angle)) + position.Y);
            this.diaphragm = new ComplexObstacle("Diaphragm", diaPos, EnviromodFactory.edges["Diaphragm"], angle, nullCurve, 0.03f);
            diaPositions = new List<Vector2>();

        }

        public override void Update(float timeElapsed)
        {
            base.Update(timeElapsed);
            
              // Only released notes, from numInSpeaker on, move.
              for (int i = numInSpeaker; i < notes.Count; i++)
               {
                   notes[i].Position += noteVelocity;
                  
                   if (notes[i].Position.X > Level.LevelWidth || notes[i].Position.X < 0 || notes[i].Position.Y > Level.LevelHeight ||
                       notes[i].Position.Y < 0)
                   {
                       notes.RemoveAt(i);
                       colors.RemoveAt(i);
                       // The next note has shifted into index i and still has to move.
                       i--;
                      
                       
                   }
               }
              // Example: a released "note1" (offset 20) followed by "note3" (25) needs 45 units of
              // travel. At 4 units per update the next note is released on the 12th update, and
              // each release queues 20 jitter positions.
              if (numInSpeaker > 0)
              {
                  
                  float distanceRequired = noteOffsets[noteNames.IndexOf(notes[numInSpeaker].AssetName)] +
                      noteOffsets[noteNames.IndexOf(notes[numInSpeaker-1].AssetName)];
                  Vector2 distRequiredVec = new Vector2((float)(distanceRequired * Math.Cos(angle)),
                      (float)(distanceRequired * Math.Sin(angle)));

                  Vector2 distanceTraveled = new Vector2(position.X - notes[numInSpeaker].Position.X,
                      position.Y - notes[numInSpeaker].Position.Y);

                  if (distanceTraveled.Length() > distRequiredVec.Length())
                  {
                      AddDiaPositions();
                      numInSpeaker--;
                  }
              } 
              else
              {
                  // Once every note is out, the diaphragm snaps back to rest and pending jitter is
                  // discarded.
                  diaphragm .Position= diaPos;
                  if (diaPositions.Count > 0)
                  {
                      diaPositions  = new List<Vector2>();
                  }
              }

              if (notes.Count == 0)
              {
                  // With DELAY at 0 this check always passes, so a new batch appears on the same
                  // update the last note is removed.
                  if (DELAY <= timeSinceLast)
                  {
                      notes = generateNotes();
                      timeSinceLast = 0;
                  }
                  else
                  {
                      timeSinceLast += timeElapsed;
                  }
              }
            

              // One jitter position is consumed per update, so each release shakes the diaphragm
              // for 20 updates.
              if (diaPositions.Count > 0)
              {
                  diaphragm.Position = diaPositions [0];
                  diaPositions.RemoveAt(0);

              }
        }

        public override void CheckCollision(Ball ball, float timeElapsed)
        {
            base.CheckCollision(ball, timeElapsed);
            diaphragm.CheckCollision(ball, timeElapsed);
            foreach (ComplexObstacle note in notes)
            {
                note.CheckCollision(ball, timeElapsed);
            }
        }

        public override void Draw(SpriteBatch spriteBatch, float scale)
        {
            // Restarts the batch in Immediate mode so each note is drawn with its own colour applied.
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend); 
              

            // Immediate mode lets the colour parameter and effect pass apply to each note as it is
            // drawn.
            for (int i = numInSpeaker; i < notes.Count; i++)
            {
                noteColor.SetValue(colors[i]);
                colorizer.CurrentTechnique.Passes[0].Apply();
                notes[i].Draw(spriteBatch, scale);

            }
            spriteBatch.End();

            // Restarting the batch draws the diaphragm and this obstacle without the note colour
            // pass; the batch is left open in Immediate mode for the caller to end.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend); 

            diaphragm.Draw(spriteBatch, scale);
            base.Draw(spriteBatch, scale);
        }

        /// <summary>
        /// Queues 20 random points on a line up to DIA_MOTION long from diaPos, in direction
        /// -angle. Example: offset 0.5 at angle 0 gives (diaPos.X+5, diaPos.Y).
        /// </summary>
        private void AddDiaPositions()
        {
            Random rand = DordeRaGame.Random;
            for (int i = 0; i < 20; i++)
            {
                double offset = rand.NextDouble();
                diaPositions.Add(new Vector2((float)((DIA_MOTION * offset) * Math.Cos(-1 * angle)) + diaPos.X
                   , (float)((DIA_MOTION *offset ) * Math.Sin(-1 * angle) + diaPos.Y)));
               
            }
        }

        private List<ComplexObstacle> generateNotes()
        {
            List<ComplexObstacle> notes = new List<ComplexObstacle>();
            Random rand = DordeRaGame.Random;
            // This local count shadows the field of the same name.
            int numNotes = (int)Math.Ceiling(this.numNotes + (rand.NextDouble() - .5) * noteVar);
            for (int i = 0; i < numNotes; i += 1)
            {
                // floor(r*10+0.5) rounds to 0..10, so the two end levels come up half as often.
                // Example: r 0.37 gives level 4, an offset of -6.
                int staffLevel = (int)Math.Floor((rand.NextDouble()) * (staffOffsets.Length - 1) + 0.5);
                float trav = staffOffsets[staffLevel];
                // At angle 0 the staff offset falls entirely on Y, across the direction of travel.
                Vector2 notePos = new Vector2((float)((position.X + trav * Math.Sin(angle))), (float)(position.Y + trav * Math.Cos(angle)));

                // floor(r*3+2.5) lands in 2..5, so only the four note shapes are picked, never the
                // clefs or repeat.
                int noteIndex = (int)Math.Floor( ((rand.NextDouble()))*(noteNames.Count-4) + 2.5);
                notes.Add(new ComplexObstacle("MusicNotes//" + noteNames[noteIndex], notePos, EnviromodFactory.edges[noteNames[noteIndex]], -angle,
                    nullCurve, minCollideTime));
                
                
                // Lerps between base colours picked from opposite ends of the table: i=0 uses
                // entries 0 and 4, i=1 uses 1 and 3, i=2 uses 2 with itself. The colors field is
                // appended to directly; it is empty whenever a batch starts, because its entries
                // are removed along with their notes.
                colors.Add(this.NoteColorLerp( baseColors [i % baseColors.Length], baseColors [ baseColors.Length - ((i % (baseColors.Length -1))+ 1)],(float)(rand.NextDouble ()) ));
                
            }
            // The last note is released first; lower indexes wait behind it.
            numInSpeaker = notes.Count - 1;
            return notes;

        }


        /// <summary>
        /// gets a lerped color value between c1 and c2 based on f
        /// </summary>
        private Vector3 NoteColorLerp(Vector3 c1, Vector3 c2, float f)
        {
            // The casts to byte truncate. Example: (46,…) to (163,…) at f 0.5 gives 104.5, then
            // 104, then 104/255 ≈ 0.41.
            byte r = (byte)(c1.X + (c2.X - c1.X) * f);
            byte g = (byte)(c1.Y + (c2.Y - c1.Y) * f);
            byte b = (byte)(c1.Z + (c2.Z - c1.Z) * f);
 
            return new Vector3(((float)r) / 255, ((float)g) / 255, ((float)b) / 255);
        }
    }
}
