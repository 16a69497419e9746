/*
 * Rebuilds an Animation from compiled content. It reads the spritesheet name, frame count, frame
 * width and length in fixed order, then calls the constructor that loads the texture by name.
 */
using System;
using Microsoft.Xna.Framework.Content;

namespace DordeRa
{
    public class AnimationReader : ContentTypeReader<Animation>
    {
        protected override Animation Read(ContentReader input, Animation existingInstance)
        {
            string framesName = input.ReadObject<string>();
            Int32 numFrames = input.ReadInt32();
            Int32 frameWidth = input.ReadInt32();
            float timeLength = input.ReadSingle();

            return new Animation(framesName, numFrames, frameWidth, timeLength);
        }
    }
}
