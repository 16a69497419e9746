/*
 * Turns level content records into game objects: firing enviromods, and obstacles of several kinds
 * that can each carry a motion path parsed from a compact text format into a SplineCurve.
 * makeCurve picks one of five parsers from the first character of that text. Each parser finds a
 * field by searching for its key letter, skips the letter and the following character, and reads
 * up to the next ';'; the final speed field runs to the end of the string. Collision outlines are
 * traced from texture alpha by makeEdge and cached by asset name in the shared static edges
 * dictionary. Note obstacles read that cache without building it, so PopulateNoteEdges must run
 * before any "Note" content is processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections;

namespace DordeRa
{
    public static class EnviromodFactory
    {
        /**
         * Builds a FiringEnviromod out of a FiringEnviromodContent.
         */
        public static FiringEnviromod ProcessFiringEnviromod(FiringEnviromodContent fec)
        {
            ShaderManager.AddWrappedSampleTexture(fec.cueName);
            Enviromod.EnvModColor color = Enviromod.EnvModColor.None;
            // The colour string is matched exactly and case-sensitively, so a value such as
            // "green" or "Purple" leaves the colour as None; a null colour makes Equals throw a
            // NullReferenceException.
            if (fec.color.Equals("Green")) color = Enviromod.EnvModColor.Green;
            else if (fec.color.Equals("Red")) color = Enviromod.EnvModColor.Red;
            else if (fec.color.Equals("Yellow")) color = Enviromod.EnvModColor.Yellow;
            else if (fec.color.Equals("Blue")) color = Enviromod.EnvModColor.Blue;
            else if (fec.color.Equals("Orange")) color = Enviromod.EnvModColor.Orange;
            SplineCurve animationCurve = makeCurve(fec.motionData);
            // Every firing enviromod built here is an EnviromodSpring. It receives the parsed
            // colour and motion curve together with the content fields, in constructor order.
            return new EnviromodSpring(fec.restTexture, fec.stalledTexture, fec.hasBallAnim, fec.firingAnim,
                fec.stallAnim, fec.cueName, fec.position, color, fec.cannonPower, fec.initAngle, fec.finalAngle,
                fec.rotRate,fec.rotType,animationCurve,fec.collideTime);
        }

        /**
         * Builds an Obstacle out of an ObstacleContent.
         */
        public static Obstacle ProcessObstacle(ObstacleContent obstacleCont)
        {
            // The curve is parsed for every obstacle type, even Terrain, which ignores it and gets
            // an empty curve and angle 0 instead.
            SplineCurve animationCurve = makeCurve(obstacleCont.motionData);

            // Type names are compared exactly. Any unmatched type falls through to the generic
            // ComplexObstacle branches below.
            if (obstacleCont.type.Equals("Terrain")) {
                return new TerrainObstacle(obstacleCont.assetName, obstacleCont.position, 0f,
                    new SplineCurve(new Vector2[0], new float[0], 0f), obstacleCont.collideTime);
            }
            else if (obstacleCont.type.Equals("Peg"))
            {
                // Pegs always start at angle 0, whatever obstacleCont.angle holds.
                return new PegObstacle(obstacleCont.assetName, obstacleCont.position, 0/*angle*/, animationCurve,obstacleCont.collideTime);
            }
            else if (obstacleCont.type.Equals("Grav"))
            {
                return new PointGravity(obstacleCont.assetName, obstacleCont.position, obstacleCont.angle,animationCurve,obstacleCont.collideTime);
            }
            else if (obstacleCont.type.Equals("Note"))
            {
                // The cache is indexed directly, so if PopulateNoteEdges has not stored an outline
                // under exactly this asset name, a KeyNotFoundException is thrown.
                return new NoteGenerator(obstacleCont.assetName, obstacleCont.position, edges[obstacleCont.assetName], obstacleCont.angle, animationCurve, obstacleCont.collideTime);
            }

            else if (edges.ContainsKey(obstacleCont.assetName))
            {//need to be clear that always parse before building enviromod
                // An asset already traced reuses its cached outline, so each texture is traced at
                // most once.
                return new ComplexObstacle(obstacleCont.assetName, obstacleCont.position, edges[obstacleCont.assetName], obstacleCont.angle, animationCurve, obstacleCont.collideTime);
            }
            else
            {
                // The obstacle is built before its edge because makeEdge reads the obstacle's
                // texture and pixel data. makeEdge also caches the outline under assetName, so
                // later obstacles with the same asset take the branch above.
                ComplexObstacle ret = new ComplexObstacle(obstacleCont.assetName, obstacleCont.position, obstacleCont.angle,animationCurve,obstacleCont.collideTime);
                ret.Edge = makeEdge(obstacleCont.assetName, ret);
                return ret;
            }
        }

        /// <summary>
        /// Null or empty data maps to '\0', and so does any unrecognised first character; both
        /// produce the empty default curve with no vertices and a rate of 0.
        /// </summary>
        public static SplineCurve makeCurve(string data)
        {
            char c = string.IsNullOrEmpty(data) ? '\0' : data[0];
            SplineCurve ret;
            switch (c)
            {
                case 'c': 
                    ret = makeCircle(data);
                    break;
                case 'o':
                    ret = makeOval(data);
                    break;
                case 'l':
                    ret = makeLine(data);
                    break;
                case 'g':
                    ret = makeGeneral(data);
                    break;
                case '8':
                    ret = makeFig8(data);
                    break;
                default://empty
                    ret = new SplineCurve(new Vector2[0], new float[0], 0);
                    break;
            }
            return ret;
        }


        private static SplineCurve makeCircle(string data)
        {
            float radius;
            float rate;
            // IndexOf finds the first 'r' anywhere in the string. For example, with "cr:10;s:2"
            // the search gives 'r' at 1, the start at 3 and ';' at 5, so the radius is "10"; 's'
            // is at 6, so the rate is the rest of the string from index 8, "2".
            int startIndex = data.IndexOf('r') + 2;//+2 to slide past the ':'
            int length = data.IndexOf(';', startIndex) - startIndex;
            string subString = data.Substring(startIndex, length);
            radius = float.Parse(subString);

            startIndex = data.IndexOf('s') + 2;
            length = data.Length - startIndex;
            subString = data.Substring(startIndex, length);
            // float.Parse throws FormatException on malformed text and follows the current
            // culture's number format.
            rate = float.Parse(subString);

            Vector2[] vers;
            float[] param;
            // A zero rate gives a sign of 0 and takes the else branch. A negative rate swaps the
            // signs of the two parameters and passes the magnitude, so SplineCurve always receives
            // a non-negative rate and the sign lives only in the parameter order.
            if (Math.Sign(rate) > 0)
            {
                // The vertices sit at twice the radius on the x axis. A radius of 10 gives (20,0)
                // and (-20,0) with parameters 10 and -10.
                vers = new Vector2[] { new Vector2(radius * 2, 0), new Vector2(radius * -2, 0) };
                param = new float[] { radius, -radius };
                return new SplineCurve(vers, param, rate);
            }
            else
            {
                vers = new Vector2[] { new Vector2(radius * 2, 0), new Vector2(radius * -2, 0) };
                param = new float[] { -radius, radius };
                return new SplineCurve(vers, param, Math.Abs(rate));
            }
            
        }
        private static SplineCurve makeOval(string data)
        {
            Vector2 majMin;
            float longAxis;
            float rate;

            int startIndex = data.IndexOf('a') + 2;
            int length = data.IndexOf(';', startIndex) - startIndex;
            string subString = data.Substring(startIndex, length);
            // The "a" field holds "x,y" and is split at its first comma, so "oa:4,2;b:6;s:1"
            // yields (4,2), a long axis of 6 and a rate of 1. The vertices are then (4,2) and
            // (-4,-2), with parameters 3 and -3.
            majMin = new Vector2(float.Parse(subString.Substring(0, subString.IndexOf(','))), float.Parse(subString.Substring(subString.IndexOf(',') + 1)));

            startIndex = data.IndexOf('b') + 2;
            length = length = data.IndexOf(';', startIndex) - startIndex;
            subString = data.Substring(startIndex, length);
            longAxis = float.Parse(subString);

            startIndex = data.IndexOf('s') + 2;
            length = data.Length - startIndex;
            subString = data.Substring(startIndex, length);
            rate = float.Parse(subString);

            Vector2[] vers;
            float[] param;
            if (Math.Sign(rate) > 0)
            {
                vers = new Vector2[] { majMin, Vector2.Negate(majMin) };
                param = new float[] { longAxis / 2, -longAxis / 2 };
                return new SplineCurve(vers, param, rate);
            }
            else
            {
                vers = new Vector2[] { majMin, Vector2.Negate(majMin) };
                param = new float[] { -longAxis / 2, longAxis / 2 };
                return new SplineCurve(vers, param, Math.Abs(rate));
            }
            
        }
        /// <summary>
        /// Unlike the circle and oval, both parameters are zero and only the magnitude of the speed
        /// is kept, so the sign of the speed has no effect. For example, "la:5,0;s:-3" gives the
        /// vertices (5,0) and (-5,0) with a rate of 3.
        /// </summary>
        private static SplineCurve makeLine(string data)
        {
            Vector2 dist;
            float rate;

            int startIndex = data.IndexOf('a') + 2;
            int length = data.IndexOf(';', startIndex) - startIndex;
            string subString = data.Substring(startIndex, length);
            dist = new Vector2(float.Parse(subString.Substring(0, subString.IndexOf(','))), float.Parse(subString.Substring(subString.IndexOf(',') + 1)));
            startIndex = data.IndexOf('s') + 2;
            length = data.Length - startIndex;
            subString = data.Substring(startIndex, length);
            rate = float.Parse(subString);

            Vector2[] vers = new Vector2[] { dist, Vector2.Negate(dist) };
            float[] param = new float[] { 0f, 0f};
            return new SplineCurve(vers, param, Math.Abs(rate));
            
        }
        private static SplineCurve makeGeneral(string data)
        {
            int startIndex = data.IndexOf('a') + 2;
            int length = data.IndexOf(';', startIndex) - startIndex;
            string subString = data.Substring(startIndex, length);

            // Vertices are "x,y" pairs separated by '|', and the "b" field is a comma-separated
            // parameter list. The lengths of the two lists are not compared here. For example,
            // "ga:1,2|3,4;b:0.5,1;s:2" gives two vertices, the parameters 0.5 and 1, and a rate of
            // 2.
            string[] subVertices = subString.Split('|');
            Vector2[] paramVers = new Vector2[subVertices.Length];
            for (int i = 0; i < paramVers.Length; i++)
            {
                paramVers[i] = new Vector2(float.Parse(subVertices[i].Substring(0, subVertices[i].IndexOf(','))),
                    float.Parse(subVertices[i].Substring(subVertices[i].IndexOf(',') + 1)));
            }

            startIndex = data.IndexOf('b') + 2;
            length = data.IndexOf(';', startIndex) - startIndex;
            string subParam = data.Substring(startIndex, length);

            string[] subParams = subParam.Split(',');
            float[] paramParam = new float[subParams.Length];
            for (int i = 0; i < paramParam.Length; i++)
            {
                paramParam[i] = float.Parse(subParams[i]);
            }

            startIndex = data.IndexOf('s') + 2;
            length = data.Length - startIndex;
            float rate = float.Parse(data.Substring(startIndex, length));

            return new SplineCurve(paramVers, paramParam, Math.Abs(rate));
            
        }

        private static SplineCurve makeFig8(string data)
        {
            Vector2[] vers = new Vector2[2];
            float[] par = new float[2];
            float rate;

            // The figure eight reads two vectors from the fields "a" and "c" and two scalars from
            // "b" and "d". Each field is found by the first occurrence of its letter anywhere in
            // the string.
            int startIndex = data.IndexOf('a') + 2;
            int length = data.IndexOf(';', startIndex) - startIndex;
            string subString = data.Substring(startIndex, length);
            vers[0] = new Vector2(float.Parse(subString.Substring(0, subString.IndexOf(','))), float.Parse(subString.Substring(subString.IndexOf(',') + 1)));
            
            startIndex = data.IndexOf('b') + 2;
            length = length = data.IndexOf(';', startIndex) - startIndex;
            subString = data.Substring(startIndex, length);
            par[0] = float.Parse(subString);
            
            startIndex = data.IndexOf('c') + 2;
            length = data.IndexOf(';', startIndex) - startIndex;
            subString = data.Substring(startIndex, length);
            vers[1] = new Vector2(float.Parse(subString.Substring(0, subString.IndexOf(','))), float.Parse(subString.Substring(subString.IndexOf(',') + 1)));

            startIndex = data.IndexOf('d') + 2;
            length = length = data.IndexOf(';', startIndex) - startIndex;
            subString = data.Substring(startIndex, length);
            par[1] = float.Parse(subString);
            
            startIndex = data.IndexOf('s') + 2;
            length = data.Length - startIndex;
            subString = data.Substring(startIndex, length);
            rate = float.Parse(subString);

            Vector2[] paramVers;
            float[] paramParam;
            if (Math.Sign(rate) > 0)
            {
                // The four vertices are v0, v1, -v1 and -v0, with halved scalars of alternating
                // sign. For example, "8a:2,1;b:4;c:1,3;d:6;s:1" gives (2,1), (1,3), (-1,-3) and
                // (-2,-1) with the parameters 2, -3, 3 and -2. A non-positive rate flips every
                // parameter sign.
                paramVers = new Vector2[4] { vers[0], vers[1], Vector2.Negate(vers[1]), Vector2.Negate(vers[0]) };
                paramParam = new float[4] { par[0] / 2, -par[1] / 2, par[1] / 2, -par[0] / 2 };
                return new SplineCurve(paramVers, paramParam, rate);
            }
            else
            {
                paramVers = new Vector2[4] { vers[0], vers[1], Vector2.Negate(vers[1]), Vector2.Negate(vers[0]) };
                paramParam = new float[4] { -par[0] / 2, par[1] / 2 , -par[1] / 2, par[0] / 2};
                return new SplineCurve(paramVers, paramParam, Math.Abs(rate));
            }
        }

        /**
         * This method MUST be run before building Notes!
         * It ensures the existence of the edges used by the Note obstacles.
         */
        public static void PopulateNoteEdges()
        {
            // These obstacles are built only so makeEdge can read their textures, so they get a
            // degenerate curve, the origin and a zero time.
            SplineCurve degenerateCurve = new SplineCurve(new Vector2[0], new float[0], 0f);
            string[] notes = {"clef-bass",
                                "clef-treble",
                                "note-whole",
                                "note1",
                                "note2",
                                "note3",
                                "repeat"};
            // Only the first name is checked. Once "clef-bass" is cached the whole batch is
            // skipped, which keeps repeat calls from re-adding keys, since edges.Add would throw
            // on a duplicate.
            if (!edges.ContainsKey(notes[0]))
            {
                for (int i = 0; i < notes.Length; i++)
                {
                    // The texture loads from the "MusicNotes//" path, but the outline is cached
                    // under the bare name, so Note content must use the bare name as its asset
                    // name.
                    makeEdge(notes[i], new ComplexObstacle("MusicNotes//" + notes[i], new Vector2(0, 0), 0, degenerateCurve, 0));
                }
                makeEdge("Speaker", new ComplexObstacle("Speaker", new Vector2(0, 0), 0, degenerateCurve, 0));
                makeEdge("Diaphragm", new ComplexObstacle("Diaphragm", new Vector2(0, 0), 0, degenerateCurve, 0));
            }
        }

        /**
         * Responsible for building a complex polygon out of a ComplexObstacle's texture
         */
        private static Vector2[] makeEdge(string assetName, ComplexObstacle tmpObs)
        {
            Texture2D tex = tmpObs.Texture;
            Color[] arr = tmpObs.TexData;
            // One BitArray per column; the pixel data is row-major, so pixel (x, y) is at index x
            // + y * width.
            BitArray[] points = new BitArray[tex.Width];
            List<Vector2> ret = new List<Vector2>();

            
            //Each will eventually represent the collision pixel array
            //First section finds every pixel with even a little bit of opacity						

            #region Pixel Stuff
            for (int i = 0; i < tex.Width; i++)
            {
                points[i] = new BitArray(tex.Height, false);
                for (int p = 0; p < tex.Height; p++)
                {
                    // A pixel counts as solid when its alpha is at least Physics.ALPHA_ERROR.
                    if (arr[i + (p * tex.Width)].A >= Physics.ALPHA_ERROR)
                    {
                        points[i].Set(p, true);
                    }
                }
            }

            //Second section gets rid of all pixels who are surrounded by good pixels

            BitArray[] subPoints = new BitArray[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                // The erosion below tests against this untouched copy. Without it, clearing one
                // pixel would change its neighbours' tests and eat into the shape row by row.
                subPoints[i] = (BitArray)points[i].Clone();
            }
            // Border pixels are never tested, so solid ones at the texture's edge always stay. An
            // interior pixel whose four orthogonal neighbours are all solid is cleared; in a solid
            // 3×3 block, the centre is removed and the 8 ring pixels remain.
            for (int i = 1; i < tex.Width - 1; i++)
            {
                for (int p = 1; p < tex.Height - 1; p++)
                {
                    if (subPoints[i].Get(p - 1) && subPoints[i].Get(p + 1) && subPoints[i - 1].Get(p) && subPoints[i + 1].Get(p))
                    {
                        points[i].Set(p, false);
                    }
                }
            }

            //Third section gets all the good pixels and puts them in list

            for (int i = 0; i < tex.Width; i++)
            {
                for (int p = 0; p < tex.Height; p++)
                {
                    // The remaining pixels are collected in column-major order as pixel
                    // coordinates.
                    if (points[i].Get(p))
                        ret.Add(new Vector2(i, p));
                }
            }
            #endregion

            
            
            // Integer division sets the sort centre, so a 65×33 texture gives (32,16).
            VertexCompare vC = new VertexCompare(new Vector2(tex.Width / 2, tex.Height / 2));

            ret.Sort(vC);

            //Fourth section uses an O(n^2) loop to never skip more than one pixel at a time
            for (int i = 0; i < ret.Count - 1; i++)
            {
                // The greedy nearest-neighbour pass: for each position i, the closest later point
                // is moved to i+1, so the list becomes a chain that starts from the first sorted
                // point. The strict comparison keeps the earliest of equally distant points, and
                // the cost is quadratic in the outline pixel count.
                float diff = float.PositiveInfinity;
                int best = 0;
                for (int j = i + 1; j < ret.Count; j++) {                    
                    float tmpDiff = (ret[j] - ret[i]).Length();
                    if (Math.Abs(tmpDiff) < diff)
                    {
                        best = j;
                        diff = Math.Abs(tmpDiff);
                    }
                }
                
                Vector2 tmp = ret[best];
                ret.RemoveAt(best);
                // RemoveAt followed by Insert shifts the points between i+1 and best along by one
                // and keeps their relative order.
                ret.Insert(i+1, tmp);
            }

            
            // Dictionary.Add throws ArgumentException on an existing key, so callers check
            // ContainsKey before reaching here.
            edges.Add(assetName, ret.ToArray());

            // ToArray creates a second array, so the returned edge and the cached entry hold the
            // same points in separate arrays.
            return ret.ToArray();
        }
        //House of the Dictionaries
        public static Dictionary<string, Vector2[]> edges = new Dictionary<string, Vector2[]>();

    }
}
