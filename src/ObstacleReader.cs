/*
 * Reads an obstacle's type, asset name, position, collide time, angle and motion data into an
 * ObstacleContent. EnviromodFactory then builds the actual Obstacle from it.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    public class ObstacleReader : ContentTypeReader<Obstacle>
    {
        protected override Obstacle Read(ContentReader input, Obstacle existingInstance)
        {
            ObstacleContent obmod = new ObstacleContent();
            obmod.type = input.ReadObject<string>();
            obmod.assetName = input.ReadObject<string>();
            obmod.position = input.ReadObject<Vector2>();
            obmod.collideTime = input.ReadSingle();
            obmod.angle = input.ReadSingle();
            // Whitespace around the motion data string is trimmed before the string reaches the
            // factory.
            obmod.motionData = input.ReadObject<string>().Trim();
            
            return EnviromodFactory.ProcessObstacle(obmod);
        }
    }
}
