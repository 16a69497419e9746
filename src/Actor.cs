/*
 * Base game object: loads a texture through the shared content manager and keeps a per-pixel
 * colour copy for pixel-level collision tests. It also holds mass, position, velocity and
 * acceleration. Positions use world units with Y growing upward, and GetBounds flips Y against the
 * level height to give a screen-style rectangle centred on the position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    public class Actor
    {
        protected Texture2D texture;

        public Texture2D Texture
        {
            get { return texture; }
        }

        protected Color[] texData;

        public virtual Color[] TexData
        {
            get { return texData; }
        }

        protected float mass;

        public float Mass
        {
            get { return mass; }
        }

        protected Vector2 position;

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }


        protected Vector2 velocity;

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        protected Vector2 acceleration;

        public Vector2 Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        protected string assetName;
        public string AssetName
        {
            get { return assetName; }
        }

        public Actor(string assetName, Vector2 position)
        {
            this.assetName = assetName;
            // The texture is loaded by its full path, and only afterwards is the stored name cut
            // to what follows the last "//". So "MusicNotes//note1" becomes "note1". With no "//"
            // in the name, LastIndexOf gives -1 and Substring(1) drops just the first character.
            texture = DordeRaGame.ContentManager.Load<Texture2D>(this.assetName);
            this.assetName = this.assetName.Substring(this.assetName.LastIndexOf("//") + 2);
            // GetData fills the array in row-major order, Width*Height entries, which is the
            // layout the pixel collision test reads.
            texData =
                    new Color[texture.Width * texture.Height];
            texture.GetData<Color>(texData);
            this.position = position;
        }

        /// <summary>
        /// Computes a Rectangle to represent the actor's bounds, which can be used to detect collisions.
        /// </summary>

        public virtual Rectangle GetBounds()
        {
            // Example: position (100, 50), a 20x10 texture and LevelHeight 600 give X = 100-10 =
            // 90 and Y = 600-(50+5) = 545, with size 20x10.
            return new Rectangle((int)position.X - texture.Width / 2, Level.LevelHeight - ((int)position.Y + texture.Height / 2),texture.Width,texture.Height);
        }

    }
}
